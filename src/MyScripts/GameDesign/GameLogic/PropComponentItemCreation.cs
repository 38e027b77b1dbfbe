/*
 * Drives a prop that crafts a batch of items over time and shows its progress. Start gets the
 * sibling InteractionHandler, whose save data holds the crafting item id and timers. When nothing
 * is being crafted, PrepareComponent writes a fixed item or a random item for the current season
 * into that save data. UpdateStatus turns the remaining time into a percentage, and while time
 * remains a coroutine calls it once a second; this class only reads the timer and never changes
 * it. A reset, started here or received through GameManager.OnPropItemCraftReset, clears the save
 * data and starts a new craft.
 */
using MyScripts.Utilities;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using MyScripts.GameDesign.ItemSystem;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentItemCreation : JokerBehaviour
    {
        #region CORE SETUP

        [Header("======== DATA SETUP")]
        [Tooltip("How manny items?")]
        [SerializeField] private int _qtyToCreate = 1;

        [Tooltip("How long does this prop takes (in seconds) to finish to craft 1 item?")]
        [SerializeField] private float timerPerItemToCraft = 900f;

        [Tooltip("What is the item this component will create?")]
        [SerializeField] private ItemData itemToCreate;

        [Tooltip("A list of random items to create, based on a season.")]
        [SerializeField] private ItemListBySeason[] _rndItemsToCreate;

        [Tooltip("Is the crafting finished?")]
        [SerializeField] [ReadOnly] private bool craftFinished = false;
        /// <summary>
        /// Set while the StatusCalculate loop runs so that UpdateStatus does not start a second
        /// loop; only OnDisable and CraftingResetProp clear it.
        /// </summary>
        private bool calculatingStatus = false;

        [Header("======== FUN GRAPHICS")]
        [Tooltip("To show when the prop is working.")]
        [SerializeField] private GameObject propWorkingObjects;

        [Header("======== UI SETUP")]
        [Tooltip("UI canvas, to disable or enable (performance).")]
        [SerializeField] private GameObject uiCanvas;

        [Tooltip("UI for the item to craft.")]
        [SerializeField] private Image uiImage;

        [Tooltip("UI to show how much longer needed to finish.")]
        [SerializeField] private TextMeshProUGUI uiProgressText;

        [Tooltip("UI to show how many items are being crafted.")]
        [SerializeField] private TextMeshProUGUI uiQuantity;

        [Header("======== AQUATIC TRAPS ONLY")]
        [SerializeField] private bool _isAquaticTrapProp;

        private bool propSystemReady = false;
        private ItemData itemCrafting;
        private InteractionHandler propScript;

        public bool IsCraftFinished => craftFinished;
        public bool IsAquaticTrapProp => _isAquaticTrapProp;

        #endregion

        #region CORE
        private void OnEnable()
        {
            GameManager.OnPropItemCraftReset += OnItemCraftReset;

            // On the first enable this runs before Start, while propScript is still unassigned, so
            // the status update waits for Start to do it.
            if (!propSystemReady) return;

            UpdateStatus();
        }

        private void OnDisable()
        {
            // Coroutines stop when the prop is disabled, so the status calculation has to be flagged as stopped too.
            GameManager.OnPropItemCraftReset -= OnItemCraftReset;
            calculatingStatus = false;
        }

        private void Start()
        {
            propScript = GetComponent<InteractionHandler>();

            uiCanvas.SetActive(false);

            propSystemReady = true;

            WorkingAnimationToggle(false);
            // This runs before UpdateStatus so that a fresh prop has an item and timers in its
            // save data before the percentage reads them.
            PrepareComponent();

            UpdateStatus();
        }
        #endregion

        #region MAIN METHODS
        /// <summary>
        /// GameManager raises this for every prop. Passing false keeps the reset from being
        /// broadcast again.
        /// </summary>
        private void OnItemCraftReset(int propId) 
        {
            // Check if it is this prop, or it was someone else.
            if (propScript.GetOwnedIdByPlayer != propId) return;
            CraftingResetProp(false);
        }

        public void UiCanvasToggle(bool toggle)
        {
            // Once the craft has finished, the canvas stays open whatever toggle asks for, so the
            // result stays visible.
            if (propScript.GetOwnedSaveData.GetCraftingTimerLeft <= 0)
            {
                uiCanvas.SetActive(true);
                return;
            }

            if (toggle)
            {
                // Cancelling first restarts the five-second auto-close on each open, so an earlier
                // timer cannot close the canvas early.
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5f);
            }

            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }

        private void PrepareComponent()
        {
            //Is it already crafting something?
            if (propScript.GetOwnedSaveData.GetCraftingItemId == -1) //no crafting is going on right now into this prop
            {
                int itemCreationId;

                if (_rndItemsToCreate.Length == 0)
                {
                    itemCreationId = itemToCreate.GetItemDataId;
                    uiImage.sprite = itemToCreate.GetPicture;
                }
                else
                {
                    // With fewer than four seasonal lists, not every season can be indexed. This
                    // path falls back to item id 0 and leaves the picture unchanged.
                    if (_rndItemsToCreate.Length < 4)
                    {
                        Debug.LogError("PropComponentItemCreation ERROR: item rnd list with incorrect seasons");
                        itemCreationId= 0;
                    }
                    else
                    {
                        ItemData[] itemsToCraft = _rndItemsToCreate[(int)GameManager.Instance.GetCurrentSeason].ItemList;

                        if (itemsToCraft.Length == 0)
                        {
                            Debug.LogError("PropComponentItemCreation ERROR 2: item list has no items");
                            // Returns before anything is written to the save data, so the prop
                            // keeps no crafting item.
                            return;
                        }

                        // The integer overload excludes the upper bound, so with three items the
                        // pick is 0, 1 or 2.
                        int id = Random.Range(0, itemsToCraft.Length);                                
                        itemCreationId = itemsToCraft[id].GetItemDataId;
                        uiImage.sprite = itemsToCraft[id].GetPicture;
                    }
                }

                propScript.GetOwnedSaveData.CraftingSetItem(itemCreationId, _qtyToCreate, timerPerItemToCraft, 1);

                // itemCrafting is looked up only on this branch, and only while it is still null.
                if (itemCrafting == null)
                    itemCrafting = ItemManager.Instance.GetItemDataById(itemCreationId);
            }
            else //there is crafting workinng, get it from the savedata
            {
                // A craft restored from save data keeps its item; only the picture is refreshed.
                int itemCreationId = propScript.GetOwnedSaveData.GetCraftingItemId;
                ItemData _item = ItemManager.Instance.GetItemDataById(itemCreationId);
                uiImage.sprite = _item.GetPicture;
            }

            uiQuantity.text = "";
        }

        private void UpdateStatus()
        {
            // Progress is the share of total time already used, floored. With 900 s total and 450
            // s left it is 100 - 50 = 50%. With 1 s left it is floor(99.89) = 99%, so 100% shows
            // only when no time remains.
            float percent = Mathf.Floor(100 - 100 * (propScript.GetOwnedSaveData.GetCraftingTimerLeft / propScript.GetOwnedSaveData.GetCraftingTotalTimer));

            uiProgressText.text = percent + "%";

            craftFinished = percent >= 100;

            WorkingAnimationToggle(propScript.GetOwnedSaveData.GetCraftingTimerLeft > 0);

            if (propScript.GetOwnedSaveData.GetCraftingTimerLeft <= 0)
            {
                UiCanvasToggle(true);
            }

            // The flag stops repeated calls, including the once-a-second call from the loop
            // itself, from stacking coroutines.
            if (!calculatingStatus && propScript.GetOwnedSaveData.GetCraftingTimerLeft > 0)
            {
                StartCoroutine(StatusCalculate());
            }
        }

        private IEnumerator StatusCalculate()
        {
            calculatingStatus = true;

            do
            {
                yield return new WaitForSeconds(1);
                // Each tick reruns UpdateStatus, which opens the canvas once the timer reaches
                // zero; the loop then ends.
                UpdateStatus();
            } while (propScript.GetOwnedSaveData.GetCraftingTimerLeft > 0);
        }

        public void CraftingResetProp(bool castOnline)
        {            
            // Clearing the flag lets the UpdateStatus call below start a fresh polling loop for
            // the new craft.
            calculatingStatus = false;
            propScript.GetOwnedSaveData.CraftingReset();

            uiQuantity.text = "";

            UiCanvasToggle(false);
            WorkingAnimationToggle(false);

            // Runs after CraftingReset, so its check of the crafting item id reads the reset save
            // data.
            PrepareComponent();
            UpdateStatus();

            // Only a reset with castOnline set is sent on; resets received through the event pass
            // false.
            if (IsMultiplayer & castOnline)
            {
                GameManager.Instance.Online_PropItemCreationCraftReset(propScript.GetOwnedIdByPlayer);
            }
        }

        /// <summary>
        /// It is just a fun way to show that the prop is working
        /// </summary>
        /// <param name="toggle"></param>
        private void WorkingAnimationToggle(bool toggle)
        {
            if (propWorkingObjects != null)
            {
                propWorkingObjects.SetActive(toggle);
            }
        }

        #endregion
    }
}
