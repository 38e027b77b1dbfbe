using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The inventory's prefabs: the workbench (it crafts what its creation data lists) and the beehive (it makes honey
    /// by itself), props a player builds from the creation menu, with their creation data (made once, as assets are);
    /// the HUD's pick-up popup.
    /// </summary>
    public static partial class Prefabs
    {
        private static GameObject _workbench, _beehive, _itemCollected;
        private static CreationData _workbenchData, _beehiveData;

        /// <summary>What a workbench costs (50 coins), crafts (a hammer, a backpack), takes per item (5 s) and teaches (5 Crafting XP a craft).</summary>
        public static CreationData WorkbenchData => _workbenchData ??= Kit.Asset<CreationData>("workbench", ("nameId", "workbench"),
            ("mainTypeMenu", CreationMainType.Workstations), ("coinsRequired", 50), ("timerPerItemToCraft", 5f),
            ("craftableItems", new[] { GameData.Item("hammer"), GameData.Item("backpack") }),
            ("skillXpWhenCrafting", new CreationDataSkills { XpToGain = 5, Skill = SkillType.Crafting }),
            ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)));

        /// <summary>What a beehive costs: 30 coins.</summary>
        public static CreationData BeehiveData => _beehiveData ??= Kit.Asset<CreationData>("beehive", ("nameId", "beehive"),
            ("mainTypeMenu", CreationMainType.Resources), ("coinsRequired", 30),
            ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)));

        public static GameObject Workbench => _workbench ??= Host.CreatePrefab("Workbench", go =>
            Kit.Set(InventoryProp<PropComponentCrafting>(go, InteractionType.Crafting, "componentCrafting"), "craftableItemsFromCreation", WorkbenchData));

        /// <summary>A beehive: two honey every 60 seconds.</summary>
        public static GameObject Beehive => _beehive ??= Host.CreatePrefab("Beehive", go =>
        {
            var hive = InventoryProp<PropComponentItemCreation>(go, InteractionType.ItemCreationFromProp, "componentItemCreation");
            Kit.Set(hive, "itemToCreate", GameData.Item("honey"));
            Kit.Set(hive, "_qtyToCreate", 2);
            Kit.Set(hive, "timerPerItemToCraft", 60f);
        });

        /// <summary>The HUD's pick-up popup ("Stone +2"): its item handler, and the clip it plays when turned on, which turns it off 3 seconds later.</summary>
        public static GameObject ItemCollected => _itemCollected ??= Host.CreatePrefab("UiItemCollected", go =>
        {
            go.AddComponent<MyScripts.GameDesign.Ui.UiItemHandler>();
            go.AddComponent<Animator>().AddClipEvent(null, 3f, "UiDeactivate");
        });

        /// <summary>A prop's parts: a solid box on the prop layer (nearly a metre wide, on its base point), its interaction and its component.</summary>
        private static T InventoryProp<T>(GameObject go, InteractionType kind, string field) where T : Component
        {
            go.layer = GameLayers.Prop;
            go.tag = "PropNormal";
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(0.9f, 0.9f, 0.9f);
            box.center = new Vector3(0f, 0.4f, 0f);
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", kind);
            Kit.Set(prop, "_canRebaseOrMove", true);
            var component = go.AddComponent<T>();
            Kit.Set(prop, field, component);
            return component;
        }
    }
}
