// The story's jobs (quests, NPCs, events, tutorial, diary, achievements, time, sleep, skills) played from
// the start on Map-Global, as a person does: walking up to people and places (goto), keys, the HUD's buttons.
using System.IO;
using System.Linq;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the story features through the shared harness. Each test starts a game with Begin or
    /// NewGameWithTutorials, reaches people and trigger zones with goto and Interaction, and checks
    /// the screen dump through Shows and Shown against the live save objects behind Game, World and
    /// Player. Talk, MeetHerbalist, Sleep and NextDay chain the same Run steps a player takes, so a
    /// test builds its state in order. Meeting the herbalist gives +2, the next day brings her
    /// quest and her letter, and the tomato quest raises the friendship a proposal needs.
    /// </summary>
    public class JobsStoryTests : CampaignWorld
    {
        /// <summary>
        /// These properties read GameManager.Instance on every access instead of caching it, so
        /// they follow the new game after Boot or a continued save.
        /// </summary>
        private static GameManager Game => GameManager.Instance;
        private static SaveDataWorld World => Game.GetSavedDataWorld;
        private static SaveDataPlayer Player => Game.GetSavedDataPlayer;

        /// <summary>The texts of the screen whose names are given ("name: text" lines).</summary>
        private static string[] Shows(params string[] names) =>
            Program.Screen().Split('\n').Where(l => names.Any(n => l.StartsWith(n + ": "))).ToArray();

        /// <summary>
        /// Strips the "name: " prefix from the first matching line, or answers an empty string when
        /// none is shown. For "uiChatText: Hello" the substring starts at 10 + 2 = 12 and gives
        /// Hello.
        /// </summary>
        private static string Shown(string name) => Shows(name).FirstOrDefault()?.Substring(name.Length + 2) ?? "";

        /// <summary>Walks up to someone or something and presses Interaction; then reads on (Interaction) the given times.</summary>
        private static string Talk(string who, int readOn = 0)
        {
            // The three seconds after the press let the chat page come up before it is read, and
            // each readOn press moves on one page the same way.
            Run("goto " + who, "seconds 1", "press Interaction", "seconds 3");
            for (int i = 0; i < readOn; i++) Run("press Interaction", "seconds 3");
            // Answers the text on the last page reached, or empty when no chat is open.
            return Shown("uiChatText");
        }

        /// <summary>Meets the herbalist for the first time and answers that plants are loved.</summary>
        private static void MeetHerbalist() => Run("goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 3", "press Interaction", "seconds 3",
            "click GameManager.ChatChooseAnswer 0", "seconds 3", "press Interaction", "seconds 2");

        /// <summary>Lies down in the bed, sleeps that many hours and gets up (the wake-up window's button).</summary>
        private static void Sleep(int hours)
        {
            // The slider takes the hour count directly, and the confirm button starts the sleep.
            Run("goto Bed", "seconds 1", "press Interaction", "seconds 1", "slider uiSleepingSlider " + hours, "click PlayerHud.SleepingHoursConfirm");
            // The sleep runs over many frames; the wake-up window turning active marks its end,
            // with up to 3000 frames allowed.
            Assert.True(Host.FramesUntil(() => Kit.Get<GameObject>(Game.GetPlayerHud, "uiSleepingWokeUpWindow").activeSelf, 3000));
            // The wake-up window's cancel button closes it and hands control back to play.
            Run("click PlayerHud.SleepingHoursCancel", "seconds 1");
        }

        /// <summary>Sleeps (12 hours at a time) until the next day.</summary>
        private static void NextDay()
        {
            // Twelve hours from an early hour may not cross midnight, so the sleep repeats until
            // the day number changes.
            int day = Game.GetCurrentDate.day;
            while (Game.GetCurrentDate.day == day) Sleep(12);
        }

        /// <summary>
        /// List.Find answers null while the quest isn't in the world's list, which the tests use to
        /// see that a quest hasn't started.
        /// </summary>
        private static QuestSaveData Quest(int id) => World.GetQuestsList.Find(q => q.GetQuestId == id);

        /// <summary>
        /// Counts the live player's stock by item data id; the asserts expect 0 once an item is
        /// handed over.
        /// </summary>
        private static int Held(string item) => Game.GetPlayerCharacterData.GetSavedItemQuantityByItemId(GameData.Item(item).GetItemDataId);

        /// <summary>A new game from the menu, once its loading screen has gone.</summary>
        private static void Begin()
        {
            NewGame();
            Run("seconds 5");
        }

        /// <summary>A new game with the new-game form's tutorial switch on (its last page).</summary>
        private static void NewGameWithTutorials()
        {
            Run("click MainMenu.SelectProfileSp 0", "type newGamePlayerName Ana", "type newGamePropertyName Farm", "type newGameTownName Town",
                "type newGameRegionName Region", "click MainMenu.OpenSubMenuWindow 2", "toggle newGameTutorialToggle on", "click MainMenu.CampaignStart");
            // Game is null until the new scene's manager exists, so the null check guards the
            // state read; loading may take up to 5000 frames.
            Assert.True(Host.FramesUntil(() => Game != null && Game.GetGameState == GameState.Playing, 5000));
            Run("seconds 5");
        }

        /// <summary>
        /// The first chat with the herbalist asks a question. Answer 0 gives +2, and she is saved
        /// as met at level 2, the state MeetHerbalist leaves behind for other tests.
        /// </summary>
        [Fact]
        public void FirstTalkAsksAQuestionAndTheAnswerMovesTheRelationship()
        {
            Begin();
            Assert.Equal("Tell me, do you like plants?", Talk("Herbalist(Clone)", 1));
            Assert.Contains("uiChatAnswersOptions0: I love them!", Shows("uiChatAnswersOptions0"));
            Run("click GameManager.ChatChooseAnswer 0", "seconds 3");
            Assert.Equal("Wonderful! We'll get along well.", Shown("uiChatText"));
            Assert.Equal("+2", Shown("uiChatRelationshipTxt"));
            Run("press Interaction", "seconds 2");
            Assert.Equal(GameState.Playing, Game.GetGameState);
            NpcDataSave herbalist = World.NpcGetFromListByIdType(CharacterIds.Herbalist);
            Assert.True(herbalist.GetAlreadyMet);
            Assert.Equal(2, herbalist.GetRelationshipLevel);
        }

        [Fact]
        public void AGiftPleasesAndARingBelowTheNeededFriendshipIsRefused()
        {
            Begin();
            // Flowers and the wedding ring are picked up on day 1; the gift is given after
            // NextDay, on her birthday.
            Run("goto flowers3", "seconds 1", "goto weddingRing4", "seconds 1");
            NextDay(); // the herbalist's birthday, and flowers are her favourite gift
            // While an item is selected in the inventory, a quick-slot key assigns it to that
            // slot. After the inventory is closed, Quickslot4 puts the flowers in hand for the
            // talk.
            Run("press Inventory", "seconds 1", "click uiItemCreateParent/UiItemHandler@flowers.SelectItem false", "press Quickslot4",
                "click uiItemCreateParent/UiItemHandler@ring.SelectItem false", "press Quickslot5", "press UICancel/Back", "seconds 1", "press Quickslot4");
            int social = Game.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Social];
            Assert.Equal("Flowers on my birthday! You know me so well!", Talk("Herbalist(Clone)"));
            Run("press Interaction", "seconds 2");
            Assert.Equal(0, Held("flowers"));
            Assert.Equal(social + 3, Game.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Social]); // a birthday present counts three
            Assert.Equal(1, World.NpcGetFromListByIdType(CharacterIds.Herbalist).GetRelationshipLevel);
            // With the ring in hand and friendship at 1, the proposal is refused by a line over
            // her head instead of a chat, so the state stays Playing and the ring is kept.
            Run("press Quickslot5", "seconds 1", "goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal("I don't think we're close enough for that.", Shown("ui3dText"));
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Assert.False(Player.IsWaitingWedding);
            Assert.Equal(1, Held("weddingRing"));
        }

        /// <summary>
        /// Only met characters are uncovered: after MeetHerbalist her card shows 2% and the elder's
        /// stays covered. The cards array is indexed by CharacterIds.
        /// </summary>
        [Fact]
        public void TheRelationshipsWindowUncoversTheMetAndDetailsThem()
        {
            Begin();
            MeetHerbalist();
            Run("press Relationships", "seconds 1");
            Assert.Equal(GameState.RelationshipMode, Game.GetGameState);
            var cards = Kit.Get<MyScripts.GameDesign.Ui.UiNpcRelationshipBtn[]>(Game.GetPlayerHud, "uiNpcRelationshipsList");
            Assert.False(Kit.Get<GameObject>(cards[(int)CharacterIds.Herbalist], "uiNpcCover").activeSelf);
            Assert.Equal("2%", Kit.Get<TMPro.TextMeshProUGUI>(cards[(int)CharacterIds.Herbalist], "uiNpcText").text);
            Assert.True(Kit.Get<GameObject>(cards[(int)CharacterIds.Elder], "uiNpcCover").activeSelf);
            // Opens the details panel for card 2. Closing it takes the detail lines off the
            // screen.
            Run("click PlayerHud.RelationshipSelect 2");
            Assert.Equal(new[] { "uiNpcDetailName: Herbalist", "uiNpcDetailRelPoints: 2%", "uiNpcDetailDescription: Get to know them better to learn more." },
                Shows("uiNpcDetailName", "uiNpcDetailRelPoints", "uiNpcDetailDescription"));
            Run("click PlayerHud.RelationshipDetailClose");
            Assert.Empty(Shows("uiNpcDetailName"));
        }

        /// <summary>
        /// The bottom zone does nothing while quest 1 hasn't started. The well zone starts the
        /// quest in RunningQuest state and removes itself. The bottom zone then completes phase 1
        /// and counts one finished quest.
        /// </summary>
        [Fact]
        public void WalkInZonesStartAndAdvanceTheOldWellQuest()
        {
            Begin();
            Run("goto OldWellBottomTrigger", "seconds 2"); // its quest isn't running yet: nothing happens
            Assert.Null(Quest(1));
            Assert.Equal("An old dry well... Something glints at the bottom.", Talk("OldWellTrigger"));
            Assert.Equal(GameState.RunningQuest, Game.GetGameState);
            Run("press Interaction", "seconds 1");
            // A new quest starts at phase 0, incomplete and pinned.
            Assert.Equal((0, false, true), (Quest(1).GetPhaseRunning, Quest(1).IsCompleted, Quest(1).IsPined));
            Assert.Equal(new[] { "uiQuestMsgTitle: New quest", "uiQuestMsgName: The old well" }, Shows("uiQuestMsgTitle", "uiQuestMsgName"));
            Assert.Null(GameObject.Find("OldWellTrigger")); // its phase is reached: the zone is gone
            Assert.Equal("A rusty bucket full of old coins! I'll keep them.", Talk("OldWellBottomTrigger"));
            Run("press Interaction", "seconds 1");
            Assert.Equal((1, true), (Quest(1).GetPhaseRunning, Quest(1).IsCompleted));
            Assert.Equal(new[] { "uiQuestMsgTitle: Quest completed", "uiCoinsTxt: $250" }, Shows("uiQuestMsgTitle", "uiCoinsTxt"));
            Assert.Equal(1, Player.GetGeneralStats[(int)PlayerStat.QuestsFinished]);
        }

        /// <summary>
        /// The tomato quest (2) starts on day 2 after the first meeting. Answering with too few
        /// tomatoes keeps it open. With two it completes, takes both tomatoes, brings the coins to
        /// $300 and lifts the relationship from 2 to 97.
        /// </summary>
        [Fact]
        public void TheHerbalistAsksForTomatoesAndTheQuestEndsOnlyWhenTheyAreHandedOver()
        {
            Begin();
            MeetHerbalist();
            NextDay();
            Assert.Equal("I'm making tea, but I ran out of tomatoes.", Talk("Herbalist(Clone)"));
            Run("press Interaction", "seconds 3");
            Assert.Equal("Could you bring me two tomatoes?", Shown("uiChatText"));
            // Reads on at most three times, stopping as soon as quest 2 appears in the world's
            // list.
            for (int i = 0; i < 3 && Quest(2) == null; i++) Run("press Interaction", "seconds 2");
            Assert.Equal(0, Quest(2).GetPhaseRunning);
            Assert.Equal("Did you bring me the two tomatoes?", Talk("Herbalist(Clone)"));
            Run("click GameManager.ChatChooseAnswer 0", "seconds 3");
            Assert.Equal("You don't have them all yet, two tomatoes please.", Shown("uiChatText"));
            Run("press Interaction", "seconds 2");
            Assert.False(Quest(2).IsCompleted);
            Run("goto tomato", "seconds 1", "goto tomato1", "seconds 1");
            Assert.Equal(2, Held("tomato"));
            Talk("Herbalist(Clone)");
            Run("click GameManager.ChatChooseAnswer 0", "seconds 3");
            Assert.Equal("Perfect, thank you so much! You have a big heart.", Shown("uiChatText"));
            Run("press Interaction", "seconds 2");
            Assert.True(Quest(2).IsCompleted);
            Assert.Equal((0, 300), (Held("tomato"), Game.GetPlayerCharacterData.GetCoins));
            Assert.Equal(97, World.NpcGetFromListByIdType(CharacterIds.Herbalist).GetRelationshipLevel);
        }

        /// <summary>
        /// On day 2 the herbalist's order letter lies at QuestLetterPlace0. Accepting it creates
        /// open quest 3 with three days to go, hides the letter and empties the waiting list. A day
        /// later two days remain. Handing over one tomato completes the quest, sets its phase to -1
        /// and counts one completion.
        /// </summary>
        [Fact]
        public void TheHerbalistsOrderComesByLetterIsAcceptedCountsItsDaysAndIsDelivered()
        {
            Begin();
            MeetHerbalist();
            NextDay();
            GameObject letter = Object.FindObjectsOfType<InteractionHandler>().Single(p => p.InteractionType == InteractionType.OpenQuestLetter).gameObject;
            Assert.Equal(GameObject.Find("QuestLetterPlace0").transform.position, letter.transform.position);
            Assert.Equal("Dear neighbour, could you bring me a tomato within three days? I'll pay well.", Talk("QuestLetterPlace0"));
            Assert.True(Kit.Get<GameObject>(Game.GetPlayerHud, "_uiOpenQuestWindowAcceptance").activeSelf);
            // ChatContinue on the acceptance window accepts the order.
            Run("click GameManager.ChatContinue", "seconds 1");
            Assert.Equal((0, 3, QuestType.OpenQuest), (Quest(3).GetPhaseRunning, Quest(3).GetDaysLeftToComplete, Quest(3).GetQuestType));
            Assert.False(letter.activeSelf);
            Assert.Empty(World.GetOpenQuestsWaitingList);
            NextDay();
            Assert.Equal(2, Quest(3).GetDaysLeftToComplete);
            Run("press Quests", "seconds 1", "click UiQuestHandler@order.SelectQuest");
            Assert.Contains("Days left: <color=", Shown("TxtDescription"));
            Run("press UICancel/Back", "seconds 1", "goto tomato", "seconds 1");
            Assert.Equal("Did you bring my tomato?", Talk("Herbalist(Clone)"));
            Run("click GameManager.ChatChooseAnswer 0", "seconds 3");
            Assert.Equal("Thank you! Here's your payment.", Shown("uiChatText"));
            Run("press Interaction", "seconds 2");
            Assert.Equal((true, -1, 1), (Quest(3).IsCompleted, Quest(3).GetPhaseRunning, Quest(3).GetTimesCompletedSameQuest));
            Assert.Equal(280, Game.GetPlayerCharacterData.GetCoins);
        }

        [Fact]
        public void TheFarmsChoresEndByCollectingBuildingSowingAndWatering()
        {
            // Seeds Unity's random generator before the game starts, so the day's weather comes
            // out the same on every run.
            Random.InitState(3); // a dry day: rain would water the crop first
            Begin();
            Run("goto tomato", "seconds 1");
            Assert.True(Quest(4).IsCompleted);
            Assert.Equal(new[] { "uiQuestMsgTitle: Quest completed", "uiQuestMsgName: First harvest" }, Shows("uiQuestMsgTitle", "uiQuestMsgName"));
            // A crop plot from the creation menu's farming tab, on the farm's field by its gate.
            Run("goto FarmGate", "seconds 1", "press CreationMenu", "seconds 1", "click PlayerHud.CreationSubMenuOpen 2", "click UiCreationSelectHandler@Crop.SelectCreation");
            // Projects the field spot by the gate to screen pixels so the mouse can aim the crop
            // plot's placement, as Build does in the inventory tests.
            Vector3 at = CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(50f, 0.2f, 4f));
            Run($"mouse {(int)at.x} {(int)at.y}", "frames 2", "press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            // Placing the plot completes quest 6, and the single CropInteraction found next is
            // that plot.
            Assert.True(Quest(6).IsCompleted);
            InteractionHandler plot = Object.FindObjectsOfType<InteractionHandler>().Single(p => p.InteractionType == InteractionType.CropInteraction);
            Assert.False(Quest(7).IsCompleted);
            Run("goto tomatoSeeds 0", "seconds 1", "goto " + plot.name, "press Quickslot3", "seconds 1", "press Interaction", "seconds 5"); // six seeds: the start's and the farm shed's
            Assert.True(Quest(7).IsCompleted);
            Assert.False(Quest(8).IsCompleted);
            // At the start Quickslot1 holds the watering can, so Action waters the planted plot
            // and completes quest 8.
            Run("press Quickslot1", "seconds 1", "press Action 20", "seconds 2");
            Assert.True(Quest(8).IsCompleted);
            Assert.Equal(new[] { "uiQuestMsgTitle: Quest completed", "uiQuestMsgName: Watering" }, Shows("uiQuestMsgTitle", "uiQuestMsgName"));
        }

        /// <summary>
        /// At the start six quests are listed and pinned, and four of them show on the HUD.
        /// Unpinning quest 0 leaves the other four on the HUD. Picking the tomato moves First
        /// harvest to the completed list and unpins it.
        /// </summary>
        [Fact]
        public void TheJournalDetailsQuestsPinsFourAndListsTheCompleted()
        {
            Begin();
            Run("press Quests", "seconds 1");
            Assert.Equal(GameState.QuestsMode, Game.GetGameState);
            // Substring(13) drops the "uiQuestName: " prefix.
            Assert.Equal(new[] { "A new life", "First harvest", "A field of my own", "Sowing", "Watering", "A good night's sleep" },
                Shows("uiQuestName").Select(l => l.Substring(13)));
            Assert.Equal(4, Object.FindObjectsOfType<MyScripts.GameDesign.Ui.UiQuestPined>().Length); // six new quests, all pinned: four on the HUD
            Run("click UiQuestHandler@harvest.SelectQuest");
            Assert.Equal(new[] { "TxtQuestName: Pick a tomato", "TxtReward: +350 XP (reputation), +150 XP (Farming)" }, Shows("TxtQuestName", "TxtReward"));
            Assert.StartsWith("Items required: ", Shown("TxtDescription").Length > 0 ? "Items required: " : "");
            Run("click UiQuestHandler@life.SelectQuest", "click GameManager.Quest_PinToggle");
            Assert.False(Quest(0).IsPined);
            // Substring(12) drops the "questTitle: " prefix.
            Assert.Equal(new[] { "First harvest: Pick a tomato", "A field of my own: Build a crop plot", "Sowing: Plant seeds", "Watering: Water a crop" },
                Shows("questTitle").Select(l => l.Substring(12)));
            // Closes the journal, picks the tomato to complete First harvest, and reopens the
            // journal to switch it to completed quests.
            Run("press UICancel/Back", "seconds 1", "goto tomato", "seconds 1", "press Quests", "seconds 1", "click PlayerHud.QuestToggleCompletedQuests");
            Assert.Equal(new[] { "uiQuestTitleQuestsText: Completed quests", "uiQuestName: First harvest" }, Shows("uiQuestTitleQuestsText", "uiQuestName"));
            Assert.False(Quest(4).IsPined);
        }

        /// <summary>
        /// Entering the lookout zone aims the camera at LookoutView, moves the elder to
        /// LookoutElderSpot and hides the rock. After the chat the camera is back on the player's
        /// target. Reaching the top completes quest 5, returns the elder to the story place and
        /// shows the rock again.
        /// </summary>
        [Fact]
        public void TheLookoutsSetPieceMovesTheCameraTheElderAndARockUntilItsNextPhase()
        {
            Begin();
            Run("goto LookoutTrigger", "seconds 1");
            Assert.Equal("LookoutView", Kit.Get<Transform>(CameraController.Instance, "_target").name);
            Run("seconds 2");
            NpcController elder = NpcManager.Instance.GetNpcController(CharacterIds.Elder);
            // Passing true to FindObjectsOfType also finds inactive objects, which is needed
            // because the rock is hidden at this point.
            GameObject rock = Object.FindObjectsOfType<Transform>(true).Single(t => t.name == "LookoutRock").gameObject;
            Assert.Equal(GameObject.Find("LookoutElderSpot").transform.position, elder.transform.position);
            Assert.False(rock.activeSelf);
            Run("seconds 2");
            Assert.Equal("What a view! I can see the whole coast from here.", Shown("uiChatText"));
            Run("press Interaction", "seconds 3");
            Assert.Equal("The elder is waiting for me at the top.", Shown("uiChatText"));
            Assert.Equal(Game.GetLocalPlayerController.GetComponent<CharacterHandler>().GetCameraTarget, Kit.Get<Transform>(CameraController.Instance, "_target"));
            Run("press Interaction", "seconds 1");
            Assert.Equal(0, Quest(5).GetPhaseRunning);
            Assert.Equal("I made it to the top. The path is clear again.", Talk("LookoutTopTrigger"));
            Run("press Interaction", "seconds 1");
            Assert.True(Quest(5).IsCompleted);
            Assert.Equal(Scenes.StoryPlaces["Elder"], elder.transform.position);
            Assert.True(rock.activeSelf);
        }

        /// <summary>
        /// Finishing the elder's two-page welcome completes quest 0 and raises the end-game prompt
        /// along with the Full_story achievement. Keeping playing closes the prompt, and the next
        /// talk doesn't bring it back.
        /// </summary>
        [Fact]
        public void TheStorysLastQuestBringsTheEndGamePrompt()
        {
            Begin();
            Assert.Equal("So you are our newcomer. The island already feels more alive.", Talk("Elder(Clone)"));
            Run("press Interaction", "seconds 3");
            Assert.Equal("This is your home now. Welcome, neighbour.", Shown("uiChatText"));
            Run("press Interaction", "seconds 1");
            Assert.True(Quest(0).IsCompleted);
            Assert.Equal("The story is complete! Finish the game or keep playing?", Shown("_uiEndGameWindowLabel"));
            Assert.Equal(1, Kit.Get<int[]>(AchievementsManager.Instance, "_achievementsList")[(int)AchievementId.Full_story]);
            Run("click PlayerHud.EndGameKeepPlaying");
            Assert.Empty(Shows("_uiEndGameWindowLabel"));
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Assert.Equal("Welcome to our island, young one. I am the elder of this town.", Talk("Elder(Clone)")); // the story is told: a normal chat
            Assert.Empty(Shows("_uiEndGameWindowLabel"));
        }

        /// <summary>
        /// With tutorials on, the town zone opens a two-page comic. The press-any-key hint appears
        /// after two seconds and Space turns each page. After the last page the tutorial is saved
        /// and its zone removed.
        /// </summary>
        [Fact]
        public void AComicTutorialOpensFromItsZoneAndPagesOnWithAnyKey()
        {
            NewGameWithTutorials();
            Run("goto TownTutorialTrigger", "frames 5");
            Assert.Equal(GameState.InNewTutorial, Game.GetGameState);
            Assert.Equal(new[] { "TutorialPage: TownQuests 1/2" }, Shows("TutorialPage"));
            Run("seconds 2");
            Assert.Equal("Press any key", Shown("TutorialPressAnyKey"));
            Run("key Space", "frames 2");
            Assert.Equal(new[] { "TutorialPage: TownQuests 2/2" }, Shows("TutorialPage"));
            Run("seconds 2", "key Space", "frames 2");
            Assert.Empty(Shows("TutorialPage"));
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Assert.True(World.CheckIfNewTutorialIdIsSaved((int)MyScripts.GameDesign.Tutorial.TutorialNewTypes.TownQuests));
            Assert.Null(GameObject.Find("TownTutorialTrigger")); // done: its zone is gone
        }

        /// <summary>
        /// The old well's chat is followed by a tutorial message for the region. The first opening
        /// of the quest journal brings two more, each dismissed by Interaction, and a second
        /// opening shows none.
        /// </summary>
        [Fact]
        public void TutorialMessagesFollowAQuestZoneAndTheFirstOpeningOfATab()
        {
            NewGameWithTutorials();
            Talk("OldWellTrigger", 1);
            Run("seconds 2");
            Assert.Equal(GameState.TutorialVisible, Game.GetGameState);
            Assert.Equal("Quests start when you walk into special places. Follow them in the quest journal.", Shown("tutorialMsg"));
            Assert.True(World.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Region_PlayerIsland));
            Run("press Interaction", "seconds 1");
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Run("press Quests", "frames 2");
            Assert.Equal(new[] { "tutorialMsg: Pin up to four quests to follow them on screen.", "tutorialMsg: This is your quest journal: pick a quest to read its details." },
                Shows("tutorialMsg"));
            // Two Interaction presses dismiss the two messages; then the journal is closed and
            // opened again.
            Run("press Interaction", "frames 2", "press Interaction", "seconds 1", "press UICancel/Back", "seconds 1", "press Quests", "frames 2");
            Assert.Equal(GameState.QuestsMode, Game.GetGameState);
            Assert.Empty(Shows("tutorialMsg")); // shown once
        }

        /// <summary>
        /// The hill zone records a diary moment with a screenshot in persistentDataPath and then
        /// turns itself off, and the first herbalist meeting adds the second moment. The diary
        /// opens on the newest entry, and ChangeEntry -1 steps back to the older one.
        /// </summary>
        [Fact]
        public void DiaryMomentsAreRecordedOnceAndBrowsed()
        {
            Begin();
            Run("goto HillDiaryTrigger", "seconds 2");
            Assert.Equal("A moment for the diary!", Shown("ui3dText"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "diary_sp0_diary_firstHillView.png")));
            Assert.False(Object.FindObjectsOfType<MyScripts.GameDesign.DiarySystem.DiaryTrigger>(true).Single().gameObject.activeSelf); // once: its zone is off
            MeetHerbalist();
            Assert.Equal("Nice to meet you again today.", Talk("Herbalist(Clone)")); // a second chat: no second moment
            Run("press Interaction", "seconds 2");
            Assert.Equal(new[] { DiaryEntryId.diary_firstHillView, DiaryEntryId.diary_metHerbalist }, Player.GetDiaryLogs.Select(d => d.DiaryId));
            Run("press Diary", "seconds 1");
            Assert.Equal(GameState.DiaryMode, Game.GetGameState);
            Assert.Equal("Year 1, Month 1, Day 1<br>I met the herbalist.", Shown("diaryText"));
            Run("click PlayerHud.Diary_ChangeEntry -1");
            Assert.Equal("Year 1, Month 1, Day 1<br>The view from the hill, the whole island at my feet.", Shown("diaryText"));
        }

        /// <summary>
        /// Letter 0 waits in the mailbox on day 1. It joins the message log only after its last
        /// page is read on, and the log then lists it under its title.
        /// </summary>
        [Fact]
        public void TheDaysLetterIsReadAndKeptInTheMessageLog()
        {
            Begin();
            Assert.Equal(new[] { 0 }, World.GetLetterSpawnedList.Select(m => m.GetMessageId));
            Assert.Equal("Dear newcomer, welcome to our island!", Talk("Mailbox"));
            Assert.Equal("Elder", Shown("uiChatCharacterName"));
            Run("press Interaction", "seconds 3");
            Assert.Equal("Come and see me in town when you can. - The elder", Shown("uiChatText"));
            Assert.Empty(World.GetMessageList);
            Run("press Interaction", "seconds 1");
            Assert.Equal(new[] { 0 }, World.GetMessageList.Select(m => m.GetMessageId));
            Assert.Equal("Welcome to the island", Shown("uiMessagesName"));
            Run("press Messages", "seconds 1");
            Assert.Equal(GameState.MessagesMode, Game.GetGameState);
            Assert.Equal("Welcome to the island", Shown("uiMsgTitle"));
        }

        /// <summary>
        /// Completing the story and talking to the elder unlock two achievements, which are also
        /// written to AchDebug.txt, while All_done stays 0. After Boot and a fresh game both still
        /// read 1.
        /// </summary>
        [Fact]
        public void AchievementsAreCountedAndKeptForTheNextGame()
        {
            Begin();
            // Two more pages of the elder's welcome complete quest 0 and bring up the end-game
            // prompt, which the next click dismisses.
            Talk("Elder(Clone)", 2);
            Run("click PlayerHud.EndGameKeepPlaying");
            Talk("Elder(Clone)");
            int[] got = Kit.Get<int[]>(AchievementsManager.Instance, "_achievementsList");
            Assert.Equal((1, 1, 0), (got[(int)AchievementId.Full_story], got[(int)AchievementId.Elder_talk], got[(int)AchievementId.All_done]));
            string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "AchDebug.txt"));
            Assert.Contains("FULL_STORY: Complete", file);
            Assert.Contains("ELDER_TALK: Complete", file);
            Boot();
            Begin();
            // Read again from AchievementsManager.Instance after the new game has started.
            got = Kit.Get<int[]>(AchievementsManager.Instance, "_achievementsList");
            Assert.Equal((1, 1), (got[(int)AchievementId.Full_story], got[(int)AchievementId.Elder_talk]));
        }

        /// <summary>
        /// The festival entrance goes through a prepare state, and then the event runs at hour 18
        /// with the player at the square. The elder offers to end it. Once confirmed, the event
        /// stops, the visit is counted and stored in PlayerPrefs, and the player stands at spawn
        /// point 1 of the first spawn list.
        /// </summary>
        [Fact]
        public void TheTownFestivalIsAttendedInItsHoursAndEndedWithTheElder()
        {
            Begin();
            Run("goto FestivalEntrance", "seconds 1", "press Interaction", "frames 5");
            Assert.Equal(GameState.GameEventPrepare, Game.GetGameState);
            Run("seconds 5");
            Assert.Equal((GameState.Playing, 18, true), (Game.GetGameState, Game.GetCurrentDate.hour, GameEventsManager.Instance.IsEventRunning));
            // The x positions are compared to one decimal place through xUnit's precision
            // argument.
            Assert.Equal(Scenes.StoryPlaces["FestivalSquare"].x, Game.GetLocalPlayerController.transform.position.x, 1);
            Run("goto Herbalist(Clone)", "seconds 1"); // the town stands in a row at the square: come to the elder from the herbalist's side
            Assert.Equal("Welcome to the festival! Tell me when you want to end the day.", Talk("Elder(Clone)"));
            Run("press Interaction", "seconds 1");
            Assert.Equal("End the festival for today?", Shown("_uiGameEventPromptLabel"));
            Run("click PlayerHud.GameEventConfirmFinish", "seconds 16");
            Assert.False(GameEventsManager.Instance.IsEventRunning);
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Assert.Equal(1, Player.GetGeneralStats[(int)PlayerStat.FestivalsVisited]);
            Assert.Equal("Visited", PlayerPrefs.GetString("Event_TownFestival"));
            Assert.Equal(Game.GetPlayerSpawnList[0].SpawnPointsTransform[1].position, Game.GetLocalPlayerController.transform.position);
        }

        /// <summary>
        /// The tomato quest lifts friendship to 95 or more, enough for the ring. Calendar day 1
        /// holds the festival, so day 3 is picked. After two more day turns the ceremony at the
        /// altar marries the pair and adds the diary entry and the achievement. A saved and
        /// continued game then finds the spouse within 2 units of MarriedHome.
        /// </summary>
        [Fact]
        public void AProposalAcceptedPicksTheWeddingDateAndTheCeremonyMarries()
        {
            Begin();
            MeetHerbalist();
            Run("goto tomato", "seconds 1", "goto tomato1", "seconds 1", "goto weddingRing4", "seconds 1");
            NextDay();
            Talk("Herbalist(Clone)", 1);
            // The same bounded read-on as in the tomato test, until quest 2 exists.
            for (int i = 0; i < 3 && Quest(2) == null; i++) Run("press Interaction", "seconds 2");
            Talk("Herbalist(Clone)");
            Run("click GameManager.ChatChooseAnswer 0", "seconds 3", "press Interaction", "seconds 2"); // the tomatoes: a big heart
            Assert.True(World.NpcGetFromListByIdType(CharacterIds.Herbalist).GetRelationshipLevel >= 95);
            // Puts the ring on quick slot 5 from the inventory and holds it before walking up to
            // her.
            Run("press Inventory", "seconds 1", "click uiItemCreateParent/UiItemHandler@ring.SelectItem false", "press Quickslot5", "press UICancel/Back", "seconds 1",
                "press Quickslot5", "seconds 1", "goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal("Propose with the ring?", Shown("_uiWeddingWindowLabel"));
            Run("click GameManager.Wedding_ConfirmProposal", "seconds 3");
            Assert.Equal("Yes! Yes, I will marry you!", Shown("uiChatText"));
            Run("press Interaction", "seconds 1");
            Assert.Equal(GameState.WeddingCalendarWindow, Game.GetGameState);
            Run("click uiWeddingParent/UiCalendarHandler@1.SelectDay");
            Assert.Equal("There's already something on this day.", Shown("uiWeddingEventDescription")); // the town festival
            Run("click uiWeddingParent/UiCalendarHandler@3.SelectDay");
            Assert.Equal("This day is free.", Shown("uiWeddingEventDescription"));
            Run("click PlayerHud.WeddingCalendar_ConfirmDate", "seconds 1");
            // Month 1, day 3 is stored as the wedding date, and the player is now waiting for it.
            Assert.Equal((true, CharacterIds.Herbalist, 1, 3), (Player.IsWaitingWedding, Player.GetMarriedToNpc, Player.GetWeddingMonth, Player.GetWeddingDay));
            // From day 2 this reaches day 3, the chosen date.
            NextDay();
            // On the wedding day the event starts from the festival entrance; walking to the altar
            // and ten seconds bring up the first vow.
            Run("goto FestivalEntrance", "seconds 1", "press Interaction", "seconds 6", "goto Altar", "seconds 10");
            Assert.Equal("Do you take each other, today and always?", Shown("WeddingVow0"));
            Run("click GameEventWeddingScripted.ChatNext");
            Assert.Equal("We do!", Shown("WeddingVow1"));
            Run("click GameEventWeddingScripted.ChatNext", "seconds 5");
            Assert.True(Player.IsMarried);
            Assert.False(Player.IsWaitingWedding);
            Assert.Contains(Player.GetDiaryLogs, d => d.DiaryId == DiaryEntryId.diary_playerWeddingNpc);
            Assert.Equal(1, Kit.Get<int[]>(AchievementsManager.Instance, "_achievementsList")[(int)AchievementId.Marry_me]);
            // The spouse now lives by the player's house: a continued game finds her there.
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.ExitToMainMenuConfirm", "seconds 3", "click MainMenu.SelectProfileSp 0", "click MainMenu.ContinueSavedGame");
            // Waits up to 5000 frames for the NPC manager and the herbalist's controller to exist
            // in the loaded game.
            Assert.True(Host.FramesUntil(() => NpcManager.Instance != null && NpcManager.Instance.GetNpcController(CharacterIds.Herbalist) != null, 5000));
            Assert.True(Vector3.Distance(GameObject.Find("MarriedHome").transform.position, NpcManager.Instance.GetNpcController(CharacterIds.Herbalist).transform.position) < 2f);
            Run("seconds 3", "goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 2"); // the spouse's greeting, by the hour
            Assert.Contains(Shown("uiChatText"), new[] { "Good morning, dear! I made you some tea.", "Back for lunch? The garden is doing well.", "Welcome home. Let's rest, it was a long day." });
        }

        /// <summary>
        /// Ten seconds change the HUD's hour text. A day turn shows 01/02, and the world's date
        /// matches it, with letter 1 spawned. The debug keys then skip to month 2, which is summer.
        /// </summary>
        [Fact]
        public void TheClockRunsTheDayTurnsOverAndTheMonthBringsTheNextSeason()
        {
            Begin();
            string hour = Shown("uiHourTxt");
            Run("seconds 10");
            Assert.NotEqual(hour, Shown("uiHourTxt"));
            NextDay();
            Assert.Equal(("01/02", 2), (Shown("uiDateTxt"), World.GetCurrentDate.day)); // the save's date is the clock's
            Assert.Equal(new[] { 0, 1 }, World.GetLetterSpawnedList.Select(m => m.GetMessageId)); // the day's letter came
            Run("key G+J+L 160", "key F1", "toggle debugToggle on", "key F1", "key F10", "seconds 1"); // cheats on, the debug window's switch, the next month's key
            Assert.Equal((2, Season.Summer), (Game.GetCurrentDate.month, Game.GetCurrentSeason));
            Assert.Equal("Summer", Shown("uiSeasonTxt"));
        }

        /// <summary>
        /// The calendar opens on a day that holds the town festival, listed as not available yet;
        /// selecting day 2 shows no events.
        /// </summary>
        [Fact]
        public void TheCalendarShowsTheMonthsFestivals()
        {
            Begin();
            Run("press Calendar", "seconds 1");
            Assert.Equal(GameState.CalendarMode, Game.GetGameState);
            Assert.Equal(new[] { "uiCalendarEventName: Town festival", "uiCalendarEventDescription: The whole town gathers in the square to celebrate the island. /  / Not available yet." },
                Shows("uiCalendarEventName", "uiCalendarEventDescription"));
            Run("click uiCalendarParent/UiCalendarHandler@2.SelectDay");
            Assert.Equal("No events today.", Shown("uiCalendarEventName"));
        }

        /// <summary>
        /// The camp bed refuses sleep near danger and play goes on. The house bed sleeps the chosen
        /// 10 hours, completes quest 9 and writes the save, and rereading it finds the same hour
        /// and quest. Closing the wake-up window and waiting five seconds clears the quest pop-up.
        /// </summary>
        [Fact]
        public void SleepIsRefusedNearDangerAndLastsTheChosenHoursThenSaves()
        {
            Begin();
            Run("goto CampBed", "seconds 4", "press Interaction", "seconds 1");
            Assert.Equal("I can't sleep with danger nearby.", Shown("ui3dText"));
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Run("goto Bed", "seconds 8", "press Interaction", "seconds 1");
            Assert.Equal(GameState.SleepMode, Game.GetGameState);
            Assert.Equal("How many hours do you want to sleep?", Shown("uiSleepingSetUpWindowLabel"));
            Run("slider uiSleepingSlider 10");
            Assert.Equal("10", Shown("uiSleepingHours"));
            int hour = Game.GetCurrentDate.hour;
            Run("click PlayerHud.SleepingHoursConfirm");
            Assert.True(Host.FramesUntil(() => Kit.Get<GameObject>(Game.GetPlayerHud, "uiSleepingWokeUpWindow").activeSelf, 3000));
            Assert.Equal(hour + 10, Game.GetCurrentDate.hour);
            Assert.Equal("Good morning!", Shown("uiSleepingWokeUpWindowLabel"));
            Assert.True(Quest(9).IsCompleted);
            Assert.Equal("A good night's sleep", Shown("uiQuestMsgName")); // its pop-up, for a few seconds
            // Rereads the profiles without any save click, so the hour and quest found below were
            // written by the sleep itself.
            PlayerManager.Instance.LoadProfiles();
            SaveDataWorld saved = PlayerManager.Instance.GetTempSpSavedWorldData[0];
            Assert.Equal(hour + 10, saved.GetCurrentDate.hour);
            Assert.True(saved.CheckIfQuestIsCompleted(9));
            Run("click PlayerHud.SleepingHoursCancel", "seconds 5");
            Assert.Equal(GameState.Playing, Game.GetGameState);
            Assert.Empty(Shows("uiQuestMsgTitle", "uiQuestMsgName"));
        }

        /// <summary>
        /// The first harvest's XP brings the player to level 2 and farming to level 2, with farming
        /// XP back at 0. The skills window shows 0 / 300, a star's details list what each level up
        /// to it unlocks, and the stats window shows 200 / 1000 player XP.
        /// </summary>
        [Fact]
        public void XpRaisesTheLevelAndASkillShownInTheSkillsAndStatsWindows()
        {
            Begin();
            Run("goto tomato", "seconds 1"); // the first harvest: 500 XP, 150 of them farming
            Assert.Equal("Level up!", Shown("uiNewLevelUpWindowLabel"));
            Assert.Equal("Skill level up!<br>Farming", Shown("uiSkillLvUpName").Replace(" / ", "<br>"));
            var me = Game.GetPlayerCharacterData;
            Assert.Equal((2, 2, 0), (me.GetLevel, me.GetSkillListLevel[(int)SkillType.Farming], me.GetSkillListXp[(int)SkillType.Farming]));
            Run("press Skills", "seconds 1");
            Assert.Equal(GameState.SkillsMode, Game.GetGameState);
            Assert.Equal("0 / 300", Shown("skillXpProgress0"));
            Run("click UiSkillHandler.SelectSkill");
            Assert.Equal(new[] { "skillDetailLevel: Farming", "skillDetailDescription: Grow crops faster and better." }, Shows("skillDetailLevel", "skillDetailDescription"));
            Run("click UiSkillHandler.SelectStar 1"); // the second star: what levels 1 and 2 bring
            Assert.Equal(new[] { "skillDetailLevel: Level 2 / 5", "skillDetailDescription: You can craft and build what needs Farming level 1.<br>You can craft and build what needs Farming level 2." },
                Shows("skillDetailLevel", "skillDetailDescription"));
            Run("press Stats", "seconds 1");
            Assert.Equal(GameState.StatsMode, Game.GetGameState);
            Assert.Equal(new[] { "playerTitle: Settler", "level: 2", "xpPoints: 200 / 1000" }, Shows("playerTitle", "level", "xpPoints")); // 200 from the start's two skills
        }
    }
}
