/*
 * Backs one item slot in an item list. SetupItemData fills the slot's name, quantity, picture and
 * wear bar from a saved item and its item data, and records which kind of list the slot belongs
 * to. SelectItem routes a click or highlight to the matching PlayerHud selection call and, for a
 * full selection, opens that list's popup. The remaining methods forward equipped-item and close
 * requests to the PlayerHud, fetching it from the GameManager when it is not yet set.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
	public class UiItemHandler : JokerBehaviour
	{
		/// <summary>
		/// SelectItem checks these flags in declaration order and uses the first true one; when
		/// none is set, the slot acts on the normal inventory. SetupItemData overwrites all six on
		/// every call.
		/// </summary>
		[Header("======== DEFINITIONS")]
		[SerializeField, Tooltip("Set to true if this UI button will work with storage inventory items, not normal inventory.")] private bool isStorageInventoryItem;
		[SerializeField, Tooltip("Set to true if this UI button will work with storage chest items, not normal inventory.")] private bool isStorageChestItem;
		[SerializeField, Tooltip("Set to true if this UI button will work with trade inventory items, not normal inventory.")] private bool isTradeInventoryItem;
		[SerializeField, Tooltip("Set to true if this UI button will work with trade trader items, not normal inventory.")] private bool isTradeChestItem;
		[SerializeField, Tooltip("Set to true if this UI button will work with shop inventory items, not normal inventory.")] private bool isShopInventoryItem;
		[SerializeField, Tooltip("Set to true if this UI button will work with shop chest items, not normal inventory.")] private bool isShopChestItem;

		[Header("======== SETUP")]
		[SerializeField] private PlayerHud playerHud;

		[SerializeField] private TextMeshProUGUI uiItemName;
		[SerializeField] private TextMeshProUGUI uiQuantity;
		[SerializeField] private Image uiItemImg;
		[SerializeField] private GameObject _uiResistanceWindow;
		[SerializeField] private Image _uiResistanceBar;
		
		/// <summary>
		/// Set to -1 when the slot has no saved item; only the normal-inventory branch of
		/// SelectItem uses it.
		/// </summary>
		[SerializeField, Tooltip("The ID of the item saved in player's inventory."), ReadOnly] private int uniqueItemId;
		/// <summary>
		/// Only the trade-chest branch of SelectItem selects by this id rather than by the saved
		/// item.
		/// </summary>
		[SerializeField, ReadOnly] private int itemId;
		[SerializeField, ReadOnly] private int quantity;

		[SerializeField, ReadOnly] private ItemSaveData tempItemSaved;
		
		/// <summary>
		/// playerHud is fetched here and replaces any inspector value. UnHighLightItem and the
		/// equipped-item methods fetch it again if it is still null; SelectItem does not.
		/// </summary>
		private void Start()
		{
			playerHud = GameManager.Instance.GetPlayerHud;
		}

		/// <summary>
		/// itemSaved may be null, in which case uniqueItemId becomes -1, the first picture is used
		/// and no wear bar is shown. itemUpdate and uiQuantity must be set, because both are used
		/// without checks. A quantity of 3 shows as "+3".
		/// </summary>
		public void SetupItemData(ItemSaveData itemSaved, ItemData itemUpdate, int qty, bool storageInv = false, bool storageChest = false, bool tradeInvItem = false, bool tradeChestItem = false, bool shopInv = false, bool shopChest = false)
		{
			if (itemSaved == null)
			{
				uniqueItemId = -1;
			}
			else
			{
				uniqueItemId = itemSaved.GetUniqueSystemId;
			}
			
			itemId = itemUpdate.GetItemDataId;
			tempItemSaved = itemSaved;

			isStorageInventoryItem = storageInv;
			isStorageChestItem = storageChest;
			isTradeInventoryItem = tradeInvItem;
			isTradeChestItem = tradeChestItem;
			isShopInventoryItem = shopInv;
			isShopChestItem = shopChest;

			if (uiItemName != null)
			{
				uiItemName.text = Language_GetItemName(itemUpdate.GetLocalizationNameId, itemUpdate.IsSuperSeed);
			}

			quantity = qty;
			uiQuantity.text = "+" + quantity;

			if (itemSaved != null)
			{
				// Animal-water items with resistance above zero show the second picture; every
				// other case shows the first.
				if (itemUpdate.IsAnimalWater && itemSaved.GetResistanceLeft > 0)
				{
					uiItemImg.sprite = itemUpdate.GetPicture2;
				}
				else
				{
					uiItemImg.sprite = itemUpdate.GetPicture;
				}
			}
			else
			{
				uiItemImg.sprite = itemUpdate.GetPicture;
			}

			// Without both wear widgets assigned, the method stops here, after the name, quantity
			// and picture are set.
			if (_uiResistanceWindow == null || _uiResistanceBar == null)
			{
				return;
			}

			_uiResistanceWindow.SetActive(false);

            // Spoilable items show the bar only while below their base resistance, filled to
            // resistance left divided by base resistance. CanSpoil takes precedence; otherwise
            // tools, weapons and water-related items are measured against a fixed 100, and all
            // other items never show the bar.
            if (itemSaved != null)
            {
                if (itemUpdate.CanSpoil)
                {
                    if (itemSaved.GetResistanceLeft < itemUpdate.GetBaseResistance)
                    {
                        _uiResistanceWindow.SetActive(true);
                        _uiResistanceBar.fillAmount = itemSaved.GetResistanceLeft / itemUpdate.GetBaseResistance;
                    }
                }
                else if(itemUpdate.GetItemType == ItemType.Tool || 
                        itemUpdate.GetItemType == ItemType.Weapon || 
                        itemUpdate.CanWaterPlants ||
                        itemUpdate.IsAnimalWater ||
                        itemUpdate.CanStoreWaterToDrink)
                {
                    if (itemSaved.GetResistanceLeft < 100)
                    {
                        _uiResistanceWindow.SetActive(true);
                        _uiResistanceBar.fillAmount = itemSaved.GetResistanceLeft / 100;
                    }
                }
            }
		}

		/// <summary>
		/// highlightOnly is passed through to the PlayerHud call; a full selection also opens the
		/// popup for the same list. The storage, shop and inventory-side trade branches pass the
		/// saved item, the trade-chest branch passes itemId, and the default branch passes
		/// uniqueItemId.
		/// </summary>
		public void SelectItem(bool highlightOnly)
		{
			if (isStorageInventoryItem)
			{
				playerHud.StorageSelectInventoryItem(tempItemSaved, false, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementStorageItemPopup();
				}
			}
			else if (isStorageChestItem)
			{
				playerHud.StorageSelectChestItem(tempItemSaved, false, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementStorageItemPopup();
				}
			}
			else if (isTradeInventoryItem)
			{
				playerHud.TradeSelectInventoryItem(tempItemSaved, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementTradeItemPopup();
				}
			}
			else if (isTradeChestItem)
			{
				playerHud.TradeSelectChestItem(itemId, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementTradeItemPopup();
				}
			}
			else if (isShopInventoryItem)
			{
				playerHud.ShopSelectInventoryItem(tempItemSaved, false, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementShopItemPopup();
				}
			}
			else if (isShopChestItem)
			{
				playerHud.ShopSelectChestItem(tempItemSaved, false, highlightOnly);

				if (!highlightOnly)
				{
					playerHud.ManagementShopItemPopup();
				}
			}
			else
			{
				playerHud.SelectInventoryItem(uniqueItemId, highlightOnly);
				
				if (!highlightOnly)
				{
					playerHud.ManagementInventoryItemPopup();
				}
			}
		}

		/// <summary>
		/// Closes every inventory details window through PlayerHud, not just this slot's highlight.
		/// </summary>
		public void UnHighLightItem()
		{
			if (playerHud == null)
			{
				playerHud = GameManager.Instance.GetPlayerHud;
			}
			playerHud.CloseAllInventoryDetailsWindows();
		}

		/// <summary>
		/// Makes the same PlayerHud call as HighlightEquippedItem, but with false as the second
		/// argument.
		/// </summary>
		public void SelectEquippedItem(int id)
		{
			
			if (playerHud == null)
			{
				playerHud = GameManager.Instance.GetPlayerHud;
			}
			playerHud.SelectEquippedItem(id, false);

		}

		public void HighlightEquippedItem(int id)
		{
			if (playerHud == null)
			{
				playerHud = GameManager.Instance.GetPlayerHud;
			}
			playerHud.SelectEquippedItem(id, true);
		}

		public void UiDeactivate()
		{
			gameObject.SetActive(false);
		}
		
		public void DropItem()
		{
		}
    }
}
