using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Crafting state lives in the owned save data. A crafting item id of -1 means nothing is being
    /// crafted.
    /// </summary>
    public class PropComponentCrafting : JokerBehaviour {
        [Header("======== DATA SETUP"), Tooltip("From Creation data, get the list of items available to craft at this prop. " +
                 "This will also be used to Build the UI menu.")]
        [SerializeField] private CreationData craftableItemsFromCreation;
        [SerializeField, Utilities.ReadOnly] private bool calculatingStatus;
        private float calculatingTimer;
        [Tooltip("Is the crafting finished?")]
        [SerializeField, Utilities.ReadOnly] private bool craftFinished;
        [Header("======== ENERGY?"), Tooltip("Does this prop requires energy to function? This is a special case for this script.")]
        [SerializeField] private bool requiresEnergy;
        [SerializeField, Utilities.ReadOnly] private bool energized;
        [Tooltip("UI to show if it needs energy or not")]
        [SerializeField] private GameObject uiMissingEnergy;

        [Header("======== GRAPHICS"), Tooltip("To animate or not when it is working.")]
        [SerializeField] private Animator propWorkingAnimation;
        /// <summary>
        /// Hashed once so SetBool does not look up the parameter by string on each call.
        /// </summary>
        private static readonly int animWorking = Animator.StringToHash("Working");
        [Tooltip("To show when the prop is working.")]
        [SerializeField] private GameObject propWorkingObjects;

        [Header("======== UI SETUP"), Tooltip("UI canvas, to disable or enable (performance).")]
        [SerializeField] private GameObject uiCanvas;
        [Tooltip("UI for the item to craft.")]
        [SerializeField] private Image uiImage;
        [Tooltip("UI to show how much longer needed to finish.")]
        [SerializeField] private TextMeshProUGUI uiProgressText;
        [Tooltip("UI to show how many items are being crafted.")]
        [SerializeField] private TextMeshProUGUI uiQuantity;

        private bool propSystemReady;
        private InteractionHandler propScript;
        
        private ItemData itemCrafting;
        public ItemData[] GetCraftableItems
        { get { return craftableItemsFromCreation.GetCraftableItems; } }

        public string GetPropName
        { get { return craftableItemsFromCreation.GetName; } }
        
        public CreationDataSkills GetCraftingXpGain
        { get { return craftableItemsFromCreation.GetSkillXpWhenCrafting; } }

        public bool IsCraftFinished
        { get { return craftFinished; } }
        
        #region Unity
        /// <summary>
        /// On first enable, OnEnable runs before Start. propSystemReady blocks UpdateStatus until
        /// propScript has been fetched.
        /// </summary>
        private void OnEnable()
        {
            if (!propSystemReady)
            { return; }
            
            // When activating the prop, update it's canvas.
            UpdateStatus();
        }
        private void OnDestroy()
        {
            GameManager.OnPropIsBusy -= OnPropCraftingIsBusy;
            GameManager.OnPropCraftingStartItem -= OnPropStartCraftingItem;
            GameManager.OnPropCraftingReset -= OnPropCraftingReset;
        }
        /// <summary>
        /// Stops the periodic refresh while disabled. UpdateStatus in OnEnable turns it back on.
        /// </summary>
        private void OnDisable()
        { calculatingStatus = false; }
        private void Start()
        {
            GameManager.OnPropIsBusy += OnPropCraftingIsBusy;
            GameManager.OnPropCraftingStartItem += OnPropStartCraftingItem;
            GameManager.OnPropCraftingReset += OnPropCraftingReset;
            
            propScript = GetComponent<InteractionHandler>();
            
            uiCanvas.SetActive(false);
            propSystemReady = true;

            // Tells the save data about the energy requirement before the first UpdateStatus reads
            // IsEnergized.
            propScript.GetOwnedSaveData.SetRequiresEnergy(requiresEnergy);
            WorkingAnimationToggle(false);
            
            UpdateStatus();
        }
        private void Update()
        {
            if (calculatingStatus)
            {
                // Refreshes at most once per second while polling is on. The timer starts at 0, so
                // the first refresh happens on the first frame.
                calculatingTimer -= Time.deltaTime;
                if (calculatingTimer <= 0)
                {
                    calculatingTimer = 1;
                    UpdateStatus();
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// When the prop sends a message to the Player with the ID to be busy (or not) and inform the player!
        /// </summary>
        /// <param name="propOwnedId">The ID action we should be looking for.</param>
        /// <param name="isBusy">To toggle the script connection to this prop.</param>
        private void OnPropCraftingIsBusy(int propOwnedId, bool isBusy)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }

            propScript.SetLocalPlayerUsing(isBusy);
        }
        
        /// <summary>
        /// Another player just requested to craft an item in this prop, make sync!
        /// </summary>
        /// <param name="propId"></param>
        /// <param name="itemId"></param>
        /// <param name="totalAmount"></param>
        /// <param name="realAmount"></param>
        private void OnPropStartCraftingItem(int propId, int itemId, int totalAmount, int realAmount)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propId)
            { return; }
            
            // Sync the options on this copy!
            ItemData item = ItemManager.Instance.GetItemDataById(itemId);
            // Quantities are used as received. The total time is recomputed from this prop's own
            // per-item time.
            SetItemCrafting(item, totalAmount, realAmount);
        }
        
        /// <summary>
        /// Another player just wants to Reset the craft process, make sync!
        /// </summary>
        /// <param name="propOwnedId"></param>
        private void OnPropCraftingReset(int propOwnedId)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            // Reset locally only, no need to cast again
            CraftingResetProp(false);
        }
        #endregion
        
        #region Functions
        /// <summary>
        /// Opening is refused while nothing is crafting, so an empty prop never shows its canvas.
        /// </summary>
        private void UiCanvasToggle(bool toggle)
        {
            // When opening, if it's actually NOTHING crafting, don't toggle
            if (toggle && propScript.GetOwnedSaveData.GetCraftingItemId == -1)
            {
                uiCanvas.SetActive(false);
                return;
            }
            
            uiCanvas.SetActive(toggle);
        }

        /// <summary>
        /// Update the information of the prop UI.
        /// </summary>
        private void UpdateStatus()
        {
            // If there is no need for Energy, the prop is auto "energized"
            // Otherwise, requires energy will be divided to the Electric Post and will set it "energized"
            energized = propScript.GetOwnedSaveData.IsEnergized;
            
            // Does this prop requires Energy?
            if (requiresEnergy && uiMissingEnergy != null)
            { uiMissingEnergy.SetActive(!energized); }
            
            // Try to hide it anyway
            else if (uiMissingEnergy != null)
            { uiMissingEnergy.SetActive(false); }
            
            // Allow timely Update()
            calculatingStatus = true;
            
            // Do we have any item crafting?
            if (propScript.GetOwnedSaveData.GetCraftingItemId == -1)
            {
                uiImage.sprite = null;
                uiProgressText.text = "";
                UiCanvasToggle(false);
                WorkingAnimationToggle(false);
                
                return;
            }
            
            // We have an item! Let's get the reference if we don't know already
            if (itemCrafting == null)
            { itemCrafting = ItemManager.Instance.GetItemDataById(propScript.GetOwnedSaveData.GetCraftingItemId); }

            // Do we really got it? Weird!?
            if (itemCrafting == null)
            {
                Debug.LogError("ERROR PropComponentCrafting: item might not be in ItemManager.");
                return;
            }
            
            uiImage.sprite = itemCrafting.GetPicture;
            // E.g. 30 s total with 12 s left: 100 - 100*12/30 = 60%. Floor keeps the value under
            // 100 until the time left reaches zero or below.
            float progressPercent = Mathf.Floor(100 - 100 * propScript.GetOwnedSaveData.GetCraftingTimerLeft
                                                / propScript.GetOwnedSaveData.GetCraftingTotalTimer);
            uiProgressText.text = progressPercent + "%";
            uiQuantity.text = "x" + propScript.GetOwnedSaveData.GetCraftingItemQty;

            // Check if crafting is done!
            craftFinished = progressPercent >= 100;
            
            // Open the canvas
            UiCanvasToggle(true);

            // And animation being working? Only if NOT requiring Energy OR requiring energy and having it
            WorkingAnimationToggle(!requiresEnergy || energized);
        }
        
        /// <summary>
        /// Set a item that this prop will craft.
        /// </summary>
        /// <param name="item">The item reference to get all info we need.</param>
        /// <param name="totalAmount"></param>
        /// <param name="realAmount"></param>
        public void SetItemCrafting(ItemData item, int totalAmount, int realAmount)
        {
            // Total time is the per-item time times the amount, e.g. 20 s x 3 = 60 s. realAmount
            // is stored separately from totalAmount.
            propScript.GetOwnedSaveData.CraftingSetItem(item.GetItemDataId, totalAmount, 
                craftableItemsFromCreation.GetTimerPerItemToCraft * totalAmount, realAmount);
            
            // VFx is a must!
            VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity, false);
            
            // Refreshing right away opens the canvas and starts the working animation for the new
            // item.
            UpdateStatus(); 
        }

        /// <summary>
        /// This will empty the item the prop is crafting and reset the time to ZERO.
        /// </summary>
        public void CraftingResetProp(bool castOnline)
        {
            // Not sleep crafter if it is missing Energy
            if (!requiresEnergy)
            { calculatingStatus = false; }
            
            propScript.GetOwnedSaveData.CraftingReset();
            UiCanvasToggle(false);
            WorkingAnimationToggle(false);
            // Cleared so the next item is looked up again instead of reusing this one.
            itemCrafting = null;
            
            if (castOnline)
            { GameManager.Instance.Online_PropCraftingReset(propScript.GetOwnedIdOrSceneryId); }
        }

        /// <summary>
        /// Both visuals are optional and skipped when unassigned.
        /// </summary>
        private void WorkingAnimationToggle(bool toggle)
        {
            if (propWorkingObjects != null)
            { propWorkingObjects.SetActive(toggle); }

            if (propWorkingAnimation != null)
            { propWorkingAnimation.SetBool(animWorking, toggle); }
        }
        #endregion
    }
}
