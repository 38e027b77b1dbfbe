/*
 * Runs one buried-treasure dig spot. A manager resets it with an array id and toggles it active,
 * each shovel hit raises the treasure prop through a table of heights, and enough hits close the
 * spot with the treasure out. In multiplayer, a non-master client only forwards its hit to the
 * match, while the master or offline play applies the count locally, and the master then
 * broadcasts it. The minimap parent is shown only in map mode.
 */
using UnityEngine;

using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.TreasureSystem
{
    public class TreasureHandler : JokerBehaviour
    {
        [Header("======== MULTIPLAYER")]
        [SerializeField]
        [ReadOnly]
        bool _isBusy;

        [Header("======== IN-GAME")]
        [Tooltip("Is this active for the player to build?")]
        [SerializeField]
        [ReadOnly]
        bool _digPlaceActive;
        [Tooltip("Number of hits to make the treasure to open.")]
        [SerializeField]
        [ReadOnly]
        int _hitsTakenToDig;
        [Tooltip("ID set by TreasurePlaceManager. Auto set.")]
        [SerializeField]
        [ReadOnly]
        int _arrayId;
        [Tooltip("Is treasure out and ready to interact?")]
        [SerializeField]
        [ReadOnly]
        bool _treasureIsOut;

        [Header("======== SETUP")]
        [SerializeField]
        TreasurePlaceManager _treasurePlaceManager = default;
        [SerializeField]
        [Tooltip("Is this active for the player to build?")]
        int _numberOfHitsToGet = 3;
        [Tooltip("Makes the mark on the ground.")]
        [SerializeField]
        GameObject _markProjector = default;
        [Tooltip("Show icon on map, so players can find it.")]
        [SerializeField]
        GameObject _miniMapIcon = default;
        [Tooltip("We will disable when player is not using world map.")]
        [SerializeField]
        GameObject _miniMapParent = default;
        [Tooltip("The prefab prop as treasure, to active after player dig it.")]
        [SerializeField]
        GameObject _propAsTreasure = default;
        [Tooltip("Audio when player hit the obj.")]
        [SerializeField]
        AudioSource _audioForHit = default;
        [Tooltip("Where the treasure obj will be on each shovel hit? To simulate going up :)")]
        [SerializeField]
        float[] _buryHeights = default;

        Collider _myCollider;

        // Properties
        public bool IsBusy { get { return _isBusy; } }
        public bool IsDigPlaceActive { get { return _digPlaceActive; } }
        public bool IsTreasureOut { get { return _treasureIsOut; } }

        void OnEnable()
        {
            // The event is static, so the handler unsubscribes in OnDisable to stop it being
            // called while disabled.
            GameManager.OnGameStateChange += CheckGameState;
        }

        void OnDisable()
        {
            GameManager.OnGameStateChange -= CheckGameState;
        }

        void CheckGameState()
        {
            _miniMapParent.SetActive(GameManager.Instance.GetGameState == GameState.MapMode);
        }

        void Awake()
        {
            _myCollider = GetComponent<Collider>();
        }

        private void Start()
        {
            // Applies the current game state once, so the minimap is correct before any change
            // event arrives.
            CheckGameState();
        }

        // Called by the treasure manager
        public void ResetDigPlace(int myArrayId)
        {
            _arrayId = myArrayId;
            _myCollider.isTrigger = true;

            _hitsTakenToDig = 0;
            DigPlaceToggle(false);
            _propAsTreasure.SetActive(false);
            // While hidden, the prop waits at the deepest height, ready for the first hit to raise
            // it.
            _propAsTreasure.transform.localPosition = new Vector3(0, _buryHeights[_buryHeights.Length - 1], 0);
            _treasureIsOut = false;
        }

        // Toggle this object as active digging place
        public void DigPlaceToggle(bool setActive)
        {
            _digPlaceActive = setActive;
            _markProjector.SetActive(setActive);
            // An active spot has a solid collider, and an inactive one becomes a trigger.
            _myCollider.isTrigger = !setActive;
            _miniMapIcon.SetActive(setActive);
        }

        // Hit the spot!
        public void DigHit(bool castOnline)
        {
            // Not available to dig!
            if (!_digPlaceActive) return;

            // Once the treasure is out, further hits do nothing until the spot is reset.
            if (_treasureIsOut) return;

            Debug.Log("Treasure Handler HIT!");

            _hitsTakenToDig++;

            _audioForHit.Play();

            _markProjector.SetActive(false);

            if (_hitsTakenToDig == 1)
            {
                GameManager.Instance.Game_PlaySecretStinger();
            }

            VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity, false);
            _propAsTreasure.SetActive(true);

            // A client that isn't master only sends the hit, so its local count doesn't move the
            // prop or trigger the treasure-out check here.
            if (IsMultiplayer & castOnline && !IsMasterClient)
            {
                _treasurePlaceManager.GetMultiplayerMatch.Send_TreasureDigHit(_arrayId);
            }
            else
            {
                // The master also forwards the hit when castOnline is set, and offline play skips
                // sending and just applies the hit.
                if (IsMultiplayer & castOnline)
                {
                    _treasurePlaceManager.GetMultiplayerMatch.Send_TreasureDigHit(_arrayId);
                }

                SyncTreasureOut(_hitsTakenToDig);
            }
        }

        // Called by multiplayer script
        public void SyncTreasureOut(int hitsTaken)
        {
            // Overwrites the local count, so a received value replaces whatever this side had
            // counted.
            _hitsTakenToDig = hitsTaken;

            // Counts outside the table leave the prop where it is; with three heights, a count of
            // 0 or 4 moves nothing.
            if (hitsTaken > 0 && hitsTaken <= _buryHeights.Length)
            {
                _propAsTreasure.transform.localPosition = new Vector3(0, _buryHeights[hitsTaken - 1], 0);
            }

            // With the default of 3, the third hit brings the treasure out.
            if (hitsTaken >= _numberOfHitsToGet) { TreasureOut(); }

            // The master broadcasts the count, including counts from its own hits in DigHit.
            if (IsMultiplayer && IsMasterClient)
            {
                _treasurePlaceManager.GetMultiplayerMatch.Send_TreasureSyncHits(_arrayId, hitsTaken);
            }
        }

        // Treasure is out of the ground, close the dig place
        void TreasureOut()
        {
            Debug.Log("Treasure IS OUT!");

            _treasureIsOut = true;

            DigPlaceToggle(false);
        }

        // lose action to put in inventory
        public void FinishTreasureDigging()
        {
            _propAsTreasure.SetActive(false);
            VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity, false);

            _treasurePlaceManager.DisableTreasurePlace(_arrayId);

            // Runs after the manager disables the place, reusing the same id so the spot returns
            // to its buried, inactive state.
            ResetDigPlace(_arrayId);
        }
    }
}
