using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Ui;
using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// The inventory's part of the island: the inventory window's hierarchy (its grid, counters, details panel and
        /// buttons show only while it is open), the stat bars it refreshes, the crafting menu's windows, the workbench and
        /// the beehive of the creation menu, and the items spoiled food and dropped coins become.
        /// </summary>
        static partial void InventoryArea(GameManager game, PlayerHud hud)
        {
            var stats = Kit.Get<UiPlayerStats>(hud, "uiPlayerStats");
            Kit.Array(hud, "_statsBars", System.Enum.GetValues(typeof(PlayerStats)).Length, stats);
            Kit.Array(hud, "statsList", System.Enum.GetValues(typeof(PlayerStat)).Length, stats);

            var window = Kit.Get<GameObject>(hud, "uiInventoryWindow");
            var details = Kit.Get<GameObject>(hud, "uiItemDetailsWindow");
            var detailsData = Kit.Get<UiItemDetails>(hud, "uiItemDetailsData");
            // The details panel: its first child holds the texts and buttons that the "show details" toggle hides.
            Kit.Into(Kit.Object("Details", details.transform), detailsData);
            foreach ((GameObject button, string label) in new[] { (detailsData.ButtonUse, "Use"), (detailsData.ButtonDrop, "Drop"),
                (detailsData.EquipButton, "Equip"), (detailsData.UnequipButton, "Unequip"), (detailsData.ButtonDelete, "Delete"),
                (Kit.Get<GameObject>(hud, "_uiInventoryRepairBtn"), "Repair") })
                Kit.Add<TextMeshProUGUI>("Label", button.transform).text = label;
            Kit.Add<TextMeshProUGUI>("Label", Kit.Get<GameObject>(hud, "uiPromptToDeleteItem").transform).text = "Delete this item forever?";
            Kit.Into(details, hud, "_uiInventoryRepairBtn");
            // The worn items' icons are buttons: clicking one selects what is worn there (hat, clothes, boots, bag, accessory).
            foreach (UnityEngine.UI.Image worn in Kit.Get<UnityEngine.UI.Image[]>(hud, "uiInventoryEquippedImg")) worn.gameObject.AddComponent<UiItemHandler>();
            var dropCoins = Kit.Get<GameObject>(hud, "_uiDropCoinsWindow");
            Kit.Into(dropCoins, hud, "_uiDropCoinsPlayer", "_uiDropCoinsToDrop", "_uiDropCoinsSlider");
            Kit.Into(window, hud, "uiItemCreateParent", "uiItemDetailsWindow", "uiInventoryEquippedImg", "uiInventoryBagLevelCurrent",
                "uiInventoryBagLevelMax", "uiInventoryCoins", "uiPromptToDeleteItem", "uiInventorySubMenuBtns",
                "uiInventorySubMenuImgs", "uiInventorySubMenuTitle", "_uiInventoryDropBtn", "_uiInventoryDeleteItemBtn",
                "_uiInventoryDropCoinBtn", "_uiInventoryQtyDropSel", "_uiInventoryDropSlider", "_uiInventoryShowDetails", "_uiDropCoinsWindow");

            // The sliders' listeners: the quantity to drop and the coins to drop show as they move.
            Kit.Get<UnityEngine.UI.Slider>(hud, "_uiInventoryDropSlider").onValueChanged.AddListener(_ => hud.Inventory_SliderDropUpdate());
            Kit.Get<UnityEngine.UI.Slider>(hud, "_uiDropCoinsSlider").onValueChanged.AddListener(_ => hud.DropCoinsSliderUpdate());

            // The crafting menu: its list, the chosen item's needs and output each in their window.
            Kit.Into(Kit.Get<GameObject>(hud, "uiCraftingWindow"), hud, "uiCraftingItems", "uiCraftingMenuText", "uiCraftingItemTypesBtns",
                "uiCraftingReqItemsWindow", "uiCraftingOutputWindow");
            Kit.Into(Kit.Get<GameObject>(hud, "uiCraftingReqItemsWindow"), hud, "uiCraftingItemDescription", "uiCraftingReqItemsObj",
                "uiCraftingReqItemsName", "uiCraftingReqItemsQty", "uiCraftingReqItemsPic", "_uiCraftingReqItemsFromStorageIcon");
            Kit.Into(Kit.Get<GameObject>(hud, "uiCraftingOutputWindow"), hud, "uiCraftingItemWarning", "uiCraftingOutputImg",
                "uiCraftingOutputName", "uiCraftingOutputField", "uiCraftingOutputQtyReal", "uiCraftingOutputQtyTotal");
            Kit.Add<TextMeshProUGUI>("Label", Kit.Get<GameObject>(hud, "uiCraftingItemWarning").transform).text = "Not enough for that many.";
            Kit.Get<GameObject>(hud, "uiCraftingOutputWindow").AddComponent<UIBackgroundSelection>(); // its frame, lit while a gamepad is used
            MenuProp(game, hud, Prefabs.Workbench, Prefabs.WorkbenchData);
            MenuProp(game, hud, Prefabs.Beehive, Prefabs.BeehiveData);

            Kit.Set(game, "itemForOrganicTrash", GameData.Item("organicTrash"));
            Kit.Set(game, "_itemAsCoinsToDrop", GameData.Item("coins"));
        }

        /// <summary>Things lying on the beach west of the farm, two metres apart: what a walk that way picks up, in this order.</summary>
        static partial void InventoryIsland()
        {
            (string item, int qty, float? resistance)[] found = { ("strawHat", 1, null), ("shirt", 1, null), ("backpack", 1, null),
                ("apple", 2, null), ("juice", 1, null), ("bandage", 1, null), ("axe", 1, 40f), ("hammer", 1, null), ("wood", 6, null),
                ("stone", 2, null), ("oldLetter", 1, null), ("apple", 2, null) };
            for (int i = 0; i < found.Length; i++)
                GroundItem(found[i].item, new Vector3(-3f - 2f * i, 0.2f, 0f), found[i].qty, found[i].resistance);
        }
    }
}
