/*
 * Runs a shop prop: it marks the prop's owned save data as a shop, applies item, colour, icon,
 * open-state, sale and coin events raised through GameManager to that save data and to the
 * visuals, and on a timer pulls idle tourists in as customers. Each event handler first compares
 * the prop's owned id, because the events are static members of GameManager and reach every shop
 * instance. propScript and meshRenderers are only assigned in Start, so the handlers and
 * UpdateGraphics rely on it having run. Customers are recruited only offline or on the master
 * client, and tourists hand their slot back through ResetTouristAsCustomer, which also starts a
 * cooldown counted in CallTourists ticks.
 */
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Tourists;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Expects an InteractionHandler on the same GameObject, since every piece of state it reads or
    /// writes lives in that handler's owned save data.
    /// </summary>
    public class PropComponentShop : JokerBehaviour
    {
        // VARIABLES 
        #region VARIABLES

        // Serialized
        #region ===== SERIALIZED ==============================

        [Header("======== SETUP")] [Tooltip("How many items this shop can hold?")] [SerializeField]
        private int maxItemsToSell = 6;

        /// <summary>
        /// Caps touristCustomersHere in CallTourists, both before the scan and again before each
        /// tourist is added.
        /// </summary>
        [Tooltip("How many tourists can be here inspecting items?")] [SerializeField]
        private int maxTouristsAsCustomer = 5;

        /// <summary>
        /// Tourists that SetShopDirection has been called on; an entry leaves through
        /// ResetTouristAsCustomer, or the whole list is cleared when the shop closes.
        /// </summary>
        [Tooltip("How many customers we have in this prop now?")] [SerializeField] [ReadOnly]
        private List<TouristController> touristCustomersHere;

        /// <summary>
        /// This is counted in CallTourists ticks, not seconds: it drops by one per tick, and a tick
        /// comes every 2 or 3 seconds, so a value of 3 skips three ticks, about 6 to 9 seconds.
        /// </summary>
        [Tooltip("Just a counter to wait to call another tourist again, so if the player is near, he/she can manage.")]
        [SerializeField]
        private float counterToWaitToCallAgain = 3f;

        /// <summary>
        /// Set from counterToWaitToCallAgain by ResetTouristAsCustomer; while it is above zero
        /// CallTourists only counts it down.
        /// </summary>
        [SerializeField] [ReadOnly] private float currentCounter;

        [Header("======== DECORATION BONUS")] [SerializeField]
        private GameObject _uiDecoBonusWindow;

        [SerializeField] private TextMeshProUGUI _uiDecoBonusText;

        /// <summary>
        /// Changed only through UpdateDecorationBonus, and already holds a percent figure, so 12.5
        /// means 12.5%.
        /// </summary>
        [SerializeField] [ReadOnly] private float _decorationBonus;

        [Header("======== GRAPHICS GENERAL")]
        [Tooltip("List of 3D icons for the player to change")]
        [SerializeField]
        private GameObject[] icon3dList;
        
        /// <summary>
        /// Indexed by the save data's shop colour id in UpdateGraphics.
        /// </summary>
        [Tooltip("So the player can change colors")]
        [SerializeField] 
        private Texture[] texturesAvailable;
        
        /// <summary>
        /// Paired index for index with texturesAvailable; Start logs an error when the two lengths
        /// differ.
        /// </summary>
        [Tooltip("This should be manually changed based on textures available.")]
        [SerializeField]
        private Color[] colorsAvailable;

        /// <summary>
        /// Each entry needs a MeshRenderer, which Start caches in meshRenderers in the same order.
        /// </summary>
        [Tooltip("Graphics where it needs to change colors.")] [SerializeField]
        private GameObject[] graphicsToChange;

        [Tooltip("Graphics to show when Shop is closed.")]
        [SerializeField]
        private GameObject graphicsForClosedShop;

        /// <summary>
        /// Indexed by item data id, not by shelf slot, so each item type has exactly one graphic
        /// object.
        /// </summary>
        [Header("======== GRAPHICS ITEMS")] [Tooltip("Items on sale. Array should be same length as ALL items from the game.")] [SerializeField]
        private GameObject[] graphicsForItemsOnSale;

        /// <summary>
        /// Indexed by the item's slot in the shop item list, so the list can't hold more items than
        /// there are positions.
        /// </summary>
        [Tooltip("The positions MUST be in the same length as the max number of items to sell.")]
        [SerializeField]
        private Transform[] positionsForItemsGraphics;

        [Header("======== SALE")] [SerializeField] private Transform _touristDestination;

        [SerializeField] private GameObject uiCanvas;
        [SerializeField] private Image uiItemSold;
        [SerializeField] private TextMeshProUGUI uiItemSoldQty;
        [SerializeField] private TextMeshProUGUI uiCoinsGained;

        [Header("======== STAFF")] [Tooltip("Staff character to show up on shop.")] [SerializeField]
        private GameObject[] _staffCharacters;

        // Local
        private InteractionHandler propScript;
        /// <summary>
        /// Accessing .material on these gives each renderer its own material instance, so a texture
        /// change affects only this shop.
        /// </summary>
        private MeshRenderer[] meshRenderers;

        #endregion

        #region ===== GET VALUES ==============================

        public Transform GetTouristDestination => _touristDestination;

        public Color[] GetColorsAvailable => colorsAvailable;

        public InteractionHandler GetPropScript => propScript;

        /// <summary>
        /// Reads the save data directly, so it reflects changes made over the network as well as
        /// local ones.
        /// </summary>
        public bool IsShopOpen => propScript.GetOwnedSaveData.GetShopIsOpen;

        public float GetDecorationBonus => _decorationBonus;

        #endregion

        // Shaders
        private static readonly int shaderBaseMap = Shader.PropertyToID("_BaseMap");

        #endregion

        // Unity's methods

        #region UNITY'S METHODS ==============================

        private void OnEnable()
        {
            // Subscribed here and removed only in OnDestroy.
            GameManager.OnPropIsBusy += OnPropCheck;
            GameManager.OnPropShopAddItem += OnShopAddItem;
            GameManager.OnPropShopRemoveItem += OnShopRemoveItem;
            GameManager.OnPropShopOpen += OnShopOpenToggle;
            GameManager.OnPropShopUpdateDetails += OnShopUpdateDetails;
            GameManager.OnPropShopItemSold += OnShopItemSold;
            GameManager.OnPropShopChangeCoins += OnShopChangeCoins;

            // Staff visibility is refreshed both by this event and by the repeating timer that
            // Start sets up.
            GameManager.OnStaffJobsChanged += OnCheckStaffJob;
        }

        private void OnDestroy()
        {
            GameManager.OnPropIsBusy -= OnPropCheck;
            GameManager.OnPropShopAddItem -= OnShopAddItem;
            GameManager.OnPropShopRemoveItem -= OnShopRemoveItem;
            GameManager.OnPropShopOpen -= OnShopOpenToggle;
            GameManager.OnPropShopUpdateDetails -= OnShopUpdateDetails;
            GameManager.OnPropShopItemSold -= OnShopItemSold;
            GameManager.OnPropShopChangeCoins -= OnShopChangeCoins;

            GameManager.OnStaffJobsChanged -= OnCheckStaffJob;
        }

        private void Start()
        {
            // These consistency checks only log an error; Start carries on either way.
            if (positionsForItemsGraphics.Length != maxItemsToSell)
                Debug.LogError(
                    "PropComponentShop ERROR: graphics items qty is different than max items to sell.");

            if (colorsAvailable.Length != texturesAvailable.Length)
                Debug.LogError("PropComponentShop ERROR: wrong textures and colors numbers.");

            propScript = GetComponent<InteractionHandler>();

            // Built once, so graphicsToChange must not change after Start.
            meshRenderers = new MeshRenderer[graphicsToChange.Length];

            // Get values and store
            for (int i = 0; i < meshRenderers.Length; i++)
                meshRenderers[i] = graphicsToChange[i].GetComponent<MeshRenderer>();


            // Update Data
            propScript.GetOwnedSaveData.SetIsShop(true);
            // The save data holds the shop's capacity; this script only checks item count against
            // customer count.
            propScript.GetOwnedSaveData.SetShopMaxItems(maxItemsToSell);

            // UpdateGraphics ends by reapplying the saved open state, so a shop loaded as closed
            // shows its closed graphics from the start.
            UpdateGraphics();
            UpdateGraphicsForItems();

            // Random.Range with int arguments excludes the upper bound, so the interval is 2 or 3
            // seconds, chosen once per shop, which spreads the ticks of different shops.
            InvokeRepeating("CallTourists", 1f, (float)UnityEngine.Random.Range(2, 4));
            
            // Repeats every 4 or 5 seconds after a 3-second delay.
            InvokeRepeating("OnCheckStaffJob", 3f,  (float)UnityEngine.Random.Range(4, 6));

            // UI
            _uiDecoBonusText.text = "";
        }

        #endregion

        #region CALLED WHEN CHANGES HAPPEN FROM OFFLINE/ONLINE ==============================

        // This is called from prop interaction with the player.
        private void OnPropCheck(int propOwnedId, bool isOpen)
        {
            // Marks the local player as using this prop while it is open.
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
        
            propScript.SetLocalPlayerUsing(isOpen);
        }
        
        // Includes ALL changes possible, player, tourists and staff.
        private void OnShopAddItem(int propOwnedId, int itemRefId, int quantity, float resLeft)
        {
            // Arrives for any add, whether it comes from the player, a tourist or staff, and
            // rebuilds the item locally from its reference id.
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
        
        
            // Every call takes a fresh unique id from the world save data and stamps the item with
            // the current game date before adding it.
            Debug.Log("Adding new item to SHOP, from online, propID: " + propOwnedId + ", ref ID: " +
                      itemRefId);
        
            // Generate new unique id
            int newUniqueId = GameManager.Instance.GetSavedDataWorld.GetUniqueItemIdAndSetNext();
        
            // Get Item Data 
            ItemData itemData = ItemManager.Instance.GetItemDataById(itemRefId);
        
            // Get this date
            DateData dateData = GameManager.Instance.GetCurrentDate;
        
            // Get new save data
            ItemSaveData itemSaveData = PlayerManager.Instance.ItemCopyFromReference(
                newUniqueId,
                itemData, // Reference
                quantity,
                dateData,
                resLeft);
        
            // Add new item
            propScript.GetOwnedSaveData.AddNewItemToShop(itemData, itemSaveData);
        
            // Update visuals
            UpdateGraphics();
            // Refreshes shelf graphics after the save data has changed, since
            // UpdateGraphicsForItems reads only that list.
            UpdateGraphicsForItems();
        }
        
        // Includes ALL changes possible, player, tourists and staff.
        private void OnShopRemoveItem(int propOwnedId, int itemRefId, float resLeft, int qty, bool removeAll)
        {
            // Removal is by item reference id together with the remaining resource, quantity and
            // remove-all flag, not by the unique id that was made on add.
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
        
            // Remove by ItemData ID
            propScript.GetOwnedSaveData.RemoveItemFromShopByOnline(itemRefId, resLeft, qty, removeAll);
        
            // Update visuals
            UpdateGraphics();
            // Refreshes shelf graphics after the save data has changed, since
            // UpdateGraphicsForItems reads only that list.
            UpdateGraphicsForItems();
        }
        
        private void OnShopOpenToggle(int propOwnedId, bool toggle)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
        
            // castOnline is false because this call already came from the network and must not be
            // broadcast again.
            ShopOpenToggle(toggle, false);
        }
        
        private void OnShopUpdateDetails(int propOwnedId, int detailId, int detailNumber)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
        
            // detailId 0 sets the colour; any other value sets the icon.
            if (detailId == 0)
                propScript.GetOwnedSaveData.SetShopColorId(detailNumber);
            else
                propScript.GetOwnedSaveData.SetShopIconId(detailNumber);
        
            // Update graphics
            UpdateGraphics();
        }
        
        private void OnShopItemSold(int propId, int itemId, int qtySold, int coinsGained)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propId)
                return;
        
            // castOnline is false so the sale isn't broadcast again; it still adds coins and shows
            // the popup on this client.
            ReceiveItemSold(itemId, qtySold, coinsGained, false);
        }
        
        private void OnShopChangeCoins(int propId, int amount)
        {
            // Changes only the stored coin total, with no UI update.
            if (propScript.GetOwnedSaveData.GetOwnedId != propId)
                return;
            
            // Update data for all clients
            propScript.GetOwnedSaveData.ChangeCoinsToCollect(amount);
        }

        /// <summary>
        /// Hides every staff character first, so at most one is shown afterwards.
        /// </summary>
        private void OnCheckStaffJob()
        {
            for (int i = 0; i < _staffCharacters.Length; i++)
            {
                _staffCharacters[i].SetActive(false);
            }

            // Outside hours 6 to 19 all staff stay hidden; for example 19.5 hides them and exactly
            // 6 shows them.
            if (GameManager.Instance.GetCurrentTime < 6f ||
                GameManager.Instance.GetCurrentTime > 19f)
                return;
            
            // Now, has a seller?
            
            if (propScript.GetOwnedSaveData.GetShopHasSeller == 0)
            {
                // Seller value 0 shows the first character and 1 shows the second; any other
                // value, such as -1, which HasSeller treats as no seller, shows none.
                _staffCharacters[0].SetActive(true);
                return;
            }
            
            if (propScript.GetOwnedSaveData.GetShopHasSeller == 1)
            {
                _staffCharacters[1].SetActive(true);
            }
        }

        #endregion

        #region NON VIRTUALS ==============================

        // Update 3D icon and shop shelf colors and graphics. Will run just once at Start or on value changes.
        public void UpdateGraphics()
        {
            // Change icon
            for (int i = 0; i < icon3dList.Length; i++)
                icon3dList[i].SetActive(false);

            // The icon index comes straight from save data, so it must be a valid index into
            // icon3dList.
            icon3dList[propScript.GetOwnedSaveData.GetShopIconId].SetActive(true);

            // Change texture
            for (int i = 0; i < meshRenderers.Length; i++)
                meshRenderers[i].material.SetTexture(shaderBaseMap,
                    texturesAvailable[propScript.GetOwnedSaveData.GetShopColorId]);

            // Through ShopOpenToggle this also cancels customers on the master client whenever the
            // saved state is closed, even on a colour or icon change.
            ShopOpenToggle(propScript.GetOwnedSaveData.GetShopIsOpen, false);
        }

        // This will try to call Tourists to go into the prop, this will run as a timer to check. 
        private void CallTourists()
        {
            // Only the master client, or a single-player game, decides which tourists come to the
            // shop.
            if (IsMultiplayer && !IsMasterClient)
                return;

            // Check if we are waiting to call another tourist
            if (currentCounter > 0)
            {
                // With the counter reset to 3, the next three ticks return here and the fourth
                // goes on; this runs before the open check, so the cooldown keeps counting while
                // the shop is closed.
                currentCounter--;
                return;
            }

            // If closed, nope
            if (!propScript.GetOwnedSaveData.GetShopIsOpen)
                return;

            // if customers hit the max, return
            if (touristCustomersHere.Count >= maxTouristsAsCustomer)
                return;

            // Is there anything this shop is selling?
            if (propScript.GetOwnedSaveData.GetShopItemList.Count == 0)
                return;

            // If shop has more customers than items, return
            if (propScript.GetOwnedSaveData.GetShopItemList.Count <= touristCustomersHere.Count)
                return;

            // The item count check above runs once before this scan; inside the loop only
            // maxTouristsAsCustomer limits additions, so with 1 item and 0 customers up to 5
            // tourists can be sent in one tick.
            TouristController[] allTourists = GameManager.Instance.GetAllTourists;
            // Tourists are scanned in array order, so the earliest eligible ones are taken first.
            int totalTourists = allTourists.Length;

            // Call tourist to shop.
            for (int i = 0; i < totalTourists; i++)
            {
                // Checked again for each tourist, because the list grows inside the loop.
                if (touristCustomersHere.Count >= maxTouristsAsCustomer)
                    break;

                // A tourist is skipped when it is inactive, already going somewhere, inspecting,
                // waiting for a seller, already targeting a shop, or still on its buy-again wait.
                TouristController toCheck = allTourists[i];

                // If tourist is enabled
                if (!toCheck.gameObject.activeSelf)
                    continue;

                // Dont include busy ones
                if (toCheck.GetTouristAction == TouristAction.GoingToStore ||
                    toCheck.GetTouristAction == TouristAction.GoingToDecoration ||
                    toCheck.GetTouristAction == TouristAction.GoingHome ||
                    toCheck.GetTouristAction == TouristAction.InspectingItem ||
                    toCheck.GetTouristAction == TouristAction.WaitingForSeller ||
                    toCheck.GetPropShopTarget != null)
                    continue;

                // Add to list of customers? 
                if (toCheck.GetShopWaitToBuyAgain > 0)
                    continue;

                // Call to work
                toCheck.SetShopDirection(this);

                // Include to list
                touristCustomersHere.Add(toCheck);
            }
        }

        // This will be called when the tourist is done with the shopping, so another tourist can be called.
        public void ResetTouristAsCustomer(int tId)
        {
            // Removes only the first tourist with a matching id; when none matches, the list is
            // unchanged but the cooldown still restarts.
            int maxTT = touristCustomersHere.Count;
            for (int i = 0; i < maxTT; i++)
            {
                if (touristCustomersHere[i].GetTouristId == tId)
                {
                    touristCustomersHere.RemoveAt(i);
                    break;
                }
            }

            // Any departure restarts the whole cooldown, even one already under way.
            currentCounter = counterToWaitToCallAgain;
        }

        /// <summary>
        /// Adds the coins to the amount waiting to be collected and shows the sale popup; it
        /// broadcasts only when castOnline is true in multiplayer, and the network handler calls it
        /// with false.
        /// </summary>
        public void ReceiveItemSold(int itemId, int qtySold, int coinsGained, bool castOnline)
        {
            ItemData itemData = ItemManager.Instance.GetItemDataById(itemId);

            propScript.GetOwnedSaveData.ChangeCoinsToCollect(coinsGained);

            // Update UI
            uiItemSold.sprite = itemData.GetPicture;
            // The quantity is shown as negative, for example 2 sold gives "-2".
            uiItemSoldQty.text = "-" + qtySold;
            // coinsGained is an int, so this always ends in .00, for example 12 gives "$ 12.00".
            uiCoinsGained.text = "$ " + coinsGained.ToString("0.00");

            // UI Show
            UiShowItemSoldToggle();

            // Online call back
            if (IsMultiplayer & castOnline)
                GameManager.Instance.Online_PropShopItemSold(propScript.GetOwnedIdOrSceneryId, itemId, qtySold,
                    coinsGained);
        }

        /// <summary>
        /// Cancelling first restarts the 5-second window, so a run of sales keeps the popup open
        /// until 5 seconds after the last one.
        /// </summary>
        private void UiShowItemSoldToggle()
        {
            CancelInvoke("UiCanvasClose");
            Invoke("UiCanvasClose", 5f);
            uiCanvas.SetActive(true);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }

        // This will keep shop closed or opened
        public void ShopOpenToggle(bool setValue, bool castOnline)
        {
            // Toggle value
            propScript.GetOwnedSaveData.SetShopIsOpen(setValue);

            // Toggle GRAPHICS
            graphicsForClosedShop.SetActive(!setValue);

            // Online call back
            if (IsMultiplayer & castOnline)
                GameManager.Instance.Online_PropShopOpenToggle(propScript.GetOwnedIdOrSceneryId, setValue);

            // Save data and graphics are updated on every client, but only the master client or a
            // single-player game sends customers away.
            if (IsMultiplayer && !IsMasterClient)
                return;

            // if closed, remove all customers
            if (setValue)
                return;

            // Every current customer is told to cancel, then the list is emptied here.
            int maxTT = touristCustomersHere.Count;
            for (int i = 0; i < maxTT; i++)
                touristCustomersHere[i].CancelShopping(true);

            touristCustomersHere.Clear();
        }

        /// <summary>
        /// Rebuilds the shelf from the save data: it hides every item graphic, then for each slot i
        /// shows the graphic of that item's data id under slot i's position; for example a list
        /// holding item 4 then item 2 puts graphic 4 at position 0 and graphic 2 at position 1.
        /// </summary>
        public void UpdateGraphicsForItems()
        {
            // Disable all first
            for (int i = 0; i < graphicsForItemsOnSale.Length; i++)
                graphicsForItemsOnSale[i].SetActive(false);

            // Now enable them back again
            for (int i = 0; i < propScript.GetOwnedSaveData.GetShopItemList.Count; i++)
            {
                // Because there is one graphic per item id, two slots holding the same item id
                // share one object, which ends up at the later slot.
                int itemIds = propScript.GetOwnedSaveData.GetShopItemList[i].GetItemDataId;

                // These are get information from data. Not the same as "i". Making sure all equal.
                if (itemIds >= graphicsForItemsOnSale.Length)
                {
                    // Returning here leaves this slot and every later slot without a graphic.
                    Debug.Log("PropComponentShop ERROR: item length for graphics is wrong.");
                    return;
                }

                if (graphicsForItemsOnSale[itemIds] == null)
                {
                    Debug.Log("PropComponentShop ERROR: item is null for graphics.");
                    return;
                }

                graphicsForItemsOnSale[itemIds].SetActive(true);
                // Reparenting moves the graphic onto the shelf slot; the local reset below centres
                // it there.
                graphicsForItemsOnSale[itemIds].transform.SetParent(positionsForItemsGraphics[i]);

                // Reset local position and local rotation
                graphicsForItemsOnSale[itemIds].transform.localPosition = Vector3.zero;
                // Zeroes local position and rotation so each graphic sits exactly on its slot
                // transform, whatever its previous parent was.
                graphicsForItemsOnSale[itemIds].transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Any seller value above -1 counts, so both 0 and 1, the values OnCheckStaffJob maps to
        /// characters, give true; before Start assigns propScript it returns false.
        /// </summary>
        public bool HasSeller() => propScript != null && propScript.GetOwnedSaveData.GetShopHasSeller > -1;

        public void UpdateDecorationBonus(float bonus)
        {
            _decorationBonus = bonus;
            // For example a bonus of 12.5 gives the localized label followed by ": 12.5%".
            _uiDecoBonusText.text = Language_GetTextById("decorationBonus") + ": " + _decorationBonus + "%";
        }

        /// <summary>
        /// Restarts a 5-second auto-close each time it is called, so repeated calls keep the window
        /// open.
        /// </summary>
        public void UiShowDecorationBonusToggle()
        {
            CancelInvoke("UiDecorationBonusClose");
            Invoke("UiDecorationBonusClose", 5f);
            _uiDecoBonusWindow.SetActive(true);
        }

        private void UiDecorationBonusClose()
        {
            _uiDecoBonusWindow.SetActive(false);
        }

        #endregion
    }
}
