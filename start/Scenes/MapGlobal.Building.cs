using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Ui;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The buildings' part of the island: where the player may build, the props of the creation menu (a chest, a
    /// market stall) and the props that stand in the world. Names are ids of the language file (sections creation,
    /// creationDetails, item, text).
    /// </summary>
    public static partial class Scenes
    {
        static partial void BuildingArea(GameManager game, PlayerHud hud)
        {
            // The build area: outdoors, within 60 m of the island's middle; the building site's level (0.2) is its build height.
            Kit.Set(game, "_buildExteriorLimitsMin", new Vector3(-60f, 0f, -60f));
            Kit.Set(game, "_buildExteriorLimitsMax", new Vector3(60f, 50f, 60f));
            Kit.Set(game, "_buildInteriorLimitsMin", new Vector3(-60f, -50f, -60f));
            Kit.Set(game, "_buildInteriorLimitsMax", new Vector3(60f, -10f, 60f));
            Kit.Set(game, "creationHeightAvg", 0.2f);
            // The farm's building site north-east of the spawn: level terrain 20 cm above the beach (the creation mode
            // places a prop on the highest terrain point above height 0 under the mouse).
            var site = Kit.Add<BoxCollider>("BuildingSite");
            site.gameObject.layer = GameLayers.Terrain;
            site.gameObject.tag = "Terrain";
            site.size = new Vector3(24f, 0.2f, 16f);
            site.transform.position = new Vector3(14f, 0.1f, 24f);
            // The creation menu's tabs sit in its window, so their buttons wake (and check what they cost) when it opens.
            var window = Kit.Get<GameObject>(hud, "uiCreationWindow");
            foreach (UiCreationData tab in Kit.Get<UiCreationData[]>(hud, "uiCreationDataList")) Kit.Into(window, tab, "uiContentWindow");
            Kit.Into(Kit.Get<GameObject>(hud, "uiCreationReqItemsWindow"), hud, "uiCreationItemDescription", "uiCreationReqItemsObj", "uiCreationReqItemsPic",
                "uiCreationReqItemsName", "uiCreationReqItemsQty");
            Kit.Into(Kit.Get<GameObject>(hud, "uiCreationOutsidePropertyWindow"), hud, "_uiCreationOutsidePropertyParent");
            Kit.Into(window, hud, "uiCreationInsidePropertyWindow", "uiCreationOutsidePropertyWindow", "uiCreationReqItemsWindow", "uiCreationScrollRect", "uiCreationMenuText");
            MenuProp(game, hud, Prefabs.Chest, Prefabs.ChestData);
            MenuProp(game, hud, Prefabs.Shop, Prefabs.ShopData);
            // What the windows hold (shown only while they are open): the ATM's, the trades', the shop's, the storage's, the house upgrade's.
            Kit.Into(Kit.Get<GameObject>(hud, "_uiBankingWindow"), hud, "_uiBankingPlayerCoins", "_uiBankingStoredCoins", "_uiBankingInterest",
                "_uiBankingDepositBtn", "_uiBankingWithdrawBtn");
            Kit.Into(Kit.Get<GameObject>(hud, "_uiBankingCheckWindow"), hud, "_uiBankingCheckTitle", "_uiBankingSlider", "_uiBankingAmountCheck");
            Kit.Into(Kit.Get<GameObject>(hud, "uiTradeWindow"), hud, "uiTradeInvBagLevelCurrent", "uiTradeInvBagLevelMax", "uiTradeInvCoins",
                "uiTradeInventoryParent", "uiTradeChestParent", "uiTradeDetailsWindow", "_uiTradeItemsValue", "_uiTradeQtySlider", "_uiTradeQtyText",
                "_uiTradeQtyBg", "uiTradeRealValueTxt", "uiTradeWorthValueLabel", "uiTradeBuyButton", "uiTradeSellButton");
            Kit.Into(Kit.Get<GameObject>(hud, "uiTradeDetailsWindow"), Kit.Get<UiItemDetails>(hud, "uiTradeDetailsData"));
            Kit.Into(Kit.Get<GameObject>(hud, "uiTradeVehicleDetailsWindow"), hud, "uiTradeVehicleBuyBtn", "uiTradeVehicleName", "uiTradeVehicleType",
                "uiTradeVehicleFuel", "uiTradeVehicleResistance", "uiTradeVehicleCosts", "uiTradeVehicleDescr", "uiTradeVehiclePicture");
            var vehicles = Kit.Get<GameObject>(hud, "uiTradeVehicleWindow"); // closed until a seller of vehicles opens it
            Kit.Into(vehicles, hud, "uiTradeVehicleListParent", "uiTradeVehicleDetailsWindow", "uiTradeVehicleConfirmBoat", "uiTradeVehicleConfirmBuy",
                "uiTradeVehicleBoatBought", "uiTradeVehicleBoughtWindow", "uiTradeVehiclePlayerCoins");
            vehicles.SetActive(false);
            Kit.Into(Kit.Get<GameObject>(hud, "uiShopItemDetailsWindow"), Kit.Get<UiItemDetails>(hud, "uiShopDetailsData"));
            Kit.Into(Kit.Get<GameObject>(hud, "uiShopWindow"), hud, "uiShopDetailsWindow", "uiShopItemsWindow", "uiShopItemDetailsWindow", "uiShopCoinsToCollect",
                "uiShopCoinsButton", "uiShopIconsSelectOptions", "uiShopColorsSelectOptions", "uiShopCloseToggle", "uiShopOpenToggle", "uiShopColorsImg",
                "uiShopInventoryParent", "uiShopChestParent", "uiShopInvBagLevelCurrent", "uiShopInvBagLevelMax", "uiShopChestBagLevelCurrent",
                "uiShopChestBagLevelMax", "uiShopAddToInventoryButton", "uiShopAddToChestButton", "uiShopAddToInventoryButtonAll", "uiShopAddToChestButtonAll",
                "uiShopColorButtons", "uiShopOpenButton", "uiShopCloseButton", "_uiPopupManagementShopItem");
            Kit.Into(Kit.Get<GameObject>(hud, "uiStorageDetailsWindow"), Kit.Get<UiItemDetails>(hud, "uiStorageDetailsData"));
            Kit.Into(Kit.Get<GameObject>(hud, "_uiStorageEditWindow"), hud, "_uiStorageEditChestInput");
            Kit.Into(Kit.Get<GameObject>(hud, "uiStorageWindow"), hud, "uiStorageDetailsWindow", "uiStorageInventoryParent", "uiStorageChestParent",
                "uiStorageInvBagLevelCurrent", "uiStorageInvBagLevelMax", "uiStorageChestBagLevelCurrent", "uiStorageChestBagLevelMax",
                "uiStorageAddToInventoryButton", "uiStorageAddToChestButton", "uiStorageAddToInventoryButtonAll", "uiStorageAddToChestButtonAll",
                "_uiStorageEditWindow", "_uiStorageTitleText", "_uiStorageEditNameBtn", "_uiStorageItemSelQty", "_uiStorageSlider", "_uiStorageActions",
                "_uiPopupManagementStorageItem");
            var house = Kit.Find<PlayerHouseManager>();
            var upgradeWindow = Kit.Get<GameObject>(house, "_uiCanvas");
            Kit.Into(upgradeWindow, house, "_uiLevelText", "_uiCostsText", "_uiPlayerCoinsText", "_uiUpgradePicture", "_uiMaxLevelWindow");
            // The upgrade window is a pad window: while it is open its handler puts it on the pad's window stack, with no pad actions of its own.
            var padWindow = upgradeWindow.AddComponent<MyScripts.GameCore.GamepadWindow.GamepadWindowHandler>();
            Kit.Set(padWindow, "_windowBehaviour", upgradeWindow.AddComponent<MyScripts.GameCore.GamepadWindow.GamepadNoInteractionWindowHandler>());
            Kit.Set(house, "_gamepadWindowHandler", padWindow);
            // The shop window's buttons: its tabs (details, items, staff), open, closed, and the coins the tourists paid.
            var shopWindow = Kit.Get<GameObject>(hud, "uiShopWindow");
            Kit.Set(hud, "uiShopMenuButton", Enumerable.Range(0, 3).Select(_ => Object.Instantiate(Prefabs.Ui<UnityEngine.UI.Button>(), shopWindow.transform)
                .GetComponent<UiButtonAnimator>()).ToArray());
            foreach ((string field, bool open) in new[] { ("uiShopOpenButton", true), ("uiShopCloseButton", false) })
            {
                var button = Kit.Get<UnityEngine.UI.Button>(hud, field);
                button.gameObject.AddComponent<Animator>();
                button.onClick.AddListener(() => game.ShopOpenToggle(open));
            }
            Kit.Get<UnityEngine.UI.Button>(hud, "uiShopCoinsButton").onClick.AddListener(game.ShopCollectCoins);
            // Planks left at the building site's edge (what a chest is built with).
            GroundItem("plank", new Vector3(6f, 0.3f, 16f), 4);

            // The props that stand in the world, in a row south of the spawn (their ids are scenery ids of this scene).
            var atm = Part<PropComponentBanking>(WorldProp("Atm", 1201, InteractionType.BankingAtm, new Vector3(4f, 0f, -6f)), "_propComponentBanking");
            Kit.Set(atm, "_meshRenderer", atm.gameObject.AddComponent<MeshRenderer>());
            Part<PropComponentWardrobe>(WorldProp("Wardrobe", 1202, InteractionType.WardrobeInteraction, new Vector3(8f, 0f, -6f)), "_propComponentWardrobe");
            // The wardrobe opens the character creator's window, its first button selected.
            var wardrobeWindow = Kit.Get<GameObject>(game, "_wardrobeMenuWindowFromMenu");
            Kit.Set(game, "_wardrobeTopButtonToSelect", Object.Instantiate(Prefabs.Ui<UnityEngine.UI.Button>(), wardrobeWindow.transform).GetComponent<UiButtonAnimator>());
            // The creator's character (as on the main menu's stage) and its look buttons: each calls the menu's setter with its choice.
            var menu = Kit.Find<MainMenu>();
            var support = Kit.Find<MainMenuSupport>();
            Character(support);
            int colors = System.Enum.GetValues(typeof(ColorTypes)).Length;
            foreach ((string field, int n, System.Action<int> set) in new (string, int, System.Action<int>)[] { ("_uiBtnGenders", 2, menu.NewGame_SetGender),
                ("_uiBtnSkinColors", colors, menu.NewGame_SetSkinColor), ("_uiBtnHairType", 3, menu.NewGame_SetHairType),
                ("_uiBtnHairColors", colors, menu.NewGame_SetHairColor), ("_uiBtnEyeType", 3, menu.NewGame_SetFaceType) })
            {
                var buttons = (UnityEngine.UI.Button[])Kit.Array(support, field, n);
                for (int i = 0; i < n; i++)
                {
                    int choice = i;
                    buttons[i].onClick.AddListener(() => set(choice));
                }
            }
            // The player house's upgrade board.
            WorldProp("HouseUpgradeBoard", 1203, InteractionType.HouseUpgrade, new Vector3(12f, 0f, -6f));
            // The museum's first pedestal (its id is in its name) for the fossil; the museum's models of the items, by item id.
            var museum = Kit.Add<PedestalSystem>("Museum");
            Kit.Array(museum, "_itemsPropsList", GameData.Items.Count);
            var pedestal = Part<PropComponentPedestal>(WorldProp("Pedestal_0", 1204, InteractionType.PedestalProp, new Vector3(16f, 0f, -6f)), "_propComponentPedestal");
            Kit.Set(pedestal, "_pedestalSystem", museum);
            Kit.Set(pedestal, "_itemForDisplay", GameData.Item("fossil"));
            Kit.Get<ItemData[]>(hud, "_catalogueItemsAvailable")[0] = GameData.Item("fossil");
            GroundItem("fossil", new Vector3(20f, 0.3f, -6f), 1);
            // A lost purse of 2000 coins further along the row.
            GroundItem("coinPurse", new Vector3(24f, 0.3f, -6f), 2000);
            Trader();
        }

        /// <summary>
        /// The trader (in the NPC manager's list, by CharacterIds): at the stall west of the ATM all day, working, so that
        /// talking to him offers trade; he sells planks and tomato seeds in every season and buys anything.
        /// </summary>
        private static void Trader()
        {
            Transform stall = Kit.Object("TraderStall").transform;
            stall.position = new Vector3(-4f, 1f, -6f);
            var goods = System.Enum.GetValues(typeof(Season)).Cast<Season>().Select(season => new ItemListBySeason
                { SeasonReference = season, ItemList = new[] { GameData.Item("plank"), GameData.Item("tomatoSeeds") } }).ToArray();
            var data = Kit.Asset<NpcLogicData>("Trader", ("npcId", CharacterIds.Trader), ("chatAvatars", new Sprite[5]), ("favoriteFood", GameData.Item("tomato")),
                ("bedParentObject", stall.name), ("routes", new[] { new NpcRoutesData { destination = stall.name, setWorking = true } }),
                ("chatDataList", new NpcChatData[0]), ("canTradeAtWork", true), ("itemsToTradeBySeason", goods), ("_birthdayEvent", Birthday(CharacterIds.Trader)));
            Townsperson(data, stall);
        }

        /// <summary>A prop standing in this scene (not built, not saved): a solid box on the prop layer with its interaction, its scenery id and place.</summary>
        private static InteractionHandler WorldProp(string name, int sceneryId, InteractionType kind, Vector3 at)
        {
            var go = Kit.Object(name);
            go.transform.position = at;
            go.layer = GameLayers.Prop;
            go.tag = "PropNormal";
            Prefabs.Shape(go);
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", kind);
            Kit.Set(prop, "fixedInScene", true);
            Kit.Set(prop, "sceneryPropId", sceneryId);
            return prop;
        }

        /// <summary>The game's component of a prop, which its interaction names in <paramref name="field"/>.</summary>
        private static T Part<T>(InteractionHandler prop, string field) where T : Component
        {
            var part = prop.gameObject.AddComponent<T>();
            Kit.Set(prop, field, part);
            return part;
        }
    }
}
