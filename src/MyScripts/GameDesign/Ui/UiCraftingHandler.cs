/*
 * One recipe entry in the crafting list. SetupItem finds the GameManager and PlayerHud above it if
 * needed, shows the item's name and picture, and works out whether it can be crafted. The check
 * resets the entry to enabled and then applies its rules in order: the debug free-build flag keeps
 * it enabled, a demo-unavailable item in the demo is disabled, a missing skill level disables it,
 * and a required-items count of 0 disables it. The button stays interactable either way, so
 * clicking a blocked entry plays the can't-use sound instead of adding the item to crafting.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [Serializable]
    public class UiCraftingHandler : JokerBehaviour
    {
        #region INTERNAL_CLASS_VARIABLES
        [Header("======== BASE DATA")]
        [SerializeField] private Button itemButton;
        [SerializeField] private Image itemImg;
        [SerializeField] private TextMeshProUGUI itemName;
        [SerializeField, ReadOnly] private bool selectable;
        
        private GameManager gameManager;
        private PlayerHud playerHud;
        /// <summary>
        /// Read-only view of the result of the last craft check.
        /// </summary>
        public bool CanCraft => selectable;

        [Header("======== DETAILS")]
        [Tooltip("The item that you can create through crafting options.")]
        [SerializeField, ReadOnly] private ItemData itemToCreate;

        [Header("======== ENABLED")]
        [SerializeField] private ColorBlock colorBlockEnabled;
        [Header("======== DISABLED")]
        [SerializeField] private ColorBlock colorBlockDisabled;
        #endregion INTERNAL_CLASS_VARIABLES
        
        #region INITIALIZE
        private void Start()
        {
            // Looked up again in SetupItem, because SetupItem can be called before this object's
            // Start.
            gameManager = GetComponentInParent<GameManager>();
            playerHud = GetComponentInParent<PlayerHud>();
        }

        public void SetupItem(ItemData itemSetup)
        {
            if (gameManager == null)
            {
                gameManager = GetComponentInParent<GameManager>();
            }
            
            if (playerHud == null)
            {
                playerHud = GetComponentInParent<PlayerHud>();
            }

            itemToCreate = itemSetup;
            // Assumes itemSetup is not null, since its name id is read right away.
            itemName.text = Language_GetItemName(itemToCreate.GetLocalizationNameId, itemToCreate.IsSuperSeed);
            itemImg.sprite = itemToCreate.GetPicture;
            CheckIfItCanCreate();
        }
        #endregion INITIALIZE
        
        #region ON_SELECT
        private void CheckIfItCanCreate()
        {
            // Starts from enabled every time, so a re-check after the player gains skills or items
            // can switch the entry back on.
            selectable = true;
            itemButton.colors = colorBlockEnabled;
            // Interactable is never set false here, so blocked entries still get clicks and
            // SelectItemToCraft can play the can't-use sound.
            itemButton.interactable = true;
            
            // The debug flag is read from GameManager.Instance, not the cached gameManager, and it
            // bypasses every rule below.
            if(GameManager.Instance.DebugFreeBuild)
            {
                return;
            }
            
            // The demo rule returns before any skill or item check runs.
            if (IsGameDemo && itemToCreate.GetDemoUnavailable)
            {
                selectable = false;
                itemButton.colors = colorBlockDisabled;
                return;
            }

            if (!playerHud.CraftingCheck_RequiredSkillLevel(itemToCreate, true))
            {
                selectable = false;
            }
            
            // A failed skill check disables the colours and stops here, so the item count is not
            // checked.
            if (!selectable)
            {
                itemButton.colors = colorBlockDisabled;
                return;
            }
            
            // check if player has all items required
            if(playerHud.CraftingCheck_RequiredItems(itemToCreate, 1, true).Equals(0))
            {
                selectable = false;
                itemButton.colors = colorBlockDisabled;
            }
        }

        public void SelectItemToCraft()
        {
            if (selectable)
            {
                // The button is marked as selected in the HUD and the select sound plays before
                // the item is added to GameManager's crafting.
                playerHud.SelectCraftingItem(itemButton);
                playerHud.GetAudioItemSelect.Play();
                gameManager.CraftingAddItemToCraft(itemToCreate);
                return;
            }
            playerHud.GetAudioItemCantUse.Play();
        }
        #endregion ON_SELECT
        
        #region SHOW_EXTRA_INFO
        public void ShowDetails()
        {
            playerHud.CraftingShowDetails(itemToCreate);
        }

        public void CloseDetails()
        {
            playerHud.CraftingCloseDetails();
        }

        public void PlayHighlight()
        {
            playerHud.GetAudioHighlight.Play();
        }
        #endregion SHOW_EXTRA_INFO
    }
}
