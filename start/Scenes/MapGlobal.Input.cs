using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Airship;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Ui;
using MyScripts.Multiplayer;
using Photon.Pun;
using RaldeFen.DigestedRewired;
using RaldeFen.DigestedRewired.Variables;
using RaldeFen.Events;
using RaldeFen.References;
using RaldeFen.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Input on the island: the player windows under the HUD's menus window (their keys open them), the stats window's lists and
        /// the world map's covers; the debug window's widgets; the options' key bindings; the gamepad's prompts and tabs; and what an
        /// online match spawns over the network (players, items, NPCs, creatures).
        /// </summary>
        static partial void InputArea(GameManager game, PlayerHud hud)
        {
            // The player windows: each lives under the menus window, with its tab among the top menu buttons.
            var menus = Kit.Get<GameObject>(hud, "uiPlayerMenusWindow");
            Kit.Into(menus, hud, "uiQuestsWindow", "uiStatsWindow", "uiInventoryWindow", "uiSkillsWindow", "uiMessagesWindow", "uiMapWindow",
                "uiCalendarWindow", "uiDiaryWindow", "uiRelationshipsWindow", "uiFinanceWindow", "_uiStaffWindow", "_uiCatalogueWindow", "topMenuButtons");
            // The stats window: a bar per PlayerStats, a line per general stat (16).
            var stats = Kit.Get<UiPlayerStats>(hud, "uiPlayerStats");
            // One bar per PlayerStats value, so a new stat gets its own bar. The list is filled
            // only when it is missing or empty, so bars already set are kept.
            if (stats._statsBars == null || stats._statsBars.Length == 0) Kit.Array(hud, "_statsBars", System.Enum.GetValues(typeof(PlayerStats)).Length, stats);
            // Sixteen general-stat lines, made only when the list is missing or empty.
            if (stats.statsList == null || stats.statsList.Length == 0) Kit.Array(hud, "statsList", 16, stats);
            Kit.Into(Kit.Get<GameObject>(hud, "uiStatsWindow"), stats);
            Kit.Into(Kit.Get<GameObject>(hud, "uiStatsWindow"), hud, "_uiStatsAtkPower", "_uiStatsDefense");
            // What the other player windows hold (shown only while open): the parents the HUD instantiates their rows under, and their texts.
            Kit.Into(Kit.Get<GameObject>(hud, "uiQuestsWindow"), hud, "uiQuestCreateParent", "uiQuestDetailsWindow", "uiQuestToggleCompleteText",
                "uiQuestTitleQuestsText", "uiQuestTitleQuestsImg", "_uiQuestShowCompleteBtn", "uiQuestPinedBtnActive", "uiQuestPinedBtnNotActive");
            var skills = Kit.Get<UiSkillsData>(hud, "uiSkillsData"); // a skill's name and description show once it is selected
            Kit.Into(Kit.Get<GameObject>(hud, "uiSkillDetailsTop"), skills, "skillDetailLevel");
            Kit.Into(Kit.Get<GameObject>(hud, "uiSkillDetailsDescr"), skills, "skillDetailDescription");
            Kit.Into(Kit.Get<GameObject>(hud, "uiSkillsWindow"), skills, "skillHandlers", "skillXpBars", "skillXpProgress");
            Kit.Into(Kit.Get<GameObject>(hud, "uiSkillsWindow"), hud, "uiSkillDetailsTop", "uiSkillDetailsDescr");
            Kit.Into(Kit.Get<GameObject>(hud, "uiMsgsDetailsWindow"), Kit.Get<UiMsgDetails>(hud, "uiMsgsDetails"));
            Kit.Into(Kit.Get<GameObject>(hud, "uiMessagesWindow"), hud, "uiMsgCreateParent", "uiMsgsDetailsWindow");
            Kit.Into(Kit.Get<GameObject>(hud, "uiCalendarWindow"), hud, "uiCalendarParent", "_uiCalendarEventName", "_uiCalendarEventDescription", "_uiCalendarEventPicture");
            Kit.Into(Kit.Get<GameObject>(hud, "uiRelationshipsWindow"), hud, "uiNpcRelationshipsList", "uiNpcDetailWindow");
            Kit.Into(Kit.Get<GameObject>(hud, "_uiCatalogueWindow"), hud, "_uiCatalogueParent", "_uiPreviousCataloguePageButton", "_uiNextCataloguePageButton",
                "_uiCatalogueItemName", "_uiCatalogueItemDescription", "_uiCataloguePagesCount");
            Kit.Into(Kit.Get<GameObject>(hud, "uiDiaryWindow"), hud, "_diaryText", "_diaryImg");
            Kit.Into(Kit.Get<GameObject>(hud, "uiFinanceWindow"), Kit.Get<UiFinanceData>(hud, "uiFinanceData"));
            // The debug window (F1, once cheats are on): its toggles, fields, item list and multiplayer panel show only while it is open.
            Kit.Into(Kit.Get<GameObject>(game, "debugUiWindow"), game, "debugToggle", "debugItemInput", "debugItemQtyInput", "debugSkillIdInput",
                "debugCoinsInput", "debugItemIds", "debugFreeBuild", "debugSuperDamage", "debugAnimalGrow", "debugAnimalItemFast", "debugCowGiveMilkFast",
                "debugPlayerImmortal", "debugForceMaxTourists", "_debugSolveOpenQuest", "debugFpsWindow", "debugMultiplayerData", "debugQuestById", "debugQuestByIdPhase");
            // The trading airship (F9's day turnover sends it home): one waypoint each way, unless the island already has it.
            var airships = Kit.Find<AirshipTradeManager>();
            // An airship the manager already holds is left alone. Otherwise a new one gets one
            // waypoint slot toward the hill and one toward home.
            if (!Kit.Get<AirshipController>(airships, "_airship"))
            {
                var ship = Kit.Add<AirshipController>("Airship");
                Kit.Array(ship, "_waypointsToHill", 1);
                Kit.Array(ship, "_waypointsToHome", 1);
                Kit.Set(airships, "_airship", ship);
            }
            // The online match: the player it spawns for each client, and the helper it reads texts through.
            var match = Kit.Find<MultiplayerMatch>();
            Kit.Set(match, "_playerPrefabForOnline", Prefabs.OnlinePlayer);
            Kit.Set(match, "_jokerBehaviour", game);
            // The key is the folder plus the prefab's name, so renaming the item prefab changes
            // the key the match asks for.
            PhotonHost.RegisterPrefab("Items/" + Prefabs.Item.name, Prefabs.Item); // what the match instantiates for an item
            // FarmingArea runs before this part, so the pet ball it adds to the throwables is
            // registered here too.
            foreach (GameObject throwable in Kit.Get<GameObject[]>(game, "throwableItemsPrefabs")) // and for a thrown bomb or ball
                PhotonHost.RegisterPrefab("Items_Throwable/" + throwable.name, throwable);
            // The farm's chore of sleeping is offered online too: in a match, sleeping finishes it through the match's quest RPC.
            var goodNight = Kit.Get<List<QuestData>>(Kit.Find<QuestManager>(), "questsList")
                ?.FirstOrDefault(q => q && q.GetQuestNameCode == "goodNight");
            // Only the quest whose name code is "goodNight" is changed. With no quests list, or no
            // such quest, nothing is set.
            if (goodNight) Kit.Set(goodNight, "multiplayerAvailable", true);
            // The NPCs and creatures that the host spawns over the network in a match (the island's parts make them).
            foreach (var npc in Kit.Get<List<NpcLogicData>>(Kit.Find<NpcManager>(), "npcList"))
                if (npc && npc.GetNpcPrefab) Prefabs.Online<MultiplayerHelperNpc>(npc.GetNpcPrefab, "Npcs/", "_npcController", npc.GetNpcPrefab.GetComponent<NpcController>());
            // Creatures without data or without a prefab are skipped the same way.
            foreach (var creature in Kit.Get<CreatureEnemyData[]>(Kit.Find<CreaturesManager>(), "creatureEnemyList"))
                if (creature && creature.GetCreaturePrefab) Prefabs.Online<MultiplayerHelperCreature>(creature.GetCreaturePrefab, "Creatures/", "_creatureController",
                    creature.GetCreaturePrefab.GetComponent<CreatureController>(), "_multiplayerHelperCreature");
            // Index 5 of the menu windows is taken as the options window, and index 1 as the pause
            // window elsewhere. Reordering MenuWindows moves both.
            KeyBindings(Kit.Get<MainMenuData[]>(Kit.Find<MainMenu>(), "uiMenuWindows")[5].mainWindow);
            Gamepad(hud, menus);
            var keyboard = Kit.Find<UiVirtualKeyboard>(); // the on-screen keyboard: its field and labels in its window
            Kit.Into(Kit.Get<GameObject>(keyboard, "_mainKeyboardWindow"), keyboard, "_keyboardInputField", "_uiTextForUpperLabel", "_firstKeyToFocus");
            // The world map: a cover per place, the one the player is in shown.
            if (Kit.Get<GameObject[]>(game, "uiMapsCovers").Length == 0)
                Kit.Array(game, "uiMapsCovers", System.Enum.GetValues(typeof(WorldScenesAndPoints)).Length);
        }

        /// <summary>
        /// The options' key bindings (RaldeFen.DigestedRewired): a row per action showing its keys, the mapper that listens for
        /// the next key, the events and variables that join them (the scene's listeners), and the restore-defaults button's target.
        /// </summary>
        private static void KeyBindings(GameObject optionsWindow)
        {
            // Rows raise "requested" for the mapper; the mapper raises "solved" back to every row.
            GameEvent requested = Kit.Asset<GameEvent>("ReassignKeyRequested"), solved = Kit.Asset<GameEvent>("ReassignKeySolved");
            ActionElementMapVariable toReassign = Kit.Asset<ActionElementMapVariable>("ActionElementMapToBeReassigned"),
                reassigned = Kit.Asset<ActionElementMapVariable>("ReassignedActionElementMap");
            var mapper = Kit.Add<Mapper>("KeyMapper");
            (mapper.ActionElementMapToBeReassigned, mapper.ReassignedActionElementMap, mapper.ReassignKeySolvedEvent) = (toReassign, reassigned, solved);
            mapper.PlayerID = Kit.Asset<IntVariable>("PlayerID");
            // Only one mapper listens, so a request from any row goes to it.
            requested.Raised += mapper.Reassign;

            var list = Kit.Add<ScrollView>("KeyBindings", optionsWindow.transform).gameObject.AddComponent<KeyboardKeyBindings>();
            list.PlayerID = new IntReference { UseConstant = true };
            list.DefaultsWereRestoredEvent = Kit.Asset<GameEvent>("DefaultsWereRestored");
            // All eight rows share this one reference, so they all write the action's name into
            // the same variable.
            var actionName = new StringReference { Variable = Kit.Asset<StringVariable>("NameOfActionToBeReassigned") };
            foreach (string action in new[] { "Interaction", "Jump", "Run", "Inventory", "Quests", "Map", "CreationMenu", "Pause" })
            {
                var row = Kit.Add<KeyBindingsComponent>(action, list.transform);
                row.Actions = new[] { new StringReference { UseConstant = true, ConstantValue = action } };
                (row.NameOfActionToBeReassigned, row.ActionElementMapToBeReassigned, row.ReassignedActionElementMap, row.ReassignKeyRequestedEvent) =
                    (actionName, toReassign, reassigned, requested);
                row.TextKey.gameObject.name = action + "Key"; // the screen shows "InventoryKey: I"
                // Every row listens to every solve, not only the row that asked.
                solved.Raised += row.OnReassignedKeySolved;
            }
        }

        /// <summary>
        /// The gamepad's part: the platform setter that follows the controller used last (its code per pad element), the codes' prompt
        /// texts (CoreManager, kept from the menu), the HUD's key prompts, the tabs that the pad's shoulder buttons step through, and the
        /// windows its B closes (the pause window).
        /// </summary>
        private static void Gamepad(PlayerHud hud, GameObject menus)
        {
            var platform = Kit.Add<GamepadPlatformSetter>("GamepadPlatformSetter");
            // Each pad element becomes a lower-case key with spaces as underscores: an element
            // "Left Trigger" gives "pad_left_trigger".
            Kit.Set(platform, "_buttonSpriteKeys", System.Array.ConvertAll(PadElements, e => "pad_" + e.ToLowerInvariant().Replace(' ', '_')));
            var codes = CoreManager.Instance.GetControlSpriteKeys;
            // The list is filled only when empty, so codes kept from the menu stay. Each built key
            // matches the setter's, and its value is a sprite tag such as <sprite
            // name="xbox_left_trigger">.
            if (codes.gamepadSpriteKeys == null || codes.gamepadSpriteKeys.Count == 0)
                codes.gamepadSpriteKeys = System.Array.ConvertAll(PadElements, e => new GamepadSpriteKeys.SpriteKey
                    { Key = "pad_" + e.ToLowerInvariant().Replace(' ', '_'), Value = "<sprite name=\"xbox_" + e.ToLowerInvariant().Replace(' ', '_') + "\">" }).ToList();
            // The prompts by the player: the key (or pad button) of Interaction and of the creation menu.
            var hudWindow = Kit.Get<GameObject>(hud, "uiPlayerHudWindow").transform;
            foreach ((string name, string flag) in new[] { ("Interaction", "_showInteraction"), ("Build", "_showBuild") })
            {
                var prompt = Kit.Add<UiDisplayInputKey>(name + "Prompt", hudWindow);
                Kit.Set(prompt, flag, true);
                // The key and pad texts get distinct names per prompt, such as InteractionKeyText
                // and InteractionPadText.
                Kit.Get<Component>(prompt, "_uiText").gameObject.name = name + "KeyText";
                Kit.Get<Component>(prompt, "_uiGamepadText").gameObject.name = name + "PadText";
            }
            // The player windows' tabs, in PlayerMenusToggle's order: each tab's button opens its window and takes the focus.
            string[] windows = { "uiQuestsWindow", "uiStatsWindow", "uiInventoryWindow", "uiSkillsWindow", "uiMessagesWindow", "uiMapWindow",
                "uiCalendarWindow", "uiDiaryWindow", "uiRelationshipsWindow", "uiFinanceWindow", "_uiStaffWindow", "_uiCatalogueWindow" };
            // There must be at least twelve buttons, one per window below. Hud sizes
            // topMenuButtons to exactly 12.
            var tabs = Kit.Get<UiButtonAnimator[]>(hud, "topMenuButtons");
            var options = new UiGamePadTabsOption[windows.Length];
            for (int i = 0; i < windows.Length; i++)
            {
                // A copy of i per pass: a lambda capturing i itself would see 12 after the loop,
                // for every tab.
                int tab = i;
                var button = tabs[i].GetComponent<Button>();
                // A tab without a Button gets one, so the pad helper has something to press.
                if (!button) button = tabs[i].gameObject.AddComponent<Button>();
                button.onClick.AddListener(() => hud.PlayerMenusToggle(tab));
                // "uiQuestsWindow" becomes "uiQuestsTab", and "_uiStaffWindow" becomes
                // "uiStaffTab".
                tabs[i].gameObject.name = windows[i].TrimStart('_').Replace("Window", "Tab");
                // An empty array rather than null for the tab's buttons.
                options[i] = new UiGamePadTabsOption { UiWindowTabs = Kit.Get<GameObject>(hud, windows[i]), UiButtonsToExecute = button,
                    UiToFocusOnOpt1 = tabs[i].gameObject, ListOfButtonsOpt1 = new Button[0] };
            }
            var helper = Kit.Find<UiGamePadHelper>();
            // One tab group, "PlayerMenus", stepping through all twelve windows under the menus
            // window.
            Kit.Set(helper, "_uiToChangeTabs", new[] { new UiGamePadChangeTabsHelper { AliasName = "PlayerMenus", UiMainWindow = menus, UiWindowOptions = options } });
            // The pause window: its resume button takes the pad's focus as it opens, and B presses it; first, though, B answers no to an
            // exit check open over it.
            var menu = Kit.Find<MainMenu>();
            var pause = Kit.Get<MainMenuData[]>(menu, "uiMenuWindows")[1].mainWindow;
            // Each button is a fresh copy of the UI button prefab, placed inside the given window.
            Button ButtonIn(GameObject window, string name, UnityEngine.Events.UnityAction click)
            {
                var button = Object.Instantiate(Prefabs.Ui<Button>(), window.transform).GetComponent<Button>();
                button.name = name;
                button.onClick.AddListener(click);
                return button;
            }
            var resume = ButtonIn(pause, "BackToGameButton", menu.BackToGame);
            Kit.Set(pause.AddComponent<UiButtonFocus>(), "_buttonToFocusOn", resume.gameObject);
            Kit.Set(helper, "_uiToDeactivate", new[] { new UiGamePadWindowHelper { UiWindow = pause, UiButtonToActivate = resume } });
            // Each exit check gets its own "NoButton", which closes the checks.
            Kit.Set(helper, "_uiPriorityToDeactivate", new[] { "uiExitToMainMenuCheck", "uiExitGameCheck" }.Select(check => Kit.Get<GameObject>(menu, check))
                .Select(check => new UiGamePadWindowHelper { UiWindow = check, UiButtonToActivate = ButtonIn(check, "NoButton", menu.ExitChecksClose) }).ToArray());
        }
    }
}
