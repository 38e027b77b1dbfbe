/*
 * Spawns the town NPCs and answers lookups about them as a scene-wide singleton. npcList and
 * npcControllers are both indexed by (int)CharacterIds, with slot 0 reserved for the player.
 * NpcPrepare spawns each non-empty entry at its spawn point, either locally or through
 * MultiplayerMatch on the master client, and AddControllerToList files each NpcController by its
 * id. Awake must run before any controller registers, because it allocates that array. The pilot
 * moves to a second spawn point once quest _questIdForPilot is completed, either at spawn time or
 * at a later day change.
 */
using System.Collections.Generic;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using MyScripts.GameCore;
using UnityEngine;
using MyScripts.GameDesign.Airship;
using MyScripts.GameDesign.Characters;

namespace MyScripts.GameDesign.Characters
{
    public class NpcManager : JokerBehaviour
    {
        #region FIELDS

        [Header("======== MULTIPLAYER")]
        [Tooltip("Script for multiplayer match")]
        [SerializeField] private MultiplayerMatch _multiplayerMatch;

        [Header("======== SETUP")]
        [Tooltip("Npc list to spawn, routes and more. Order should be the same from CharacterIds enum. Leave blank for the slot 0, since it is the player.")]
        [SerializeField] private List<NpcLogicData> npcList;

        [Tooltip("Where all NPCs should spawn first. Leave blank for the slot 0, since it is the player.")]
        [SerializeField] private Transform[] npcSpawnStart;

        [Tooltip("Quest ID to make the pilot to move to the final place.")]
        [SerializeField] private int _questIdForPilot = 1;

        [Tooltip("It will be added when spawned, do not manually fill this.")]
        [SerializeField] [ReadOnly] private NpcController[] npcControllers;

        #endregion

        public static NpcManager Instance { get; private set; }

        /// <summary>
        /// Slot 0 holds the player, so 18 entries means 17 town NPCs.
        /// </summary>
        public int GetQtyTownNpcs => npcList.Count - 1;

        private void OnEnable()
        {
            // The subscription lasts only while the component is enabled, and OnDisable removes
            // it, so a disabled manager ignores day changes.
            GameManager.OnDayPassed += CheckToMovePilotNpc;
        }

        private void OnDisable()
        {
            GameManager.OnDayPassed -= CheckToMovePilotNpc;
        }
        
        private void Awake()
        {
            // A later copy destroys its own GameObject and returns before it can take Instance or
            // allocate controllers.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            // The array has the same size as npcList, so a controller and its logic data share an
            // index.
            npcControllers = new NpcController[npcList.Count];
        }

        [Header("======== SPECIAL")]
        [SerializeField] private Transform _pilotNewSpawnPoint;
        private Transform _npcPilotSpawnPlace;
        /// <summary>
        /// Set once the pilot stands at the new point, whether at spawn or on a day change, so
        /// CheckToMovePilotNpc stops trying.
        /// </summary>
        private bool _pilotNotMovedAlready;

        #region PREPARE

        public void NpcPrepare()
        {
            // Each list index needs a spawn point at the same index. A mismatch spawns no NPCs at
            // all.
            if (npcSpawnStart.Length != npcList.Count)
            {
                Debug.LogError("ERROR: wrong npc spawn starting points.");
                return;
            }

            Debug.Log("Creating town NPCs...");
            
            for(int x = 0; x < npcList.Count; x++)
            {
                if (npcList[x] == null) continue;

                if (IsGameDemo)
                {
                    Debug.Log("WARNING: demo content ONLY!");
                    // In the demo, only list indices 4 and 7 are spawned.
                    if (x != 4 && x != 7) continue;
                }

                // Prepare position and rotation
                Transform npcTransform = npcSpawnStart[x];
                // The yaw is read before the pilot's spawn point may be swapped, so a moved pilot
                // keeps the facing of its original point.
                Vector3 rot = npcTransform.rotation.eulerAngles;
                // Move the Pilot to new place, if the saved quest was already completed.
                if(x == 16 && GameManager.Instance.Quest_CheckIfHasQuestCompleted(_questIdForPilot))
                {
                    // Setting the flag here keeps CheckToMovePilotNpc from moving the pilot again
                    // or playing the effect.
                    npcTransform = _pilotNewSpawnPoint;
                    _pilotNotMovedAlready = true;
                }

                // Spawn
                if (IsMultiplayer)
                {
                    // This returns instead of continuing, so a non-master client leaves the loop
                    // at the first NPC and spawns none; the master client creates them for
                    // everyone.
                    if (!IsMasterClient) return;

                    // Photon works better in instantiating without the rotation set.
                    _multiplayerMatch.Send_CreateNpc(npcList[x].GetNpcPrefab.name, npcTransform.position);
                }
                else
                {
                    // Only the yaw is kept, and pitch and roll are zeroed, so a tilted spawn point
                    // still gives an upright NPC.
                    Instantiate(npcList[x].GetNpcPrefab, npcTransform.position, Quaternion.Euler(new Vector3(0, rot.y, 0)));
                }
            }
        }

        public void AddControllerToList(NpcController npc)
        {
            // A second controller with the same id overwrites the first one.
            npcControllers[(int)npc.GetNpcIdType] = npc;

            // The pilot is also handed to the AirshipTradeManager singleton, so that manager must
            // exist when the pilot registers.
            if(npc.GetNpcIdType == CharacterIds.Pilot)
            {
                // Set the controller for the airship trade manager.
                AirshipTradeManager.Instance.SetPilotNpc(npc);
            }
        }

        #endregion GET 

        public NpcLogicData NpcGetNpcLogicData(CharacterIds npcId)
        {
            return npcList[(int)npcId];
        }

        public NpcController GetNpcController(CharacterIds npcId)
        {
            return npcControllers[(int)npcId];
        }

        /// <summary>
        /// Player ids and FaceTextureOrder.None return null. Otherwise the list is searched by each
        /// entry's own id instead of by index, and the face value selects an avatar slot.
        /// </summary>
        public Sprite GetNpcAvatarByFaceId(CharacterIds npcId, FaceTextureOrder faceOrder)
        {
            if (npcId == CharacterIds.Player || npcId == CharacterIds.PlayerParents) return null;
            if (faceOrder == FaceTextureOrder.None) return null;

            for(int x = 0; x < npcList.Count; x++)
            {
                if (npcList[x] == null) continue;

                if(npcList[x].GetNpcId == npcId)
                {
                    return npcList[x].GetChatAvatars[(int)faceOrder];
                }
            }

            return null;
        }

        /// <summary>
        /// Takes a raw list index and does no id conversion or range check.
        /// </summary>
        public NpcLogicData GetNpcLogicData(int npcArrayId)
        {
            return npcList[npcArrayId];
        }

        public bool CheckIfItIsNpcBirthday(CharacterIds npcId)
        {
            GameEvents.GameEventData evt = npcList[(int)npcId].GetBirthdayEvent;
            DateData date = GameManager.Instance.GetCurrentDate;

            if(evt == null)
            {
                Debug.LogError("NpcManager ERROR: no npc event found to check!");
                return false;
            }

            // Only month and day are compared, so the birthday recurs every year on the same date.
            return (evt.MonthToHappen == date.month && evt.DayToHappen == date.day);
        }

        public bool CheckFavoriteBirthdayPresent(CharacterIds npcId, GiftPackageType present)
        {
            return (npcList[(int)npcId].GetFavoriteGift == present);
        }

        private void CheckToMovePilotNpc()
        {
            // Only single-player games or the master client move the pilot.
            if (IsMultiplayer && !IsMasterClient) return;
            if (_pilotNotMovedAlready) return;

            // Check when a day happens to move the pilot NPC, in case he has not moved already.
            if(GameManager.Instance.Quest_CheckIfHasQuestCompleted(_questIdForPilot))
            {
                // The pilot's controller must already be registered through AddControllerToList;
                // otherwise GetNpcController returns null.
                GetNpcController(CharacterIds.Pilot).transform.position = _pilotNewSpawnPoint.position;

                if(_pilotNotMovedAlready == false)
                {
                    _pilotNotMovedAlready = true;
                    // The effect plays once at the new position, because the flag set just before
                    // it stops any later run.
                    GameLogic.VfxSystem.Instance.CallVFx(3, _pilotNewSpawnPoint.position, Quaternion.identity, true);
                }
            }
        }

        public bool CheckWeddingBirthday(CharacterIds npcId)
        {
            // Returns true only when the player is married, the given NPC is the spouse, and
            // today's month and day match the wedding date.
            if (GameManager.Instance.GetSavedDataPlayer.IsMarried == false) return false;

            // Check if this is the spouse NPC.
            if (npcId != GameManager.Instance.GetSavedDataPlayer.GetMarriedToNpc) return false;

            int monthWedding = GameManager.Instance.GetSavedDataPlayer.GetWeddingMonth;
            int dayWedding = GameManager.Instance.GetSavedDataPlayer.GetWeddingDay;
            DateData now = GameManager.Instance.GetCurrentDate;

            return (monthWedding == now.month && dayWedding == now.day);
        }
    }
}
