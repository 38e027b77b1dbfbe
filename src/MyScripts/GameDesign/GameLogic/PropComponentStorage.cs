/*
 * Makes a placed prop act as a storage container, writing its kind (refrigerator, aquarium, silo,
 * insect house, wormery) and its capacity into the prop's owned save data at start. It listens to
 * static GameManager events for open/close, add, remove, rename, unlock and delete-all. Each
 * handler acts only when the event's owned id matches this prop's. Treasure chests also fill
 * themselves once from GameManager treasure data and can need a key. Most changes to the stored
 * items end with AquariumUpdate, which shows only the fish models matching the fish items held.
 */
using MyScripts.GameDesign.ItemSystem;
using TMPro;
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentStorage : GameCore.JokerBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Is this prop a storage, but also a refrigerator? (does not spoil items)")] [SerializeField] private bool isRefrigerator;
        [Tooltip("Is this prop a storage, but for fish only? (does not spoil items)")] [SerializeField] private bool _isAquarium;
        [Tooltip("Is this prop a storage, but for animal food only? silo for animals?")] [SerializeField] private bool _isSilo;
        [Tooltip("Is this prop a storage, but for insects only?")] [SerializeField] private bool _isInsectHouse;
        [Tooltip("Is this prop a storage, but for worms only?")] [SerializeField] private bool _isWormery;
        [Tooltip("Data used for storage.")] [SerializeField] private CreationData _creationData;
        [SerializeField] private Animator doorAnimation;
        
        [Header("======== TREASURE CHEST")] 
        [Tooltip("Treasure chest are chests already in the scene (or created by the game, not the player)")] [SerializeField] private bool isTreasureChest;
        [Tooltip("Does it require a key? What key?")] [SerializeField] private ItemData keyRequired;
        [Header("======== TREASURE ID - DO NOT SAVE")]
        [Tooltip("Treasure to get the data from Game Manager to spawn.")] [SerializeField] private int _treasureIdDataToGet = -1;
        [SerializeField] private AudioSource treasureAudioOpen;
        [SerializeField] private AudioSource treasureAudioShake;
        /// <summary>
        /// Set on unlock and on load of an already unlocked chest, so TreasureChestUnlock plays its
        /// sound and trigger only once.
        /// </summary>
        private bool treasureOpened;
        
        [Header("======== AQUARIUM ONLY")]
        [Tooltip("Add all fish available in game here, for graphics.")][SerializeField] private GameObject[] _fishList;
        [Tooltip("Add all fish available as items here, for checking.")][SerializeField] private ItemData[] _fishItemDataList;
        
        [Header("======== UI DATA")] 
        [Tooltip("UI canvas, to disable or enable (performance).")] [SerializeField] private GameObject uiCanvas;
        [Tooltip("UI canvas, to disable or enable (performance).")] [SerializeField] private TextMeshProUGUI _uiChestName;

        private InteractionHandler propScript;

        public bool IsTreasureChest => isTreasureChest;
        public int GetTreasureIdDataToGet => _treasureIdDataToGet;
        public bool IsRefrigerator => isRefrigerator;
        public bool IsAquarium => _isAquarium;
        public bool IsSilo => _isSilo;
        public bool IsInsectHouse => _isInsectHouse;
        public bool IsWormery => _isWormery;


        private void OnDestroy()
        {
            // Unsubscribes every handler Start adds. This also runs if Start returned early, when
            // removing an absent handler does nothing.
            GameManager.OnPropIsBusy -= OnStorageCheck;
            GameManager.OnPropStorageChestAddItem -= OnStorageAddItem;
            GameManager.OnPropStorageChestRemoveItem -= OnStorageRemoveItem;
            GameManager.OnPropStorageChestChangeName -= OnStorageChangeName;
            GameManager.OnPropStorageChestUnlock -= OnStorageUnlocked;
            GameManager.OnPropStorageDeleteAllItems -= OnStorageDeleteAllItems;
        }

        private void Start()
        {
            // Without a GameManager nothing is subscribed and propScript stays unset.
            if (!GameManager.Instance) return;
            
            GameManager.OnPropIsBusy += OnStorageCheck;
            GameManager.OnPropStorageChestAddItem += OnStorageAddItem;
            GameManager.OnPropStorageChestRemoveItem += OnStorageRemoveItem;
            GameManager.OnPropStorageChestChangeName += OnStorageChangeName;
            GameManager.OnPropStorageChestUnlock += OnStorageUnlocked;
            GameManager.OnPropStorageDeleteAllItems += OnStorageDeleteAllItems;
            
            // propScript must be assigned before UpdateStorageData, which works only through its
            // owned save data.
            propScript = GetComponent<InteractionHandler>();
            UpdateStorageData();
        }

        private void OnStorageCheck(int propOwnedId, bool isOpen) 
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            propScript.SetLocalPlayerUsing(isOpen);
            StorageOpenToggle(isOpen, false);
        }
        
        private void OnStorageAddItem(int propOwnedId, int itemRefId, int quantity, float resLeft)
        {
            if(propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            Debug.Log("Adding new item to storage, from online, propID: " + propOwnedId + ", ref ID: " + itemRefId);
            
            // Takes the world's next unique item id and advances it, so each item added from
            // online gets its own id.
            var nextUniId = GameManager.Instance.GetSavedDataWorld.GetUniqueItemIdAndSetNext();
            var itemData = ItemManager.Instance.GetItemDataById(itemRefId);
            var currTime = GameManager.Instance.GetCurrentDate;
            var savedItemData = PlayerManager.Instance.ItemCopyFromReference(nextUniId, itemData, quantity, currTime,
                resLeft);
            
            propScript.GetOwnedSaveData.AddNewItemToStorage(itemData, savedItemData);
            
            AquariumUpdate();
        }

        private void OnStorageRemoveItem(int propOwnedId, int itemRefId, float resLeft, bool removeAll, int qty)
        {
            if(propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            propScript.GetOwnedSaveData.RemoveItemFromStorageByOnline(itemRefId, resLeft, removeAll, qty);
            
            AquariumUpdate();
        }
        
        private void OnStorageChangeName(int propOwnedId, string newName)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            propScript.GetOwnedSaveData.SetCustomNameByPlayer(newName);
        }
        
        private void OnStorageUnlocked(int propOwnedId)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            // Passes false so the unlock received from online is not broadcast again.
            TreasureChestUnlock(false);
        }
        
        private void OnStorageDeleteAllItems(int propOwnedId)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
            
            propScript.GetOwnedSaveData.RemoveAllItemsFromStorage();
        }
        
        private void UpdateStorageData()
        {
            // The canvas starts hidden. The name is cleared first, then set from the saved custom
            // name.
            UiCanvasClose();
            _uiChestName.text = "";
            
            propScript.GetOwnedSaveData.SetIsStorage(true);
            propScript.GetOwnedSaveData.SetIsStorageRefrigerator(isRefrigerator);
            propScript.GetOwnedSaveData.SetIsStorageAquarium(_isAquarium);
            propScript.GetOwnedSaveData.SetStorageMaxItems(_creationData.GetStorageSpace);
            propScript.GetOwnedSaveData.SetIsSilo(_isSilo);
            propScript.GetOwnedSaveData.SetIsInsectHouse(_isInsectHouse);
            propScript.GetOwnedSaveData.SetIsWormery(_isWormery);
            _uiChestName.text = propScript.GetOwnedSaveData.GetCustomName;
            
            AquariumUpdate();
            
            if (!isTreasureChest) return;
            
            // With the saved treasure id at -1, the chest gets no items, no key and no spawned
            // mark.
            if (propScript.GetOwnedSaveData.GetTreasureIdToSpawnFrom == -1)
            {
                Debug.LogError("ERROR: wrong treasure ID");
                return;
            }
            
            propScript.GetOwnedSaveData.SetAsTreasureChest();

            // The spawned flag set below keeps a reloaded chest from being filled a second time.
            if (!propScript.GetOwnedSaveData.IsTreasureChestSpawnedAlready)
            {
                var treasureData = GameManager.Instance.Game_GetTreasureDataList(propScript.GetOwnedSaveData.GetTreasureIdToSpawnFrom);
                for (int i = 0; i < treasureData.ItemDataQuantities.Length; i++)
                {
                    // Each entry gets a copy with a fresh unique id, at the quantity listed in the
                    // treasure data.
                    var savedItemData = GameManager.Instance.GetItemCopyWithUniqueIdFromId(treasureData.ItemDataQuantities[i].TheItem, treasureData.ItemDataQuantities[i].Quantity);
                    propScript.GetOwnedSaveData.AddNewItemToStorage(treasureData.ItemDataQuantities[i].TheItem, savedItemData);
                }
                
                if(keyRequired)
                    propScript.GetOwnedSaveData.SetTreasureChestRequireKeyItemId(keyRequired.GetItemDataId);
            }
            // Runs whether or not items were spawned here, so the flag is always set once the
            // treasure id is valid.
            propScript.GetOwnedSaveData.SetTreasureSpawnedAlready();

            if (propScript.GetOwnedSaveData.IsTreasureChestUnlocked)
            {
                // An already unlocked chest goes straight to its unlocked animation without the
                // open sound.
                if(doorAnimation)
                    doorAnimation.SetTrigger(animUnlocked);
                
                treasureOpened = true;
            }
        }

        /// <summary>
        /// Animator parameter hashes are computed once and shared by all instances.
        /// </summary>
        static readonly int animOpen = Animator.StringToHash("Open");
        static readonly int animShake = Animator.StringToHash("Shake");
        static readonly int animUnlocked = Animator.StringToHash("Unlocked");
        
        public void StorageOpenToggle(bool toggle, bool castOnline)
        {
            // Treasure chests use the Unlocked and Shake triggers instead of the Open bool.
            if (!isTreasureChest)
            {
                if(doorAnimation)
                    doorAnimation.SetBool(animOpen, toggle);
            }

            if (castOnline)
            {
                // Tells other clients whether the prop is in use. OnStorageCheck is the receiving
                // side and passes false here, so there is no echo.
                GameManager.Instance.Online_PropIsBusy( propScript.GetOwnedIdOrSceneryId , toggle);
            }

            AquariumUpdate();
        }
        
        public void UiCanvasToggle(bool toggle)
        {
            // With no custom name the method returns early and the canvas is left as it was, open
            // or closed.
            _uiChestName.text = propScript.GetOwnedSaveData.GetCustomName;

            if (string.IsNullOrEmpty(_uiChestName.text)) 
                return;

            if (toggle)
            {
                // Cancelling first restarts the timer, so the canvas closes 5 seconds after the
                // latest show.
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5);
            }
            
            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }
        
        public void TreasureChestPlayLocked()
        {
            treasureAudioShake.Play();
            
            if(doorAnimation)
                doorAnimation.SetTrigger(animShake);
        }

        public void TreasureChestUnlock(bool castOnline)
        {
            if (treasureOpened) return;
            
            treasureAudioOpen.Play();

            if(doorAnimation)
                doorAnimation.SetTrigger(animUnlocked);
            
            treasureOpened = true;
            propScript.GetOwnedSaveData.SetTreasureChestUnlocked();
            
            // Broadcasts only in multiplayer, and only when the unlock started on this client.
            if(IsMultiplayer && castOnline)
                GameManager.Instance.Online_PropStorageUnlock( propScript.GetOwnedIdOrSceneryId );
        }

        private void AquariumUpdate()
        {
            // Hides every model first, so a fish that was removed disappears, and a prop that is
            // not an aquarium shows none.
            for (var i = 0; i < _fishList.Length; i++)
            {
                _fishList[i].SetActive(false);
            }    
            
            if (!_isAquarium) return;
            
            var getItemSavedDatas = propScript.GetOwnedSaveData.GetStorageItemList;
            
            // Example: a stored fish whose id equals that of _fishItemDataList[2] activates
            // _fishList[2]. Two items of the same fish show that one model once.
            for (var i = 0; i < getItemSavedDatas.Count; i++)
            {
                if(!getItemSavedDatas[i].IsFish) continue;

                for (var j = 0; j < _fishItemDataList.Length; j++)
                {
                    if (getItemSavedDatas[i].GetItemDataId != _fishItemDataList[j].GetItemDataId) continue;
                    
                    _fishList[j].SetActive(true);
                    break;
                }
            }
        }
    }
}
