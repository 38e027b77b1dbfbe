using UnityEngine;

namespace MyScripts.GameCore
{
    /// <summary>
    /// Serializable so Unity can edit and store it in inspector fields. Alias is a label for
    /// telling entries apart there.
    /// </summary>
    [System.Serializable]
    public struct GroundTypeAudio
    {
        [Tooltip("Give a name to separate.")] public string alias;
        // Player foot steps
        public AudioClip footStep;
        public AudioClip fallLand;
    }

    public enum InsectId
    {
        /// <summary>
        /// Implicit values run from ant = 0 to spider = 12.
        /// </summary>
        ant, bee, beetle, butterfly, cicada, cricket, dragonfly, grassHopper, ladybug, mantis, scorpion, snail, spider
    }

    public enum InteractionType
    {
        // No interactions with Player
        NoInteraction = 0,

        // Get resources by interacting 
        ResourceTreasures, ResourceGrass, ResourceTree, ResourceStone, ResourcePlants, ResourceOrganic,
        
        // Get item directly
        GetItemDirectly,
        
        // Open nearby object
        DoorOrGate,

        // Sleeping action
        BedToSleep,

        // Get on crop
        CropInteraction,

        // Talk interaction
        StartChat,

        // Interact with props as enemies
        PropAsEnemy,

        // Sit in props
        SitInteraction,

        // Generator interaction
        PowerGenerator,

        // Open vehicles
        VehicleLandCheck,

        // Storages
        Storage,

        // Crafting checking
        Crafting,

        // Open Quest letter
        OpenQuestLetter,

        // Open Animal Stable building
        AnimalBuilding,

        // Milk or get items from animal prop
        MilkingStanchion,

        // Shop building
        ShopBuilding,

        // Sailing - Checking port and ask for go
        SailFromDocks,

        // Create item manually in prop objects (only items that don't need a crafting skill)
        ItemCreationFromProp,

        // Garage interaction
        Garage,

        // Events (win prizes)
        EventInteraction,

        // Fishing - Checking spot
        FishingSpot,

        // Treasure plate checking
        TreasurePlace,

        // Interaction with a Pedestal Prop
        PedestalProp,

        // Check if there's a empty rental house
        StaffHouse,

        // Interaction with a house upgrade
        HouseUpgrade,

        // Check if there's a empty rental house
        VacancyHouse,

        // Sail from airship
        SailFromAirship,

        // Check if prop object has sprinkler type function (water and deliver prize)
        SprinklerType,

        // Wardrobe customization
        WardrobeInteraction,

        // Rebase player main house
        PlayerHouseRebase,

        // Bank ATM
        BankingAtm,

        // Pet prop interaction
        PetBuilding,

        // Pet animal standing (stand and move)
        PetAnimal_Standing,

        // Pet animal crouched (crouch and stay)
        PetAnimal_Crouched
    }

    public enum ItemSubType
    {
        Default = 0, Mineral, Seed, PlantBased, WoodBased
    }

    public enum ItemType
    {
        Junk = 0, Food, Drink, Medicine, Material, Insect, Treasure, Tool, Weapon, Goods,
        Hat, Clothes, Boots, Bag, Accessory, Special, None = 99,
        /// <summary>
        /// Misc shares value 0 with Junk, so the two names compare equal and a switch can list only
        /// one of them. None is pinned at 99, so adding types before it leaves its value unchanged.
        /// </summary>
        Misc = Junk
    }

    public enum KickStarterPledge
    {
        // Editor monitor functions only (doesn't mean these pledges)
        SurveyMultiTool = -1,

        // Minium required (initial pledges)
        None = 0,
        Tourist, // If paid at least 1 dollar
        Islander, // If paid for it from 5 to 11 dollars
        Traveler, // If paid for it from 19 dollars and above

        // Bonus pledges (must have at least one of the initial above)
        PartyLeader, Hypebeast, Strategist, TheEliteGardener,
        TheLandLord, Freeman, PirateCaptain, AnimalExpert,
        RenownedCaptain,
        Outsider = None
    }

    public enum NpcAction
    {
        None = 0, WalkingAround, ChatWithAnotherNpc, Eating, Drinking, ChattingWithPlayer, Sleeping, NpcWorking
    }

    // Define category name (localized with languages)
    public enum NpcInteractionResult
    {
        // Process result
        NoResult = 0,

        // Regular chats
        FirstMet, JustFirstMet, DayAnswerMorning, DayAnswerAfternoon, DayAnswerNight, 
        BirthdayGift_0, BirthdayGift_1, BirthdayGift_2, DefaultWaiting,

        // Bg chats (between npcs) 
        BgChat_0, BgChat_1, BgChat_2, BgChat_3, BgChat_4, BgChat_5, BgChat_6, BgChat_7,
        BgChat_8, BgChat_9, BgChat_10, BgChat_11, BgChat_12, BgChat_13, BgChat_14, BgChat_15,
        BgChat_16, BgChat_17, BgChat_18, BgChat_19, BgChat_20, BgChat_21, BgChat_22, BgChat_23,
        BgChat_24, BgChat_25, BgChat_26, BgChat_27, BgChat_28, BgChat_29,
        Event_OceanDay, Event_Halloween, Event_TownAnniversary, Event_TownFestival,
        Event_Christmas, Event_NewYear,

        // Wedding date special chats phase
        WeddingProposal_No, WeddingProposal_Yes, Event_WeddingCongrats, Event_WeddingIsMarried,

        // Wedding married
        Married_Morning, Married_Afternoon, Married_Evening, Married_GiftToPlayer, Married_Remembered,
        
        // Quest special talks
        Quest_AskForItems = 90,
        /// <summary>
        /// Null is another name for NoResult (0). Counting on from NoResult, the implicit values
        /// end at Married_Remembered = 54. That leaves 55 to 89 free for new chat entries before
        /// the fixed Quest_AskForItems = 90. Dialogue_3 is pinned at 91.
        /// </summary>
        Null = NoResult, Dialogue_3 = 91
    }

    public enum NpcRelationAnswer
    {
        /// <summary>
        /// Values are explicit and signed: Negative is the opposite of Positive, around Neutral at
        /// 0.
        /// </summary>
        Neutral = 0, Positive = 2, Negative = -2
    }

    /// <summary>
    /// Enum to use region for onlines (sfs will hold two enums to fit properly abroad)
    /// </summary>
    public enum OnlineRegion
    {
        all = 0, us = 1, sa = 2, ru = 3, eu = 4, asia = 5, india = 6, kr = 7, jp = 8, au = 9,
        /// <summary>
        /// Asia (10) and asia (5) are separate members that differ only in case. Name lookups must
        /// stay case-sensitive to tell them apart.
        /// </summary>
        Asia = 10
    }

    public enum PetId
    {
        /// <summary>
        /// Each baby value is odd and its adult form is the next integer, e.g. DogA_Baby = 1 and
        /// DogA_Adult = 2.
        /// </summary>
        None = 0,

        // Dogs
        DogA_Baby = 1,
        DogA_Adult = 2,

        // Cats
        CatA_Baby = 3,
        CatA_Adult = 4
    }

    /// <summary>
    /// Player buffs only.
    /// </summary>
    public enum PlayerBuffs
    {
        Poisoned = 0, Hungry, Thirsty, Tired, WellFed, WellRested,
        /// <summary>
        /// Sick is another name for Poisoned; both are 0.
        /// </summary>
        Sick = Poisoned
    }

    /// <summary>
    /// Player stats (to be shown to players).
    /// </summary>
    public enum PlayerStat
    {
        PlacesDiscovered = 0, CavesFound, BoatTravels, LettersFound, TreasuresFound,
        QuestsFinished, TimesFainted, TouristsRecord, FestivalsVisited, FestivalsHeld,
        ItemsHarvested, ItemsSold, ItemsCrafted, FishCaught,
        PiratesDefeated, CreaturesDefeated
    }

    public enum QuestType
    {
        StoryQuest = 0, SideQuest, OpenQuest
    }

    /// <summary>
    /// Scene Ambient type
    /// </summary>
    public enum SceneAmbientType
    {
        Outdoor = 0, IndoorHouse, IndoorCave
    }

    /// <summary>
    /// Scene ground type
    /// </summary>
    public enum SceneGroundType
    {
        Dirt = 0, Road, Grass, Stone, Sand, Water, TreeGrass, GrassDestroyed, 
        FarmGround, Wood, Metal, Snow,
        
        // Ground that will setup a default order between terrain and props
        Terrain
    }

    /// <summary>
    /// Season reference
    /// </summary>
    public enum Season
    {
        Spring = 0, Summer, Fall, Winter
    }

    public enum SkillType
    {
        Farming = 0, Mining, Foraging, Cooking, Fishing, Exploration, Combat,
        /// <summary>
        /// NoSkill is last with value 10, so a skill added before it changes its number.
        /// </summary>
        Social, Electronics, Crafting, NoSkill
    }

    public enum StaffAction
    {
        WalkingRandomly = 0, Sleep
    }

    /// <summary>
    /// Available types of staff to manage via the UI
    /// </summary>
    public enum StaffType
    {
        Housekeeper = 0, ShopWorker
    }

    public enum TouristAction
    {
        WalkingRandomly = 0, GoingToStore, GoingHome, GoingToDecoration, GoingToRelax,
        Relaxing, InspectingItem, WaitingForSeller, EnjoyingEvent
    }

    /// <summary>
    /// Can be used to list just for reference.
    /// </summary>
    public enum TutorialType
    {
        None = 0, Tab_Quests, Tab_Stats, Tab_Inventory, Tab_Skills, Tab_Messages, Tab_Map,
        Tab_Calendar, Tab_Diary, Tab_Npcs, Tab_Finance, Items_Hammer, Items_Axe, Items_Pickaxe,
        Items_Shovel, Items_WaterCan, Items_Food, Items_Drink, Region_PlayerIsland, StaffSystem,
        /// <summary>
        /// Values are implicit, so inserting a member shifts every later one, up to DoNotSave (20).
        /// Any stored integer would then name a different tutorial.
        /// </summary>
        DoNotSave
    }

    /// <summary>
    /// Vehicle avaialble so far
    /// </summary>
    public enum VehicleType
    {
        Boat = 0, Bicycle, Scooter, Quadricycle,
        /// <summary>
        /// BOAT_VEHICLE is another name for Boat (0); AIR_BALLOON takes 4.
        /// </summary>
        AIR_BALLOON, BOAT_VEHICLE = Boat
    }

    /// <summary>
    /// World scenes and points
    /// </summary>
    public enum WorldScenesAndPoints
    {
        // Island Maluhia
        PlayerIsland = 0, TownMaluhia, IslandOfSix,

        // Regions
        Island1, Island2, Island3, Island4, Island5, Island6,
        Island7, Island8, Island9, Island10, Island11, Island12, Island13,
        /// <summary>
        /// IsabellaIsland is another name for PlayerIsland (0); Island13 ends the list at 15.
        /// </summary>
        IsabellaIsland = PlayerIsland
    }
}
