using System;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The buildings' prefabs: the props a player builds from the creation menu (a storage chest, a shop) with their
    /// creation data (made once, as assets are), and the props that stand in the world (ATM, museum pedestal, wardrobe,
    /// the house's upgrade board): a solid box on the prop layer with its interaction and the game's component for it.
    /// </summary>
    public static partial class Prefabs
    {
        private static readonly Dictionary<string, GameObject> Buildings = new Dictionary<string, GameObject>();
        private static CreationData _chestData, _shopData;

        /// <summary>A prop: its interaction (kind) and the game's component for it, which the interaction names in <paramref name="field"/>.</summary>
        public static GameObject BuildingProp<T>(string name, InteractionType kind, string field, Action<T> more = null) where T : Component
        {
            if (Buildings.TryGetValue(name, out GameObject prefab)) return prefab;
            return Buildings[name] = Host.CreatePrefab(name, go => PropParts(go, kind, field, more));
        }

        /// <summary>The parts every prop has: a solid box on the prop layer, its interaction and its component.</summary>
        public static T PropParts<T>(GameObject go, InteractionType kind, string field, Action<T> more = null) where T : Component
        {
            go.layer = GameLayers.Prop;
            go.tag = "PropNormal";
            Shape(go);
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", kind);
            Kit.Set(prop, "_canRebaseOrMove", true);
            var component = go.AddComponent<T>();
            if (field != null) Kit.Set(prop, field, component);
            more?.Invoke(component);
            return component;
        }

        /// <summary>The props list's first place, which the player house's creation data names (the house is no prop one builds).</summary>
        public static GameObject HouseSpot => Buildings.TryGetValue("HouseSpot", out GameObject p) ? p : Buildings["HouseSpot"] = Host.CreatePrefab("HouseSpot");

        /// <summary>A prop's shape: a box nearly a metre wide and as tall as a person on its base point, its foot a little into the ground it stands on.</summary>
        public static BoxCollider Shape(GameObject go)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(0.9f, 1.8f, 0.9f);
            box.center = new Vector3(0f, 0.85f, 0f);
            return box;
        }

        /// <summary>What a wooden chest costs and holds: 50 coins, 2 planks, 12 slots; building it gives construction XP.</summary>
        public static CreationData ChestData => _chestData ??= Kit.Asset<CreationData>("woodenChest", ("nameId", "woodenChest"),
            ("mainTypeMenu", CreationMainType.Essentials), ("coinsRequired", 50), ("_storageSpace", 12),
            ("_itemsRequired", new[] { new MyScripts.GameDesign.ItemSystem.ItemDataQuantity { TheItem = GameData.Item("plank"), Quantity = 2 } }),
            ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)));

        /// <summary>What a market stall costs: 250 coins.</summary>
        public static CreationData ShopData => _shopData ??= Kit.Asset<CreationData>("marketStall", ("nameId", "marketStall"),
            ("mainTypeMenu", CreationMainType.Shops), ("coinsRequired", 250),
            ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)));

        /// <summary>A storage chest: its lid's animator and the name shown above it.</summary>
        public static GameObject Chest => BuildingProp<PropComponentStorage>("WoodenChest", InteractionType.Storage, "componentStorage", chest =>
        {
            Kit.Set(chest, "_creationData", ChestData);
            Kit.Set(chest, "doorAnimation", chest.gameObject.AddComponent<Animator>());
        });

        /// <summary>
        /// A market stall: nine icons and colours to choose, a model for each item on sale (one per item id), the
        /// shelf places (as many as it sells), the seller staff, and where tourists stand to buy.
        /// </summary>
        public static GameObject Shop => BuildingProp<PropComponentShop>("MarketStall", InteractionType.ShopBuilding, "componentShop", shop =>
        {
            Kit.Array(shop, "icon3dList", 9);
            Kit.Array(shop, "texturesAvailable", 9);
            Kit.Set(shop, "colorsAvailable", new[] { Color.red, Color.green, Color.blue, Color.yellow, new Color(0f, 1f, 1f), new Color(1f, 0f, 1f), Color.white, Color.grey, Color.black });
            Kit.Array(shop, "graphicsForItemsOnSale", GameData.Items.Count);
            Kit.Array(shop, "positionsForItemsGraphics", 6);
            Kit.Array(shop, "_staffCharacters", 2);
            Kit.Set(shop, "_touristDestination", Kit.Object("TouristDestination", shop.transform).transform);
            Kit.Get<Transform>(shop, "_touristDestination").localPosition = new Vector3(0f, 0f, 2f);
        });
    }
}
