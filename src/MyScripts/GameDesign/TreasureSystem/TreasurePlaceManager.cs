using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;

namespace MyScripts.GameDesign.TreasureSystem
{
    // This manager handles all treasures in game. There are a list of all of them. 
    // The player will buy a map with a spot to dig. If not multiplayer - this is the manager who set it!
    // If multiplayer, the masterclient will do that and send to the player.
    public class TreasurePlaceManager : JokerBehaviour
    {
        [Header("======== IN-GAME")]
        [Tooltip("A list of all active places ID (array is _treasureSpotList)")]
        [SerializeField]
        List<int> _listOfActivePlaces = default;

        [Header("======== SETUP")]
        [Tooltip("All spots in game. Must be manually set.")]
        [SerializeField]
        TreasureHandler[] _treasureSpotList = default;
        [SerializeField]
        ItemData _mapItemData = default;

        [Header("======== MULTIPLAYER")]
        [Tooltip("Script for multiplayer match")]
        [SerializeField]
        MultiplayerMatch _multiplayerMatch = default;

        // Properties
        public MultiplayerMatch GetMultiplayerMatch { get { return _multiplayerMatch; } }

        void Start()
        {
            ResetAllPlaces();
        }

        // reset all spots
        void ResetAllPlaces()
        {
            _listOfActivePlaces = new List<int>();

            for (int i = 0; i < _treasureSpotList.Length; i++)
            {
                _treasureSpotList[i].ResetDigPlace(i);
            }
        }

        // This will start a random treasure place and put it in the map.
        // Warn the other player in multiplayer
        // Return a bool if we could activate treasure place
        public bool ActivateRandomTreasurePlace()
        {
            Debug.Log("Trying to activate map treasure...");
            // Count > 2 allows at most three spots active at once. A further request is refused.
            if (_listOfActivePlaces.Count > 2)
            {
                // Warn the other player
                if (IsMultiplayer && IsMasterClient)
                {
                    // Tells the requesting client that the cap was hit.
                    _multiplayerMatch.Send_TreasureCouldNotActivate();
                }

                // Too much treasures out! Avoid to clutter the map
                Debug.Log("Too many treasure places active, cant open anymore.");
                return false;
            }

            // Non-master clients only ask the master and return false. The chosen spot arrives
            // later through ActivateSpotId.
            if(IsMultiplayer && !IsMasterClient)
            {
                _multiplayerMatch.Send_TreasureActivate();
                return false;
            }

            GameManager.Instance.Game_PlaySecretStinger();

            Debug.Log("TREASURE: Searching for a Treasure place...");

            // This is offline or master client. We will activate the map directly
            StartCoroutine(SearchTreasurePoint());
            return true;
        }

        // Find the place for the magazine map
        IEnumerator SearchTreasurePoint()
        {
            // The int overload excludes the upper bound, giving 0..Length-1.
            int treasureSpotArrayId = Random.Range(0, _treasureSpotList.Length);

            // Check if place is not repeated on active list
            bool foundPlace = true;
            // _treasureSpotList needs more spots than the cap of three, so the retry can always
            // find a free one.
            for (int i = 0; i < _listOfActivePlaces.Count; i++)
            {
                if (_listOfActivePlaces[i] == treasureSpotArrayId)
                {
                    foundPlace = false;
                    break;
                }

                // Waits one physics step per compared entry, spreading the search over frames.
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForFixedUpdate();

            if (!foundPlace)
            {
                Debug.Log("TREASURE: Found repeated (" + treasureSpotArrayId.ToString() + ") , trying again...");
                // On a repeat, a fresh coroutine picks a new random id.
                StartCoroutine(SearchTreasurePoint());
            }
            else
            {
                Debug.Log("TREASURE: Found place ID " + treasureSpotArrayId.ToString());

                // Activate in game
                ActivateSpotId(treasureSpotArrayId);

                // Send to everyone
                if (IsMultiplayer) { _multiplayerMatch.Send_TreasureSpotId(treasureSpotArrayId); }
            }
        }


        // Called when the open map activated and a spot id was picked. Used in multiplayer
        public void ActivateSpotId(int spotId)
        {
            if (!IsValidSpotId(spotId)) return;

            if (IsMultiplayer && !IsMasterClient)
            {
                // My inventory management. clear map item
                GameManager.Instance.InventoryTryDeleteItem(_mapItemData.GetItemDataId, 1, false);
            }

            // Keeps ids unique when the same spot id is received twice.
            if (!_listOfActivePlaces.Contains(spotId))
            {
                _listOfActivePlaces.Add(spotId);
            }

            _treasureSpotList[spotId].DigPlaceToggle(true);
        }


        // A call to disable one spot, or multiple spots treasure digging place
        public void DisableTreasurePlace(int arrayId)
        {
            // Removes only the first match. The Contains guard in ActivateSpotId keeps ids unique,
            // so one is enough.
            for (int i = 0; i < _listOfActivePlaces.Count; i++)
            {
                if (_listOfActivePlaces[i] == arrayId)
                {
                    _listOfActivePlaces.RemoveAt(i);
                    return;
                }
            }
        }

        // Multiplayer calls
        public void Online_RequestToActivateMap()
        {
            ActivateRandomTreasurePlace();
        }

        public void Online_MasterCouldNotActivateMap()
        {
            GameManager.Instance.Treasure_CouldNotActivateMap();
        }

        public void Online_DigHit(int treasureArrayId)
        {
            if (!IsValidSpotId(treasureArrayId)) return;

            _treasureSpotList[treasureArrayId].DigHit(false);
        }

        public void Online_SyncHit(int treasureArrayId, int hitsTaken)
        {
            if (!IsValidSpotId(treasureArrayId)) return;

            _treasureSpotList[treasureArrayId].SyncTreasureOut(hitsTaken);
        }

        /// <summary>
        /// Guards array access for ids that arrive through multiplayer calls.
        /// </summary>
        bool IsValidSpotId(int spotId)
        {
            return _treasureSpotList != null && spotId >= 0 && spotId < _treasureSpotList.Length;
        }
    }
}
