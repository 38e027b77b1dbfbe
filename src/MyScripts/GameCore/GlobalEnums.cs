namespace MyScripts.GameCore
{
    /// <summary>
    /// Numbers are explicit and grouped: 47 to 49, 51 and 54 to 59 are unused, so new states fit
    /// into a group without renumbering others.
    /// </summary>
    public enum GameState
    {
        NotPlaying = 0,
        Playing = 1,
        InGamePaused = 2,
        QuestsMode = 3,
        StatsMode = 4,
        InventoryMode = 5,
        SkillsMode = 6,
        MessagesMode = 7,
        MapMode = 8,
        CalendarMode = 9,
        DiaryMode = 10,
        RelationshipMode = 11,
        FinanceMode = 12,
        RunningQuest = 13,
        RunningPropChat = 14,
        RunningNpcChat = 15,
        RunningAction = 16,
        GoingInsideOrOutside = 17,
        SleepMode = 18,
        LoadingSubMaps = 19,
        CreationMode = 20,
        CreationBuild = 21,
        CheckingStorage = 22,
        CraftingMode = 23,
        TutorialVisible = 24,
        ChatTrade = 25,
        TradingItems = 26,
        TradingVehicles = 27,
        AnimalOptions = 28,
        AnimalPetting = 29,
        CheckingShop = 30,
        SailingMenu = 31,
        PlayerSailing = 32,
        CheckingCamp = 33,
        FishingMode = 34,
        PedestalWindow = 35,
        HouseUpgradeWindow = 36,
        StaffWindowMode = 37,
        PetOptions = 38,
        CatalogueWindow = 39,
        GameEventPrepare = 40,
        GameEventFinishing = 41,
        WardrobeChecking = 42,
        InNewTutorial = 43,
        WeddingCheckWindow = 44, // Used by marry/dating npcs to ask the player a question if will they marry
        WeddingCalendarWindow = 45, // This gameState manages the calendar window but for the wedding only
        BankingWindow = 46,
        // End of Default
        PlayerFainted = 50,
        // Special GameState ones 
        DebugMode = 52, // Used for debug purpose only
        EndGame = 53, // Used for end game purpose only (no one knows about)
        // Online GameState
        Online_PreparingGame = 60, // Used when online and the other player is running tasks.
        Online_WaitingQuestFeedback = 61, // Used only to wait for feedback from other players to finish quests async
        Online_WaitingTreasureFeedback = 62, // Used only to wait for feedback from other players to finish treasures async
        Loading = 63
    }

    /// <summary>
    /// Order and names both matter. AchievementsManager casts array indexes to this enum and builds
    /// PlayerPrefs keys from the names. Inserting a value shifts every later index, and renaming
    /// one orphans its saved flag. Add new values at the end and grow _achievementsList to match,
    /// which has 50 values now.
    /// </summary>
    public enum AchievementId
    {
        // Character talks
        Elder_talk,

        // Best Skills
        Farming_top, Mining_top, Foraging_top, Cooking_top, Fishing_top, Exploration_top, Combat_top,
        Social_top, Electronics_top, Crafting_top, Skills_top,

        // New Achievements
        The_Herbalist, Monster_hunter, Millionaire,

        // Region
        Grey_Rocks, Wood_Alley, Island_Six,
        Blue_Shell, Sand_Cliffs, Golem_Eye,
        Forever_Ruins, Golden_Swamp, Shard_Cliffs, Mountain_Island,
        Green_Valley, All_Island, Pirate_Boss,

        // Building Achievements
        Creator, Busy_life, Entomologist, Ichthyologist, All_crops, All_NPC, Smooth_talker,
        Bigger_is_better, Sweet_Home, Marry_me,

        // Explorer achievements
        Full_story,
        Abandoned_house,
        Treasure_hunter,
        CEO,
        The_historian,

        // Vehicle
        Vehicles,
        Alina_map,
        All_done,
        Megapolis,

        // New ach BN01
        Dungeon_crawler,
        Live_island, Key_of_elements
    }
    /// <summary>
    /// None is 0, so a default value means no animal.
    /// </summary>
    public enum AnimalIds
    {
        None = 0,

        // Big animals
        Chick = 1, Chicken = 2, Calf = 3, Cow = 4, Piglet = 5, Pig = 6, Lamb = 7, Sheep = 8
    }

    public enum BuildConnectionType
    {
        /// <summary>
        /// Only NoConnection is fixed; the rest take 1 to 3.
        /// </summary>
        NoConnection = 0, Crop, Road, Fence
    }

    /// <summary>
    /// Characters id
    /// </summary>
    public enum CharacterIds
    {
        // Player main
        PlayerCharacter = 0,

        // Main characters
        Trader, Herbalist, Witch, Mechanic, Elder, Captain, Beggar, Doctor,
        Professor, StudentFemale, StudentMale,

        // Secondary characters
        Guard, PubOwner, Fisherman, Artist, Pilot,

        // Player parent couple
        PlayerParents,
        /// <summary>
        /// None is 21 here, not 0, so default(CharacterIds) is PlayerCharacter, not None.
        /// </summary>
        P1, GoToGym, CashRegister, None,
        /// <summary>
        /// Both are aliases of 0, and ToString on a value shared by several names may return any of
        /// them.
        /// </summary>
        Player = PlayerCharacter, PlayerSelf = PlayerCharacter
    }

    public enum CharacterInteraction
    {
        None = 0, ChatWithMyself, ShakingTree, InteractingWithGround, Eating, Drinking, GettingItem,
        OpenCloseObject, Sleeping, PlantSeedsOrHarvest, CollectingWater, Fainted, StorageChecking,
        CraftingChecking, ActivateOpenQuest, PowerGeneratorCheck, AnimalPropChecking, MilkStanchionCall,
        ShopInteraction, BoatInteraction, PropItemCreationCheck, IntroAnimation, GarageCheck, EventCheck,
        Fishing, TreasureCheck, PedestalCheck, InteractingWithTreasure, CheckingHouseUpgrade,
        CheckingStaffHouse, CheckingVacancyHouse, CheckingSailFromAirship, CheckingWardrobe,
        RebasingPlayerHouse, CheckingATM, PetPropChecking, PetAnimal_Stand, PetAnimal_Crouch
    }

    /// <summary>
    /// Color types
    /// </summary>
    public enum ColorTypes
    {
        // Primary colors
        White = 0, Yellow, // Secondary colors
        Black, Brown, Green, // Secondary colors
        Blue, Red, // Other
        Purple, Pink
    }

    public enum CreationMainType
    {
        Workstations = 0, Resources, Farming, // Midle section
        Decoration, Shops, Staff, // Right side
        Vehicles, Essentials, Pets // Left side
    }

    public enum CreationRegion
    {
        CantBuild = 0, InteriorEnabled, ExteriorEnabled, AnyRegionEnabled
    }

    public enum CreatureAction
    {
        None = 0, InteractingWithPlayer, Sleeping, GoingToMilkingStanchion, 
        PursuingPlayer, AttackingPlayer,
        /// <summary>
        /// Walking aliases None (0), so a walking creature and an idle one hold the same value.
        /// </summary>
        Walking = None
    }

    /// <summary>
    /// Numbered implicitly from 0, so inserting a value shifts every later id.
    /// </summary>
    public enum CreatureEnemyId
    {
        // Tier 1
        SpikyCrab = 0, WildBoar, Bat, CaveWorm,

        // Tier 2
        GhostPirate_A, GhostPirate_B, GhostPirate_C, // Pirate Swamp
        TrollSwamp, TrollMountains, TrollElite, // Troll Mountains
        DeadHunter_A, DeadHunter_B, DeadHunter_C, // Hunter Cave
        DarkPhantom_A, DarkPhantom_B, DarkPhantom_C, // Dark Cavern

        // Tier 3
        AncientSpider_A, AncientSpider_B, AncientSpider_C, // Spider Ruins
        AncientTotem_A, AncientTotem_B, AncientTotem_C, // Totem Wall
        AncientGolem_A, AncientGolem_B, AncientGolem_C, // Golem Trap
        AncientGuard_A, AncientGuard_B, AncientGuard_C, // Guard Treasure
        Pirate_A, Pirate_B, Pirate_C, // Pirate Island - General
        Pirate_D, Pirate_E, Pirate_F, // Pirate Island - Elites
        PirateBoss_A, PirateBoss_B, PirateBoss_C, // Pirate Island - Boss
    }

    /// <summary>
    /// Starts at 1, so default(CreatureLevel) is 0 and matches no named level.
    /// </summary>
    public enum CreatureLevel { Level1 = 1, Level2, Level3 }

    public enum DiaryEntryId
    {
        // First time experiencing these 
        diary_firstCrop, diary_firstAnimal, diary_firstCave, diary_firstHillView,
        diary_firstShop, diary_firstVehicle, diary_firstYear,
        
        // When meet NPCs 
        diary_metTrader, diary_metHerbalist, diary_metWitch, diary_metMechanic,
        diary_metElder, diary_metCaptain, diary_metBeggar, diary_metDoctor, diary_metProfessor,
        diary_metStudentFemale, diary_metStudentMale,
        diary_metGuard, diary_metPubOwner, diary_metFisherman, diary_metArtist,
        
        // Miscellaneous
        diary_firstTimeNearBoat, diary_firstTimeDead, diary_firstTimeAtTheTown,
        diary_islandOfSix, // Maluhia Town special description
        diary_Event_Halloween, diary_Event_OceanDay, diary_Event_TownAnniversary, diary_Event_TownFestival,
        diary_Event_NewYear, diary_Event_Christmas,
        diary_metPilot, diary_playerWeddingNpc
    }

    public enum ElementalType
    {
        Normal, Fire, Frost, Thunder
    }

    public enum EnvAnimalId
    {
        // Small
        Frog = 0,
        Bird, Seagull,

        // Insects
        Insect_ant, Insect_bee, Insect_beetle, Insect_butterfly, Insect_cicada,
        Insect_cricket, Insect_dragonfly, Insect_grassHopper, Insect_ladybug,
        Insect_mantis, Insect_scorpion, Insect_snail, Insect_spider
    }

    /// <summary>
    /// Faces / Expressions
    /// </summary>
    public enum FaceTextureOrder
    {
        /// <summary>
        /// None sits at 99, apart from the run 0 to 4.
        /// </summary>
        Normal = 0, Closed, Happy, Sad, Angry, None = 99
    }

    public enum FinanceTransaction
    {
        IncomeShops = 0, IncomeRents, IncomeMisc,
        DebitStaff, DebitTaxes, DebitMisc,
        /// <summary>
        /// Staff is another name for DebitStaff, not a separate category.
        /// </summary>
        Staff = DebitStaff
    }

    /// <summary>
    /// Names double as PlayerPrefs keys in AchievementsManager, so renaming one leaves old saved
    /// keys behind.
    /// </summary>
    public enum GameEventType
    {
        Event_NpcBirthday = 0,
        Event_Halloween,
        Event_OceanDay,
        Event_TownAnniversary,
        Event_TownFestival,
        Event_Christmas,
        Event_NewYear,
        Event_Wedding,
        None
    }

    public enum GameMode
    {
        easy_explorer, normal_adventurer
    }

    public enum GiftPackageType
    {
        notGift = 0,
        gift_candy,
        gift_toy,
        gift_clothes,
        gift_flowers,
        /// <summary>
        /// Both aliases equal notGift (0), which is also the default value.
        /// </summary>
        None = notGift, NeitherLikeNorDislike = notGift
    }
}
