/*
 * Holds one townsperson's fixed setup as a ScriptableObject asset: id, sprites, spawn prefab, bed
 * object name, favourite food and gift, birthday event, trade stock, daily routes and chat
 * entries. Other code reads it through getters, and only the picture can be replaced at runtime.
 * NpcManager keeps these assets in a list indexed by CharacterIds and reads chat avatars, the
 * birthday event and the favourite gift from them. GetTextBasedOnInteraction chooses the chat
 * entry that matches a given interaction result.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    [System.Serializable]
    public class NpcLogicData : ScriptableObject
    {
        #region DATA
        
        [Header("======== DATA")]
        [Tooltip("Npc ID.")]
        [SerializeField] private CharacterIds npcId;
        
        [Tooltip("Picture to be used in-game, for buying, selling, visualization.")]
        [SerializeField] private Sprite picture;
        
        /// <summary>
        /// NpcManager.GetNpcAvatarByFaceId indexes this array with (int)FaceTextureOrder, so the
        /// sprites must follow the enum's order, and an array shorter than the requested face
        /// throws IndexOutOfRangeException.
        /// </summary>
        [Tooltip("Avatars chat, should follow the name enum as FaceTextureOrder.")]
        [SerializeField] private Sprite[] chatAvatars;
        
        [Tooltip("Favorite food of this character.")]
        [SerializeField] private ItemData favoriteFood;
        
        [Tooltip("Npc prefab to spawn.")]
        [SerializeField] private GameObject npcPrefab;

        /// <summary>
        /// This is stored as a name to search for, not as a reference, so the graphics can be
        /// attached to an object that exists only in the loaded scene.
        /// </summary>
        [Tooltip("Set here the name of the GameObject to search and to add later the NPC graphics as a child obj.")]
        [SerializeField] private string bedParentObject;

        [Tooltip("Set to true if this NPC cannot enter in a chat with another NPC.")]
        [SerializeField] private bool cantChatWhileWorking;
        #endregion
        
        #region GIFTS
        [Header("======== GIFTS")]
        [Tooltip("This NPC will enjoy this gift in his/her birthday.")]
        [SerializeField] private GiftPackageType _favoriteGift;

        /// <summary>
        /// NpcManager.CheckIfItIsNpcBirthday reads the month and day of this event. If it is left
        /// empty, that check logs an error and reports no birthday.
        /// </summary>
        [Tooltip("The event that is reference to this NPC birthday.")]
        [SerializeField] private GameEventData _birthdayEvent; // This way I can say the given date of the birthday, as an event.
        #endregion

        #region TRADE

        [Header("======== TRADE")]
        [Tooltip("If this NPC can trade while working, it will show another chat window.")]
        [SerializeField] private bool canTradeAtWork;

        [Tooltip("Check this if instead of items, this NPC will sell vehicles.")]
        [SerializeField] private bool tradeIsVehicles;
        
        [Tooltip("All vehicles available for this NPC to sell.")]
        [SerializeField] private VehicleData[] vehiclesToSell;
        
        /// <summary>
        /// The tooltip expects one list per season.
        /// </summary>
        [Tooltip("All items that this NPC can trade by season (each season can have a different list).")]
        [SerializeField] private ItemListBySeason[] itemsToTradeBySeason;
        #endregion

        #region ROUTES AND CHAT

        [Header("======== ROUTES and CHAT")]
        [Tooltip("Set all NORMAL daily routes for the NPC.")]
        [SerializeField] private NpcRoutesData[] routes;

        [Tooltip("Set all WORKING daily routes for the NPC. This one only need the name.")]
        [SerializeField] private string[] workingRoutes;

        [Tooltip("All possible chats from this NPC.")]
        [SerializeField] private NpcChatData[] chatDataList;

        #endregion
        
        #region GET

        public CharacterIds GetNpcId => npcId;

        public GameObject GetNpcPrefab => npcPrefab;

        public string GetBedParentObject => bedParentObject;

        public bool GetCantChatWhileWorking => cantChatWhileWorking;

        public GiftPackageType GetFavoriteGift => _favoriteGift;

        public GameEventData GetBirthdayEvent => _birthdayEvent;

        public bool GetCanTradeAtWork => canTradeAtWork;

        public bool GetTradeIsVehicles => tradeIsVehicles;

        public VehicleData[] GetVehiclesToSell => vehiclesToSell;

        public ItemListBySeason[] GetItemsToTradeBySeason => itemsToTradeBySeason;
        
        public NpcRoutesData[] GetRoutes => routes;
        
        public string[] GetWorkingRoutes => workingRoutes;

        public NpcChatData[] GetChatDataList => chatDataList;

        public Sprite GetPicture => picture;

        public Sprite[] GetChatAvatars => chatAvatars;

        public ItemData GetFavoriteFood => favoriteFood;

        #endregion

        #region SET

        /// <summary>
        /// The property can only be written. Because the value is stored on the asset, every object
        /// that references this asset sees the new sprite.
        /// </summary>
        public Sprite SetPicture
        {
            set { picture = value; }
        }

        #endregion
        
        /// <summary>
        /// Scans the chat entries in order and returns the first whose interaction reference equals
        /// the argument, so when two entries share a result the earlier one wins. If nothing
        /// matches, it logs an error and returns null, so callers have to handle null.
        /// </summary>
        public NpcChatData GetTextBasedOnInteraction(NpcInteractionResult interaction)
        {
            for(int x = 0; x < chatDataList.Length; x++)
            {
                if(chatDataList[x].GetInteractionReference == interaction)
                {
                    return chatDataList[x];
                }
            }

            // Concatenating this adds the asset's name to the log, which identifies the NPC data
            // that has no matching entry.
            Debug.LogError("ERROR: no chat data found - " + this);
            return null;
        }
    }
}
