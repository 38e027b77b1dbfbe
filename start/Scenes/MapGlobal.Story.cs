using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Ui;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The story's part of the island: the town's people and their chats, the quests, letters, festivals, tutorials,
    /// diary moments and a bed. Texts are ids of the language file (sections npc.*, quest, dialogue, tutorial, text).
    /// Everything stands west of the player's spawn (x below -10), each thing in its own place (StoryPlaces).
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Where the story's people and things stand.</summary>
        public static readonly Dictionary<string, Vector3> StoryPlaces = new Dictionary<string, Vector3>
        {
            ["Herbalist"] = new Vector3(-20f, 1f, 0f), ["Elder"] = new Vector3(-20f, 1f, 6f),
            ["OldWellTrigger"] = new Vector3(-30f, 1f, -10f), ["OldWellBottomTrigger"] = new Vector3(-36f, 1f, -10f),
            ["LookoutTrigger"] = new Vector3(-30f, 1f, 14f), ["LookoutTopTrigger"] = new Vector3(-40f, 1f, 14f),
            ["LookoutRock"] = new Vector3(-42f, 1f, 17f), ["LookoutElderSpot"] = new Vector3(-40f, 1f, 17f),
            ["LookoutView"] = new Vector3(-45f, 4f, 14f), ["Letters"] = new Vector3(-10f, 0.3f, -20f),
            ["Mailbox"] = new Vector3(-24f, 0.3f, -33f), ["Bed"] = new Vector3(-14f, 0.5f, 4f),
            ["Festival"] = new Vector3(-25f, 1f, 24f), ["FestivalSquare"] = new Vector3(-25f, 1f, 30f),
            ["TownTutorialTrigger"] = new Vector3(-12f, 1f, -14f), ["HillDiaryTrigger"] = new Vector3(-12f, 1f, 14f),
            ["Basket"] = new Vector3(-16f, 0.3f, -8f),
        };

        static partial void StoryArea(GameManager game, PlayerHud hud)
        {
            game.gameObject.tag = "GameController"; // the NPCs find the game by this tag
            Kit.Get<GameObject>(hud, "uiChatNpcAvatar").AddComponent<UnityEngine.UI.Image>(); // the chat's NPC picture
            Kit.Add<TakeScreenPicture>("TakeScreenPicture"); // the diary's camera
            Windows(hud);
            Npcs();
            Quests(game);
            LettersAndFestivals(game);
            Tutorials();
            Kit.Set(Zone<DiaryTrigger>("HillDiaryTrigger"), "_diaryEntryId", DiaryEntryId.diary_firstHillView);
            Object.Instantiate(Prefabs.Bed, StoryPlaces["Bed"], Quaternion.identity).name = "Bed";
            // A camping bed by the north-west beach, where crabs come out when someone is near.
            if (GameObject.Find("CrabBeach") is GameObject beach)
                Object.Instantiate(Prefabs.Bed, beach.transform.position + new Vector3(4f, 0f, 0f), Quaternion.identity).name = "CampBed";
            var sleep = Kit.Get<UnityEngine.UI.Slider>(hud, "uiSleepingSlider");
            (sleep.minValue, sleep.maxValue, sleep.value) = (1f, 12f, 8f); // hours to sleep
            sleep.onValueChanged.AddListener(_ => hud.SleepingHoursChange());
            Kit.Set(Kit.Find<MyScripts.Achievements.AchievementsManager>(), "_achievementsList", new int[System.Enum.GetValues(typeof(AchievementId)).Length]);
            // The windows' own labels (what their pictures and buttons say).
            foreach ((string window, string label) in new[] { ("_uiEndGameWindow", "The story is complete! Finish the game or keep playing?"),
                ("_uiWeddingWindow", "Propose with the ring?"), ("_uiGameEventPrompt", "End the festival for today?"),
                ("uiSleepingSetUpWindow", "How many hours do you want to sleep?"), ("uiSleepingWokeUpWindow", "Good morning!"),
                ("uiNewLevelUpWindow", "Level up!"), ("_uiOpenQuestWindowAcceptance", "Accept this order?") })
            {
                Kit.Add<TMPro.TextMeshProUGUI>(window + "Label", Kit.Get<GameObject>(hud, window).transform).text = label;
                Kit.Get<GameObject>(hud, window).SetActive(false); // shown when the game opens it
            }
            // What the town's people ask for and like, lying in a basket by the town's path.
            string[] basket = { "tomato", "tomato", "tomato", "flowers", "weddingRing" };
            for (int i = 0; i < basket.Length; i++)
            {
                var item = Object.Instantiate(Prefabs.Item, StoryPlaces["Basket"] - new Vector3(0f, 0f, 4f * i), Quaternion.identity).GetComponent<PropComponentItem>();
                item.name = basket[i] + (i == 0 ? "" : i.ToString());
                item.SetItemData(GameData.Item(basket[i]));
                item.SetResistanceLeft(GameData.Item(basket[i]).GetBaseResistance);
            }
            // The island's second spawn point (where a festival sends the players back to), by the town's square.
            var spawn = Kit.Get<PlayerSpawnPointData[]>(game, "playerSpawnList")[0];
            if (spawn.SpawnPointsTransform.Length < 2)
            {
                spawn.SpawnPointsTransform = spawn.SpawnPointsTransform.Append(Place("PlayerIslandSpawn1", new Vector3(-22f, 1f, 20f))).ToArray();
                spawn.SpawnSceneAmbientType = spawn.SpawnSceneAmbientType.Append(SceneAmbientType.Outdoor).ToArray();
            }
        }

        /// <summary>What the chat, sleep, quest-details, relationship and wedding calendar windows and the pop-ups hold (they show only while open).</summary>
        private static void Windows(PlayerHud hud)
        {
            GameObject Window(string field) => Kit.Get<GameObject>(hud, field);
            Kit.Into(Window("uiChatWindow"), hud, "uiChatText", "uiChatCharacterName", "uiChatContinueButton", "uiChatNpcAvatar", "uiChatNpcWindow");
            Kit.Into(Window("uiChatAnswerWindow"), hud, "uiChatAnswersOptionsBtn");
            var buttons = Kit.Get<GameObject[]>(hud, "uiChatAnswersOptionsBtn");
            var answers = Kit.Get<TMPro.TextMeshProUGUI[]>(hud, "uiChatAnswersOptions");
            for (int i = 0; i < buttons.Length; i++) answers[i].transform.SetParent(buttons[i].transform, false);
            Kit.Into(Window("uiChatRelationshipWindow"), hud, "uiChatRelationshipTxt");
            Kit.Into(Window("uiSleepingSetUpWindow"), hud, "uiSleepingHours", "uiSleepingSlider");
            Kit.Into(Window("uiSleepingWindow"), hud, "uiSleepingSetUpWindow", "uiSleepingWokeUpWindow");
            Kit.Into(Window("uiQuestDetailsWindow"), Kit.Get<object>(hud, "uiQuestDetailsData"));
            Kit.Into(Window("uiNewSkillLvUpWindow"), hud, "uiSkillLvUpName");
            Window("uiNewSkillLvUpWindow").SetActive(false);
            Kit.Into(Window("uiNpcDetailWindow"), hud, "uiNpcDetailName", "uiNpcDetailRelPoints", "uiNpcDetailDescription", "uiNpcDetailFavFood", "uiNpcDetailPicture");
            Kit.Into(Window("_uiWeddingCalendar"), hud, "_uiWeddingParent", "_uiWeddingEventName", "_uiWeddingEventDescription", "_uiWeddingEventPicture", "_uiWeddingDateConfirmBtn");
            Kit.Into(Window("uiQuestMsgShow"), hud, "uiQuestMsgTitle", "uiQuestMsgName"); // the pop-ups: a quest's news, a new message, a place's name
            Kit.Into(Window("uiMessagesShowUi"), hud, "uiMessagesName");
            Kit.Into(Window("uiPoiTrigger"), hud, "uiPoiTriggerMsg");
        }

        /// <summary>An empty object standing at that place (by name, from StoryPlaces when none is given).</summary>
        private static Transform Place(string name, Vector3? at = null)
        {
            Transform t = Kit.Object(name).transform;
            t.position = at ?? StoryPlaces[name];
            return t;
        }

        /// <summary>A walk-in zone at its place: a 3 m trigger box with the component that acts on it.</summary>
        private static T Zone<T>(string name) where T : Component
        {
            GameObject go = Place(name).gameObject;
            Prefabs.TriggerBox(go);
            return go.AddComponent<T>();
        }

        #region People

        /// <summary>
        /// The town's people: the herbalist and the elder (the NPC list is indexed by CharacterIds; slots others fill stay theirs).
        /// Each walks one route: home, where it spawns.
        /// </summary>
        private static void Npcs()
        {
            foreach (CharacterIds id in new[] { CharacterIds.Herbalist, CharacterIds.Elder })
            {
                Transform home = Place(id + "Home", StoryPlaces[id.ToString()]);
                home.rotation = Quaternion.Euler(0f, 90f, 0f); // facing east, towards the farm
                var route = new NpcRoutesData { destination = home.name, dayHourToTrigger = 0f };
                NpcLogicData data = Kit.Asset<NpcLogicData>(id.ToString(), ("npcId", id), ("chatAvatars", new Sprite[5]),
                    ("favoriteFood", GameData.Item("tomato")), ("_favoriteGift", GiftPackageType.gift_flowers), ("bedParentObject", home.name),
                    ("routes", new[] { route }), ("chatDataList", Chats()), ("_birthdayEvent", Birthday(id)));
                Townsperson(data, home);
            }
            var manager = Kit.Find<NpcManager>(); // the others' spawn places
            Kit.Set(manager, "npcSpawnStart", Kit.Get<Transform[]>(manager, "npcSpawnStart").Select((t, i) => t ?? Kit.Object("NpcSpawn" + i).transform).ToArray());
        }

        /// <summary>The townspeople's birthdays (month, day): the herbalist's on the year's second day, the others' later in the year.</summary>
        private static readonly Dictionary<CharacterIds, (int month, int day)> Birthdays = new Dictionary<CharacterIds, (int month, int day)>
        {
            [CharacterIds.Herbalist] = (1, 2), [CharacterIds.Elder] = (2, 10), [CharacterIds.Trader] = (3, 15),
            [CharacterIds.Captain] = (4, 20), [CharacterIds.Pilot] = (2, 25),
        };

        /// <summary>A townsperson's birthday: the game's birthday event on its date (a gift on that day is a birthday present).</summary>
        private static GameEventData Birthday(CharacterIds id) => Kit.Asset<GameEventData>(id + "Birthday", ("MonthToHappen", Birthdays[id].month),
            ("DayToHappen", Birthdays[id].day), ("EventType", GameEventType.Event_NpcBirthday), ("NpcId", id));

        /// <summary>One chat phase: the NPC's texts, then answers (positive, neutral, negative) and the replies to them.</summary>
        private static NpcChatPhase Says(string[] texts, string[] answers = null, string[] replies = null)
        {
            var phase = new NpcChatPhase();
            phase.SetDefaultData(-1, FaceTextureOrder.Normal, texts, answers ?? new string[0], replies ?? new string[0]);
            if (answers == null) Kit.Set(phase, "relationshipPoints", new NpcRelationAnswer[0]);
            Kit.Set(phase, "npcLoopQuestion", new bool[0]);
            return phase;
        }

        private static NpcChatData Chat(NpcInteractionResult when, params string[] texts)
        {
            var chat = new NpcChatData();
            chat.SetInteractionReference(when);
            chat.SetDefaultData(new[] { Says(texts) });
            return chat;
        }

        /// <summary>What a town NPC says on each kind of meeting (ids of its npc.* section).</summary>
        private static NpcChatData[] Chats()
        {
            var first = new NpcChatData();
            first.SetInteractionReference(NpcInteractionResult.FirstMet);
            first.SetDefaultData(new[] { Says(new[] { "firstMet_0", "firstMet_1" }, new[] { "answer_0", "answer_1", "answer_2" }, new[] { "reply_0", "reply_1", "reply_2" }) });
            var chats = new List<NpcChatData>
            {
                first, Chat(NpcInteractionResult.JustFirstMet, "justMet"), Chat(NpcInteractionResult.DayAnswerMorning, "morning"),
                Chat(NpcInteractionResult.DayAnswerAfternoon, "afternoon"), Chat(NpcInteractionResult.DayAnswerNight, "night"),
                Chat(NpcInteractionResult.BirthdayGift_0, "gift_0"), Chat(NpcInteractionResult.BirthdayGift_1, "gift_1"),
                Chat(NpcInteractionResult.BirthdayGift_2, "gift_2"), Chat(NpcInteractionResult.DefaultWaiting, "waiting"),
                Chat(NpcInteractionResult.WeddingProposal_Yes, "weddingYes"), Chat(NpcInteractionResult.WeddingProposal_No, "weddingNo"),
                Chat(NpcInteractionResult.Event_TownFestival, "festival"), Chat(NpcInteractionResult.Event_WeddingCongrats, "weddingCongrats"),
                Chat(NpcInteractionResult.Married_Morning, "marriedMorning"), Chat(NpcInteractionResult.Married_Afternoon, "marriedAfternoon"),
                Chat(NpcInteractionResult.Married_Evening, "marriedEvening"), Chat(NpcInteractionResult.Married_Remembered, "marriedRemembered"),
            };
            for (int i = 0; i < 4; i++) chats.Add(Chat(NpcInteractionResult.BgChat_0 + i, "chat_" + i));
            return chats.ToArray();
        }

        #endregion

        #region Quests

        /// <summary>A quest phase with its fields set by name (the rest as the loader gives them).</summary>
        private static QuestDataPhase Phase(params (string field, object value)[] fields)
        {
            var phase = (QuestDataPhase)Host.NewSerialized(typeof(QuestDataPhase), null);
            foreach ((string field, object value) in fields) Kit.Set(phase, field, value);
            return phase;
        }

        /// <summary>
        /// A quest: its name code (ids &lt;code&gt;title and &lt;code&gt;&lt;phase&gt; of the quest section), kind, NPC (a side quest
        /// of an NPC also starts by talking to them; the player's own have none) and phases.
        /// </summary>
        private static QuestData Quest(int id, string code, QuestType type, CharacterIds npc, params QuestDataPhase[] phases) =>
            Kit.Asset<QuestData>(code, ("questId", id), ("questNameCode", code), ("questType", type), ("_npcId", npc), ("questPhases", phases));

        private static ItemDataQuantity[] Items(string nameId, int qty) => new[] { new ItemDataQuantity { TheItem = GameData.Item(nameId), Quantity = qty } };

        /// <summary>An NPC as a phase's target: it asks whether the player brought the items, and thanks or waits.</summary>
        private static QuestPhaseNpcAsTarget Asks(CharacterIds npc, string prefix, ItemDataQuantity[] items) => new QuestPhaseNpcAsTarget
        {
            NpcId = npc, TextIdOverallUse = prefix + "_missing", ItemsToDeliver = items,
            ChatAskingForItems = new[] { Says(new[] { prefix + "_ask" }, new[] { prefix + "_yes", prefix + "_no" }, new[] { prefix + "_thanks", prefix + "_later" }) },
        };

        /// <summary>
        /// The quests, their ids their places in the list: 0 the story (meet the elder: the last quest, which ends the game),
        /// 1 the old well (two walk-in zones), 2 the herbalist's herbs (talk, then bring 2 tomatoes), 3 the herbalist's
        /// order (an open quest by letter: bring a tomato), 4-9 the farm's first chores (collect, build, sow, water, sleep)
        /// and 5 the lookout (a scripted set piece). The story and the chores run from the start of a new game.
        /// </summary>
        private static void Quests(GameManager game)
        {
            var manager = Kit.Find<QuestManager>();
            var elder = new QuestPhaseNpcAsTarget { NpcId = CharacterIds.Elder, ChatAskingForItems = new NpcChatPhase[0], ItemsToDeliver = new ItemDataQuantity[0] };
            var herbalist = new QuestPhaseNpcAsTarget { NpcId = CharacterIds.Herbalist, ChatAskingForItems = new NpcChatPhase[0], ItemsToDeliver = new ItemDataQuantity[0] };
            CreationData plot = Kit.Get<CreationData[]>(game, "creationDataObjsList")?.FirstOrDefault(c => c.GetName == "cropPlot");
            QuestDataPhase Chore(string field, object value, int xp = 50, int farming = 20) => Phase((field, value),
                ("reward", new QuestPhaseReward { ItemsToReward = new ItemDataQuantity[0], XpGeneral = xp, SkillXpType = SkillType.Farming, SkillXpQty = farming }));
            QuestDataPhase Done() => Phase();

            var quests = new List<QuestData>
            {
                Quest(0, "story", QuestType.StoryQuest, CharacterIds.Elder,
                    Phase(("npcAsTarget", elder), ("completeWhenTalkToNpc", true)),
                    Phase(("npcAsTarget", elder), ("chatPhases", new[] { Says(new[] { "story_end_0", "story_end_1" }) }))),
                Quest(1, "oldWell", QuestType.SideQuest, CharacterIds.PlayerCharacter,
                    Phase(("onlyPlayerWillSpeak", true), ("chatPhases", new[] { Says(new[] { "oldWell_0" }) }),
                        ("reward", new QuestPhaseReward { ItemsToReward = new ItemDataQuantity[0], CoinsReward = 50, SkillXpType = SkillType.Exploration, SkillXpQty = 30 })),
                    Phase(("onlyPlayerWillSpeak", true), ("chatPhases", new[] { Says(new[] { "oldWell_1" }) }))),
                Quest(2, "herbs", QuestType.SideQuest, CharacterIds.Herbalist,
                    Phase(("npcAsTarget", Asks(CharacterIds.Herbalist, "herbs", Items("tomato", 2))), ("chatPhases", new[] { Says(new[] { "herbs_0", "herbs_1" }) }),
                        ("reward", new QuestPhaseReward { ItemsToReward = new ItemDataQuantity[0], CoinsReward = 100, XpGeneral = 60,
                            SkillXpType = SkillType.Social, NpcRelPoints = CharacterIds.Herbalist, RelPointsQty = 95 })),
                    Done()),
                Quest(3, "order", QuestType.OpenQuest, CharacterIds.Herbalist,
                    Phase(("npcAsTarget", Asks(CharacterIds.Herbalist, "order", Items("tomato", 1))), ("chatPhases", new[] { Says(new[] { "order_0" }) }),
                        ("reward", new QuestPhaseReward { ItemsToReward = new ItemDataQuantity[0], CoinsReward = 80, SkillXpType = SkillType.NoSkill }))),
                Quest(4, "harvest", QuestType.SideQuest, CharacterIds.PlayerCharacter,
                    Chore("_completeWhenInInventory", new QuestItemsToComplete { NormalItemsFromInventory = Items("tomato", 1) }, 350, 150), Done()),
                Quest(5, "lookout", QuestType.SideQuest, CharacterIds.PlayerCharacter,
                    Phase(("onlyPlayerWillSpeak", true), ("chatPhases", new[] { Says(new[] { "lookout_0", "lookout_1" }) }),
                        ("questPhasePrefab", new[] { Prefabs.LookoutSetPiece, Prefabs.CameraBackToPlayer })),
                    Phase(("onlyPlayerWillSpeak", true), ("chatPhases", new[] { Says(new[] { "lookout_2" }) }))),
                Quest(6, "newPlot", QuestType.SideQuest, CharacterIds.PlayerCharacter, Chore("_completeWhenYouBuildCreation", plot), Done()),
                Quest(7, "sowing", QuestType.SideQuest, CharacterIds.PlayerCharacter, Chore("_completeWhenDoInteraction", CharacterInteraction.PlantSeedsOrHarvest), Done()),
                Quest(8, "watering", QuestType.SideQuest, CharacterIds.PlayerCharacter, Chore("_completeCustomWaterCrop", true), Done()),
                Quest(9, "goodNight", QuestType.SideQuest, CharacterIds.PlayerCharacter, Chore("sleepToComplete", true), Done()),
            };
            Kit.Set(quests[2], "_interactionPhase", NpcInteractionResult.BgChat_0); // from the first chat of a later day on
            Kit.Set(manager, "questsList", quests);
            Kit.Set(manager, "_startingQuests", new[] { quests[0], quests[4], quests[6], quests[7], quests[8], quests[9] });
            Kit.Set(manager, "_questReqForCaptain", quests[0]);
            Kit.Set(manager, "_questReqForElder", quests[0]);
            Kit.Set(manager, "questInitialSpawnParent", Kit.Object("QuestsInitialSpawn").transform);
            Kit.Set(quests[1], "initialPrefabData", Prefabs.QuestTriggers("OldWellTriggers", quests[1], "OldWellTrigger", "OldWellBottomTrigger"));
            Kit.Set(quests[5], "initialPrefabData", Prefabs.QuestTriggers("LookoutTriggers", quests[5], "LookoutTrigger", "LookoutTopTrigger"));
            Place("LookoutRock").gameObject.AddComponent<BoxCollider>();
            // Open quests: their letters' places (one for each letter that can wait at once) and the letter box prop (id 139).
            Kit.Set(game, "questLetterSpawnPlaces", Enumerable.Range(0, 3).Select(i => Place("QuestLetterPlace" + i, StoryPlaces["Letters"] - new Vector3(0f, 0f, 3f * i))).ToArray());
            PropAt(139, Prefabs.Prop("QuestLetterBox", InteractionType.OpenQuestLetter, 139));
        }

        /// <summary>Puts a prop prefab at its id in the props list (ids are fixed by the game's code), keeping the others' entries.</summary>
        private static int PropAt(int id, GameObject prefab)
        {
            var props = Kit.Find<PropsManager>();
            var list = (Kit.Get<GameObject[]>(props, "listOfPropsPrefabs") ?? new GameObject[0]).ToList();
            if (id < 0) id = System.Math.Max(list.Count, 140);
            while (list.Count <= id) list.Add(null);
            list[id] = prefab;
            Kit.Set(props, "listOfPropsPrefabs", list.ToArray());
            Kit.Set(prefab.GetComponent<InteractionHandler>(), "prefabInstanceId", id);
            return id;
        }

        #endregion

        #region Letters, festivals, tutorials

        /// <summary>
        /// The elder's letters (day 1 and day 2 of the first year) at the mailbox, and the year's festivals: the town
        /// festival (the first day of the year, from 8h until 18h) and the player's wedding (its date the player picks).
        /// </summary>
        private static void LettersAndFestivals(GameManager game)
        {
            var events = Kit.Find<GameEventsManager>();
            MessageData Letter(int id, int day, string code)
            {
                MessageData letter = Kit.Asset<MessageData>(code, ("_messageId", id), ("_characterId", CharacterIds.Elder), ("_titleCode", code + "_title"),
                    ("_textCodes", new[] { code + "_0", code + "_1" }), ("DayToHappen", day));
                letter.PropIdReference = PropAt(-1, Prefabs.Letter(letter));
                return letter;
            }
            Kit.Set(events, "_listOfMessageData", new[] { Letter(0, 1, "letterWelcome"), Letter(1, 2, "letterFarm") });
            Kit.Set(events, "_messageSpawnPosition", Place("Mailbox"));

            var festival = Kit.Asset<GameEventData>("TownFestival", ("MonthToHappen", 1), ("DayToHappen", 1), ("HourToStart", 18),
                ("EventType", GameEventType.Event_TownFestival), ("NpcInteraction", NpcInteractionResult.Event_TownFestival));
            festival.PrefabToCreate = Prefabs.Festival(festival, false);
            var wedding = Kit.Asset<GameEventData>("Wedding", ("HourToStart", 18), ("EventType", GameEventType.Event_Wedding),
                ("NpcInteraction", NpcInteractionResult.Event_WeddingCongrats));
            wedding.PrefabToCreate = Prefabs.Festival(wedding, true);
            Kit.Set(events, "_gameEventsList", Kit.Asset<GameEventDataList>("GameEvents", ("EventsList", new[] { festival, wedding })));
            var prop = Object.Instantiate(Prefabs.Prop("FestivalEntrance", InteractionType.EventInteraction, -1), StoryPlaces["Festival"], Quaternion.identity);
            prop.name = "FestivalEntrance";
            Kit.Set(events, "_propForPlayerInteraction", prop);
            Kit.Set(game, "_marriedNpcSpawnPoint", Place("MarriedHome", StoryPlaces["Bed"] + new Vector3(0f, 0.5f, 2f)));
        }

        /// <summary>
        /// The comic tutorials (TutorialNewTypes order, two pages each) with the "press any key" prompts, the town's
        /// walk-in tutorial (TownQuests), and the tutorial messages' window.
        /// </summary>
        private static void Tutorials()
        {
            var system = Kit.Find<TutorialSystem>();
            int count = System.Enum.GetValues(typeof(TutorialNewTypes)).Length;
            var list = new TutorialSystemData[count];
            for (int i = 0; i < count; i++)
            {
                GameObject window = Kit.Object("TutorialWindow" + i, system.transform);
                list[i].MainWindow = window;
                list[i].WindowsToShow = Enumerable.Range(0, 2).Select(p =>
                {
                    var page = Kit.Add<TMPro.TextMeshProUGUI>("TutorialPage", window.transform);
                    page.text = (TutorialNewTypes)i + " " + (p + 1) + "/2";
                    return page.gameObject;
                }).ToArray();
            }
            Kit.Set(system, "_tutorialSystemDataList", list);
            var press = Kit.Add<TMPro.TextMeshProUGUI>("TutorialPressAnyKey", system.transform);
            press.text = "Press any key";
            press.gameObject.SetActive(false);
            Kit.Set(system, "_textToPressBtn", press.gameObject);
            Kit.Set(Zone<TutorialSystemTrigger>("TownTutorialTrigger"), "_tutorialIdToCall", (int)TutorialNewTypes.TownQuests);
            Kit.Set(Kit.Find<TutorialManager>(), "tutorialMsgPrefab", Prefabs.TutorialMessage);
        }

        #endregion
    }
}
