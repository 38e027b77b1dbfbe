using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Rewired;
using Photon.Pun;
using Random = UnityEngine.Random;
using Cinemachine;
using MyScripts.GameCore;
using MyScripts.Utilities;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.Vehicles;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using Steamworks;
using UnityEngine.SceneManagement;
using Image = UnityEngine.UI.Image;
using Photon.Realtime;


namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        #region UI Data

        [Header("======== SCROLLS for MOUSE")]
        [Tooltip("Add here all scrollbars so we can change them with mouse scroll")]
        [SerializeField] private Scrollbar[] _uiScrollBars;
        #region Catalogue Museum Data
        [Header("======== CATALOGUE MUSEUM")]
        [SerializeField] private GameObject _uiCatalogueBtnPrefab;
        [SerializeField] private Transform _uiCatalogueParent;
        [SerializeField] private Button _uiPreviousCataloguePageButton;
        [SerializeField] private Button _uiNextCataloguePageButton;
        [Tooltip("IT will auto fill, do not edit in Editor.")]
        [SerializeField] private UiCatalogueHandler[] _uiCatalogueHandlers;
        #endregion
        #region Catalogue Selection Data
        [Header("======== CATALOGUE SELECTION")]
        [Tooltip("This needs to be the same order and ID from the pedestals in PlayerIsland map. I have to do this way for now to be easier to test and avoid other bugs.")]
        [SerializeField] private ItemData[] _catalogueItemsAvailable;
        [SerializeField] private TextMeshProUGUI _uiCatalogueItemName;
        [SerializeField] private TextMeshProUGUI _uiCatalogueItemDescription;
        [SerializeField] private TextMeshProUGUI _uiCataloguePagesCount;
        [SerializeField, ReadOnly] private int _catalogueLastPage;
        [SerializeField, ReadOnly] private int _catalogueTotalPages;
        #endregion
        #region Banking Data
        [Header("======== BANKING")]
        [SerializeField] private GameObject _uiBankingWindow;
        [SerializeField] private TextMeshProUGUI _uiBankingPlayerCoins;
        [SerializeField] private TextMeshProUGUI _uiBankingStoredCoins;
        [SerializeField] private TextMeshProUGUI _uiBankingInterest;
        [SerializeField] private Button _uiBankingDepositBtn;
        [SerializeField] private Button _uiBankingWithdrawBtn;
        [SerializeField] private GameObject _uiBankingCheckWindow;
        [SerializeField] private TextMeshProUGUI _uiBankingCheckTitle;
        [SerializeField] private TextMeshProUGUI _uiBankingAmountCheck;
        [SerializeField] private Slider _uiBankingSlider;
        [Tooltip("0 = deposit, 1 = withdraw")] [SerializeField, ReadOnly] private int _bankingMode;
        #endregion
        #region Weddings Data
        [Header("======== WEDDING")]
        [SerializeField] private GameObject _uiWeddingWindow;
        [SerializeField] private GameObject _uiWeddingCalendar;
        [SerializeField] private GameObject _uiWeddingBtnPrefab;
        [SerializeField] private Transform _uiWeddingParent;
        [Tooltip("IT will auto fill, do not edit in Editor.")] [SerializeField] private UiCalendarHandler[] _uiWeddingCalendarHandlers;
        [SerializeField] private TextMeshProUGUI _uiWeddingEventName;
        [SerializeField] private TextMeshProUGUI _uiWeddingEventDescription;
        [SerializeField] private Image _uiWeddingEventPicture;
        [SerializeField] private Button _uiWeddingDateConfirmBtn;
        [SerializeField, ReadOnly] private int _weddingDaySelected;
        [SerializeField, ReadOnly] private int _weddingMonthSelected;
        #endregion
        #region UI World Map Data
        [Header("======== WORLD MAP")]
        [SerializeField] private Transform _uiMapCameraParent;
        [SerializeField] private Camera _uiMapCamera;
        [SerializeField] private Vector3 _uiMapCameraOriginPos;
        [SerializeField] private GameObject _uiMapZoomInBtn;
        [SerializeField] private GameObject _uiMapZoomOutBtn;
        private bool _worldMapShouldZoomIn;
        #endregion
        #region UI Drop Coins Data
        [Header("======== DROP COINS")]
        [SerializeField] private GameObject _uiDropCoinsWindow;
        [SerializeField] private TextMeshProUGUI _uiDropCoinsPlayer;
        [SerializeField] private TextMeshProUGUI _uiDropCoinsToDrop;
        [SerializeField] private Slider _uiDropCoinsSlider;
        #endregion

        [Header("======== END GAME UI")]
        [SerializeField] private GameObject _uiEndGameWindow;
        
        [Header("======== BASE DATA")]
        [SerializeField] private MainMenu _mainMenu;
        [SerializeField] private GameObject uiCanvasParent;
        [SerializeField] private GameEventsManager _gameEventsManager;
        [SerializeField] private GameObject _uiBuildHereWindow;
        
        [Header("======== OTHER UI DATA")]
        [SerializeField] private GameObject uiPlayerHudWindow;
        [SerializeField] private GameObject uiQuickSlotsWindow;
        [SerializeField] private GameObject uiPlayerMenusWindow;
        [SerializeField] private GameObject uiChatWindow;
        [SerializeField] private GameObject uiQuestsWindow;
        [SerializeField] private GameObject uiStatsWindow;
        [SerializeField] private GameObject uiInventoryWindow;
        [SerializeField] private GameObject uiSkillsWindow;
        [SerializeField] private GameObject uiMessagesWindow;
        [SerializeField] private GameObject uiMapWindow;
        [SerializeField] private GameObject uiCalendarWindow;
        [SerializeField] private GameObject uiDiaryWindow;
        [SerializeField] private GameObject uiRelationshipsWindow;
        [SerializeField] private GameObject uiFinanceWindow;
        [SerializeField] private GameObject _uiStaffWindow;
        [SerializeField] private GameObject _uiCatalogueWindow;
        
        //Player menu ui buttons that will have the visual select when clicking on it.
        [SerializeField] private UiButtonAnimator[] topMenuButtons;
        [SerializeField] private TextMeshProUGUI sceneLoadingText;
        [SerializeField] private GameObject sceneLoadingBg;
        [SerializeField] private GameObject movingInOrOutBg;
        [SerializeField] private Image movingInOrOutImg;

        [SerializeField, ReadOnly] private ItemSaveData lastSavedItemSelected;
        [SerializeField, ReadOnly] private ItemData _lastItemSelectedInv;
        private Color moveLoadColor;
        private float moveLoadColorAlpha;
        private UiItemDetails _lastItemDetails;
        private int _lastFinanceWindowOpened;
        
        #region Diary Data
        [Header("======== DIARY")]
        [SerializeField] private TextMeshProUGUI _diaryText;
        [SerializeField] private RawImage _diaryImg;
        private int _lastDiaryOrder;
        private DiaryData _currentDiaryData;
        #endregion
        #region Fishing Data
        [Header("======== FISHING")]
        [SerializeField] private GameObject _uiFishingCanvas;
        [SerializeField] private Image _uiFishingBar;
        [SerializeField] private GameObject _uiFishingHitAlert;
        #endregion
        #region Pedestal System Data
        [Header("======== PEDESTAL SYSTEM")]
        [SerializeField] private GameObject _uiPedestalWindow;
        #endregion
        #region Game Event System Data
        [Header("======== GAME EVENT")]
        [SerializeField] private GameObject _uiGameEventPrompt;
        #endregion
        #region UI Staff Data
        [Header("======== STAFF")]
        [SerializeField] private UiStaffData _uiStaffData;
        [SerializeField] private GameObject _uiFinanceStaffWindow;
        #endregion
        #region UI Finance Data
        [Header("======== FINANCE")]
        [SerializeField] private UiFinanceData uiFinanceData;

        #endregion
        
        #region UI Sailing Data
        [Header("======== SAILING")] 
        [SerializeField] private GameObject uiSailingWindow;
        [Tooltip("The buttons for the player to choose.")]
        [SerializeField] private GameObject[] uiSailingDestinations;
        [SerializeField] private GameObject _uiSailingAirshipDestination;
        [SerializeField] private GameObject _uiSailingAirshipBackHome;
        [SerializeField] private GameObject uiSailingMsgBg;
        [SerializeField] private GameObject _uiSailingForBoat;
        [SerializeField] private GameObject _uiSailingForAirship;
        [SerializeField] private GameObject _uiSailingFuelBtn;
        [SerializeField] private GameObject _uiSailingRepairBtn;
        [SerializeField] private TextMeshProUGUI uiSailingMsgText;
        [SerializeField] private TextMeshProUGUI uiSailingBoatFuel;
        [SerializeField] private TextMeshProUGUI uiSailingBoatResistance;
        [SerializeField] private GameObject uiSailingDestinyWindow;
        [SerializeField] private TextMeshProUGUI uiSailingDestinyFuel;
        [SerializeField] private TextMeshProUGUI uiSailingDestinyAttrition;
        [SerializeField] private TextMeshProUGUI uiSailingDestinyName;
        [SerializeField] private TextMeshProUGUI uiSailingDestinyNameAirship;
        [SerializeField] private TextMeshProUGUI uiSailingAirshipCoins;
        [Tooltip("The button to travel.")]
        [SerializeField] private Button uiSailingDestinyTravelBtn;
        [SerializeField, ReadOnly] private VehicleSaveData tempSavedVehicle;
        [SerializeField, ReadOnly] private int sailingTempMapId;
        private bool _isAirshipSailing;
        #endregion


        #region UI Shop Data

        [Header("======== SHOP")]
        [SerializeField] private GameObject uiShopWindow;

        [SerializeField] private GameObject uiShopDetailsWindow;

        [SerializeField] private GameObject uiShopItemsWindow;

        [SerializeField] private GameObject uiShopItemDetailsWindow;

        [Tooltip("Prefab to be created to create the list of items")]
        [SerializeField] private GameObject uiShopItemPrefab;

        [Tooltip("UI for Coins available to collect")]
        [SerializeField] private TextMeshProUGUI uiShopCoinsToCollect;

        [Tooltip("Button to collect coins")]
        [SerializeField] private Button uiShopCoinsButton;

        [Tooltip("Buttons for top menu")]
        [SerializeField] private UiButtonAnimator[] uiShopMenuButton;

        [Tooltip("Img background from buttons for shop icons")]
        [SerializeField] private GameObject[] uiShopIconsSelectOptions;

        [Tooltip("Img background from buttons for shop colors")]
        [SerializeField] private GameObject[] uiShopColorsSelectOptions;

        [Tooltip("Img background from buttons for shop close or open.")]
        [SerializeField] private GameObject uiShopCloseToggle;

        [Tooltip("Img background from buttons for shop close or open.")]
        [SerializeField] private GameObject uiShopOpenToggle;

        [Tooltip("Img background from buttons for shop colors")]
        [SerializeField] private Image[] uiShopColorsImg;

        [Tooltip("Where should the inventory list be created?")]
        [SerializeField]
        private Transform uiShopInventoryParent;
        [Tooltip("Where should the chest/refrigerator list be created?")]
        [SerializeField]
        private Transform uiShopChestParent;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the inventory list.")]
        [SerializeField, ReadOnly] private Button[] uiShopInventoryItems;
        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the chest/refrigerator list.")]
        [SerializeField, ReadOnly] private Button[] uiShopChestItems;

        [Tooltip("Handle all details data for an item from storage selected. Note that drop, use, etc, buttons are there just to make the existing functions to work, because they have no use here.")]
        [SerializeField] private UiItemDetails uiShopDetailsData;

        [SerializeField] private TextMeshProUGUI uiShopInvBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiShopInvBagLevelMax;
        [SerializeField] private TextMeshProUGUI uiShopChestBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiShopChestBagLevelMax;

        [SerializeField] private GameObject uiShopAddToInventoryButton;
        [SerializeField] private GameObject uiShopAddToChestButton;
        [SerializeField] private GameObject uiShopAddToInventoryButtonAll;
        [SerializeField] private GameObject uiShopAddToChestButtonAll;
        
        [SerializeField] private Button[] uiShopColorButtons;

        [SerializeField] private Button uiShopOpenButton;
        [SerializeField] private Button uiShopCloseButton;

        [SerializeField] private GameObject _uiPopupManagementShopItem;

        private UiItemHandler[] uiShopInventoryHandlers;
        private UiItemHandler[] uiShopChestHandlers;
        private UiShopStaffHandler[] uiShopStaffHandlers;
        private int lastShopInvItemIdSelected;
        private int lastShopChestItemIdSelected;
        private int lastShopStaffIdSelected;
        private Animator uiShopOpenAnimator;
        private Animator uiShopCloseAnimator;

        #endregion

        #region UI Vehicles Data

        [Header("======== VEHICLES")]
        [SerializeField] private GameObject _uiVehicleHudWindow;
        [SerializeField] private RectTransform _uiVehicleRepairBar;
        [SerializeField] private GameObject _uiVehicleFuelWindow;
        [SerializeField] private RectTransform _uiVehicleFuelBar;
        [SerializeField] private TextMeshProUGUI _uiVehicleRepairTxt;
        [SerializeField] private TextMeshProUGUI _uiVehicleFuelTxt;

            
        private VehicleSaveData _temporaryVehicleSaveData;

        #endregion

        #region UI Animal HOUSE Data

        [Header("======== ANIMALS")]
        [SerializeField]
        private GameObject uiAnimalOptionsWindow;
        [SerializeField]
        private GameObject uiAnimalDetailsWindow;
        [SerializeField]
        private GameObject uiAnimalEditNameWindow;
        [SerializeField]
        private GameObject uiAnimalSellWindow;

        [SerializeField]
        private TextMeshProUGUI uiAnimalName;
        [SerializeField]
        private Image uiAnimalPicture;
        [SerializeField]
        private TextMeshProUGUI uiAnimalDescription;
        [SerializeField]
        private TextMeshProUGUI uiAnimalHappiness;
        [SerializeField]
        private TextMeshProUGUI uiAnimalAge;

        [SerializeField]
        private TMP_InputField uiAnimalInputName;
        [SerializeField] private Image _uiAnimalGrowthOrItemBar;
            
        private AnimalData tempAnimalData;
        private AnimalSaveData tempAnimalSaveData;

        #endregion

        #region UI Pets Data

        [Header("======== PETS")]
        [SerializeField]
        private GameObject uiPetOptionsWindow;
        [SerializeField]
        private GameObject uiPetDetailsWindow;
        [SerializeField]
        private GameObject uiPetEditNameWindow;
        [SerializeField]
        private GameObject uiPetSellWindow;

        [SerializeField]
        private TextMeshProUGUI uiPetName;
        [SerializeField]
        private Image uiPetPicture;
        [SerializeField]
        private TextMeshProUGUI uiPetDescription;
        [SerializeField]
        private TextMeshProUGUI uiPetHappiness;
        [SerializeField]
        private TextMeshProUGUI uiPetAge;

        [SerializeField]
        private TMP_InputField uiPetInputName;
        [SerializeField] private Image _uiPetGrowthOrItemBar;
            
        private PetController tempPetController;
        private PetData tempPetData;
        private PetSaveData tempPetSaveData;

        #endregion

        #region UI Crafting Data

        [Header("======== CRAFTING DATA")]
        [SerializeField]
        private GameObject uiCraftingWindow;
        [SerializeField]
        private GameObject uiCraftingReqItemsWindow;
        [SerializeField]
        private GameObject uiCraftingOutputWindow;
        [Tooltip("Parent to be used with the items.")]
        [SerializeField] private Transform uiCraftingItemsParent;
        [Tooltip("Manually pre loaded list, to be better on performance later.")]
        [SerializeField] private GameObject[] uiCraftingItems;
        [SerializeField] private TextMeshProUGUI uiCraftingMenuText;
        [SerializeField] private TextMeshProUGUI uiCraftingItemDescription;
        [SerializeField] private Image[] uiCraftingReqItemsObj;
        [SerializeField] private TextMeshProUGUI[] uiCraftingReqItemsName;
        [SerializeField] private TextMeshProUGUI[] uiCraftingReqItemsQty;
        [SerializeField] private Image[] uiCraftingReqItemsPic;
        [SerializeField] private GameObject[] _uiCraftingReqItemsFromStorageIcon;
        [SerializeField] private GameObject uiCraftingItemWarning;
        [SerializeField] private Image uiCraftingOutputImg;
        [SerializeField] private TextMeshProUGUI uiCraftingOutputName;
        [SerializeField] private GameObject uiCraftingOutputField;
        [SerializeField] private TextMeshProUGUI uiCraftingOutputQtyReal;
        [SerializeField] private TextMeshProUGUI uiCraftingOutputQtyTotal;
        [SerializeField] private GameObject[] uiCraftingItemTypesBtns;

        private UiCraftingHandler[] uiCraftingHandlers;
        private ItemData[] uiCraftingTempItemsList;
        private List<ItemData> tempCraftingList;
        private string uiCraftingPropName;
        private UIBackgroundSelection uiCraftingOutputWindowBackgroundSelection;

        #endregion

        #region UI Creation Mode Data

        [Header("======== CREATION DATA")]
        [SerializeField]
        private GameObject uiCreationWindow;
        [SerializeField]
        private GameObject uiCreationInsidePropertyWindow;
        [SerializeField]
        private GameObject uiCreationOutsidePropertyWindow;
        [SerializeField]
        private GameObject uiCreationReqItemsWindow;
        [SerializeField]
        private ScrollRect uiCreationScrollRect;
        [SerializeField]
        private TextMeshProUGUI uiCreationMenuText;
        [SerializeField] private UiCreationData[] uiCreationDataList;
        [SerializeField]
        private TextMeshProUGUI uiCreationItemDescription;
        [SerializeField]
        private Image[] uiCreationReqItemsObj;
        [SerializeField]
        private TextMeshProUGUI[] uiCreationReqItemsName;
        [SerializeField]
        private TextMeshProUGUI[] uiCreationReqItemsQty;
        [SerializeField]
        private Image[] uiCreationReqItemsPic;

        [Tooltip("It will create all Creation Data UI buttons in real time.")]
        [SerializeField]
        private GameObject uiCreationButtonPrefab;
        [Tooltip("Where is all pre viz created from the props?")]
        [SerializeField]
        private Transform uiCreationPreVizParent;
        [Tooltip("To creation props that can only be built outside property.")]
        [SerializeField] private Transform _uiCreationOutsidePropertyParent;

        private int lastUiCreationMenuId;

        #endregion

        #region UI Transition Data

        [Header("======== TRANSITION MAPS")]
        [SerializeField]
        private GameObject uiTransitionLoading;
        [SerializeField]
        private TextMeshProUGUI uiTransitionText;

        #endregion

        #region UI Calendar Data

        [Header("======== CALENDAR UI")]
        [SerializeField]
        private GameObject uiCalendarBtnPrefab;
        [SerializeField]
        private Transform uiCalendarParent;
        [Tooltip("IT will auto fill, do not edit in Editor.")]
        [SerializeField]
        private UiCalendarHandler[] uiCalendarHandlers;

        [Header("======== CALENDAR EVENTS")]
        [SerializeField]
        private TextMeshProUGUI _uiCalendarEventName;
        [SerializeField]
        private TextMeshProUGUI _uiCalendarEventDescription;
        [SerializeField]
        private Image _uiCalendarEventPicture;

        private bool _calendarMonthCheck;
        #endregion

        #region UI Msg Item Collected Data

        [Header("======== UI MSG - ITEMS COLLECTED")]
        [SerializeField]
        private GameObject uiItemCollectedPrefab;
        [SerializeField]
        private Transform uiItemCollectedParent;
        [Tooltip("IT will auto fill, do not edit in Editor.")]
        [SerializeField]
        private UiItemHandler[] uiItemCollectedList;

        private int nextItemCollectedOrder;
        private ItemData _lastItemMsgShowed;
        private int _lastItemQtyMsg;

        #endregion

        #region UI Msg Show Data
        [Header("======== UI MSG - SKILLS MSGS")]
        [SerializeField]
        private GameObject uiMsgToShowPrefab;
        [SerializeField]
        private Transform uiMsgToShowParent;
        [Tooltip("It will auto fill, do not edit in Editor.")]
        [SerializeField]
        private Transform[] uiMsgToShowList;

        private TextMeshProUGUI[] uiMsgToShowTextList;
        private int nextMsgToShowOrder;

        private SkillType _lastSkillMsgShowed;
        private int _lastSkillPointMsg;
        #endregion

        #region UI Sleep Data

        [Header("======== SLEEPING")]
        [SerializeField]
        private GameObject uiSleepingWindow;
        [SerializeField]
        private GameObject uiSleepingSetUpWindow;
        [SerializeField]
        private GameObject uiSleepingWokeUpWindow;
        [SerializeField]
        private TextMeshProUGUI uiSleepingHours;
        [SerializeField]
        private Slider uiSleepingSlider;

        #endregion

        #region UI Skills Data

        [SerializeField]
        private GameObject uiSkillDetailsTop;
        [SerializeField]
        private GameObject uiSkillDetailsDescr;

        [SerializeField]
        private UiSkillsData uiSkillsData;

        #endregion

        #region UI Stats/Actions/Buffers Data

        [Header("======== STATS UI")]
        [SerializeField]
        private UiPlayerStats uiPlayerStats;
        [SerializeField]
        private TextMeshProUGUI _uiStatsAtkPower;
        [SerializeField]
        private TextMeshProUGUI _uiStatsDefense;

        #endregion

        #region UI Msgs Data

        [Header("======== MESSAGES")]
        [SerializeField]
        private GameObject uiMsgsDetailsWindow;
        [Tooltip("Prefab to be created to create the list")]
        [SerializeField] private GameObject uiMsgPrefab;
        [Tooltip("Where should the item list be created?")]
        [SerializeField]
        private Transform uiMsgCreateParent;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED.")]
        [SerializeField, ReadOnly] private Button[] uiMsgsButtons;
        [SerializeField] private UiMsgDetails uiMsgsDetails;
        private UiMsgHandler[] uiMsgsHandlers;

        #endregion

        #region Relationship Window Data

        [Header("======== NPC")]
        [Tooltip("For the NPC relationships (order should be the same from CharacterIds)")]
        [SerializeField] private UiNpcRelationshipBtn[] uiNpcRelationshipsList;
        [SerializeField] private GameObject uiNpcDetailWindow;
        [SerializeField] private TextMeshProUGUI uiNpcDetailName;
        [SerializeField] private TextMeshProUGUI uiNpcDetailRelPoints;
        [SerializeField] private TextMeshProUGUI uiNpcDetailDescription;
        [SerializeField] private Image uiNpcDetailFavFood;
        [SerializeField] private Image uiNpcDetailPicture;

        #endregion

        #region UI Item Slots Masks

        [Header("======== SLOT MASKS")]
        [Tooltip("Slots to show in UI (does not contain data)")]
        [SerializeField]
        private UiItemSlotMask[] uiInventorySlotMasks;
        [SerializeField]
        private UiItemSlotMask[] uiStorageInvSlotMasks;
        [SerializeField]
        private UiItemSlotMask[] uiStorageChestSlotMasks;
        [SerializeField]
        private UiItemSlotMask[] uiTradeInvSlotMasks;
        [SerializeField]
        private UiItemSlotMask[] uiShopInvSlotMasks;
        [SerializeField]
        private UiItemSlotMask[] uiShopChestSlotMasks;

        private const int uiItemSlotsToCreate = 80;
        

        #endregion

        #region UI Item Data

        [Header("======== INVENTORY")]
        [SerializeField] private GameObject uiItemDetailsWindow;

        [Tooltip("Prefab to be created to create the list")]
        [SerializeField] private GameObject uiInventoryItemPrefab;

        [Tooltip("Where should the item list be created?")]
        [SerializeField] private Transform uiItemCreateParent;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the item list.")]
        [SerializeField, ReadOnly] private Button[] uiInventoryItems;
        [SerializeField] private UiItemDetails uiItemDetailsData;
        [SerializeField] private Image[] uiInventoryEquippedImg;

        [Tooltip("The order of the array SHOULD BE the order of the number. Ex: 0 should be in array 0.")]
        [SerializeField]
        private Button[] uiQuickSlotButtons;
        [SerializeField] private TextMeshProUGUI uiInventoryBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiInventoryBagLevelMax;
        [SerializeField] private TextMeshProUGUI uiInventoryCoins;
        [SerializeField] private GameObject uiPromptToDeleteItem;
        [SerializeField] private PlayerInventoryManagement uiPopupManagementItem;
        [SerializeField] private Button[] uiInventorySubMenuBtns;
        [SerializeField] private Image[] uiInventorySubMenuImgs;
        [SerializeField] private TextMeshProUGUI uiInventorySubMenuTitle;
        [SerializeField] private GameObject _uiInventoryRepairBtn;
        [SerializeField] private Button _uiInventoryDropBtn;
        [SerializeField] private Button _uiInventoryDeleteItemBtn;
        [SerializeField] private Button _uiInventoryDropCoinBtn;
        [SerializeField] private TextMeshProUGUI _uiInventoryQtyDropSel;
        [SerializeField] private Slider _uiInventoryDropSlider;
        [SerializeField] private Toggle _uiInventoryShowDetails;

        private UiItemHandler[] uiItemHandlers;
        private CharacterData temporaryPlayerData;
        private int temporaryMinInvSlots;
        private Navigation _uiInventoryDropSliderNavigation;

        #endregion

        #region UI Storage Data

        [Header("======== STORAGE")]
        [SerializeField]
        private GameObject uiStorageWindow;
        [SerializeField] private GameObject uiStorageDetailsWindow;

        [Tooltip("Prefab to be created to create the list")]
        [SerializeField] private GameObject uiStorageItemPrefab;
        [Tooltip("Where should the inventory list be created?")]
        [SerializeField]
        private Transform uiStorageInventoryParent;
        [Tooltip("Where should the chest/refrigerator list be created?")]
        [SerializeField]
        private Transform uiStorageChestParent;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the inventory list.")]
        [SerializeField, ReadOnly] private Button[] uiStorageInventoryItems;
        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the chest/refrigerator list.")]
        [SerializeField, ReadOnly] private Button[] uiStorageChestItems;

        [Tooltip("Handle all details data for an item from storage selected. Note that drop, use, etc, buttons are there just to make the existing functions to work, because they have no use here.")]
        [SerializeField] private UiItemDetails uiStorageDetailsData;

        [SerializeField] private TextMeshProUGUI uiStorageInvBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiStorageInvBagLevelMax;
        [SerializeField] private TextMeshProUGUI uiStorageChestBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiStorageChestBagLevelMax;

        [SerializeField] private GameObject uiStorageAddToInventoryButton;
        [SerializeField] private GameObject uiStorageAddToChestButton;
        [SerializeField] private GameObject uiStorageAddToInventoryButtonAll;
        [SerializeField] private GameObject uiStorageAddToChestButtonAll;
        [SerializeField] private GameObject _uiStorageEditWindow;
        [SerializeField] private TextMeshProUGUI _uiStorageTitleText;
        [SerializeField] private TMP_InputField _uiStorageEditChestInput;
        
        [SerializeField] private GameObject _uiStorageEditNameBtn;
        [SerializeField] private TextMeshProUGUI _uiStorageItemSelQty;
        [SerializeField] private Slider _uiStorageSlider;
        [SerializeField] private GameObject _uiStorageActions;
        [SerializeField] private GameObject _uiPopupManagementStorageItem;

        private UiItemHandler[] uiStorageInventoryHandlers;
        private UiItemHandler[] uiStorageChestHandlers;
        private int lastStorageInvItemIdSelected;
        private int lastStorageChestItemIdSelected;

        #endregion

        #region UI Trade Vehicle Data

        [Header("======== TRADE VEHICLES")]
        [SerializeField]
        private GameObject uiTradeVehicleWindow;
        [SerializeField]
        private GameObject uiTradeVehicleBtnPrefab;
        [SerializeField]
        private Transform uiTradeVehicleListParent;
        [SerializeField]
        private GameObject uiTradeVehicleDetailsWindow;
        [SerializeField]
        private GameObject uiTradeVehicleConfirmBoat;
        [SerializeField]
        private GameObject uiTradeVehicleConfirmBuy;
        [SerializeField]
        private GameObject uiTradeVehicleBoatBought;
        [SerializeField]
        private GameObject uiTradeVehicleBoughtWindow;

        [SerializeField]
        private Button uiTradeVehicleBuyBtn;

        [SerializeField]
        private TextMeshProUGUI uiTradeVehiclePlayerCoins;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleName;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleType;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleFuel;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleResistance;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleCosts;
        [SerializeField]
        private TextMeshProUGUI uiTradeVehicleDescr;
        [SerializeField]
        private Image uiTradeVehiclePicture;

        private UiVehicleTradeHandler[] uiTradeVehicleHandlers;
        private VehicleData tempVehicleToTrade;

        #endregion

        #region UI Trade Data

        [Header("======== TRADE ITEMS")]
        [SerializeField]
        private GameObject uiTradeWindow;
        [SerializeField]
        private GameObject uiTradeDetailsWindow;
        [SerializeField]
        private GameObject uiTradeItemPrefab;
        [SerializeField]
        private Transform uiTradeInventoryParent;
        [SerializeField]
        private Transform uiTradeChestParent;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the inventory list.")]
        [SerializeField, ReadOnly] private Button[] uiTradeInventoryItems;
        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Items from the chest/refrigerator list.")]
        [SerializeField, ReadOnly] private Button[] uiTradeChestItems;

        [Tooltip("Handle all details data for an item from storage selected. Note that drop, use, etc, buttons are there just to make the existing functions to work, because they have no use here.")]
        [SerializeField]
        private UiItemDetails uiTradeDetailsData;

        [SerializeField] private TextMeshProUGUI uiTradeInvBagLevelCurrent;
        [SerializeField] private TextMeshProUGUI uiTradeInvBagLevelMax;
        [SerializeField] private TextMeshProUGUI uiTradeInvCoins;

        [SerializeField] private GameObject uiTradeBuyButton;
        [SerializeField] private GameObject uiTradeSellButton;
        [SerializeField] private Slider _uiTradeQtySlider;
        [SerializeField] private GameObject _uiTradeQtyBg;
        [SerializeField] private TextMeshProUGUI _uiTradeQtyText;
        [SerializeField] private TextMeshProUGUI _uiTradeItemsValue;
        [SerializeField] private TextMeshProUGUI uiTradeRealValueTxt;
        [SerializeField] private TextMeshProUGUI uiTradeWorthValueLabel;
        [SerializeField] private UiTradeItemManagement _uiPopupManagementTradeItem;

        private UiItemHandler[] uiTradeInventoryHandlers;
        private UiItemHandler[] uiTradeChestHandlers;
        private float _uiTradeBaseItemValueSel;
        private bool _uiTradeTempIsBuying;
        #endregion

        #region Audio UI Data

        [Header("======== AUDIO STUFF")]
        [SerializeField]
        private AudioSource audioItemSelect;
        [SerializeField]
        private AudioSource audioItemCantUse;
        [SerializeField]
        private AudioSource audioNewQuest;
        [SerializeField]
        private AudioSource audioNewLevelUp;
        [SerializeField]
        private AudioSource audioQuestComplete;
        [SerializeField]
        private AudioSource audioQuestFailed;
        [SerializeField]
        private AudioSource audioPoiTrigger;
        [SerializeField]
        private AudioSource audioDialogueType;
        [SerializeField]
        private AudioSource audioInventoryOpen;
        [SerializeField]
        private AudioSource audioInventoryClose;
        [SerializeField]
        private AudioSource audioHighlight;
        [SerializeField]
        private AudioSource audioProPlaced;
        [SerializeField]
        private AudioSource audioCreationMode;
        [SerializeField]
        private AudioSource audioCustomPlay;
        [SerializeField]
        private AudioSource audioTrade;
        [SerializeField]
        private AudioSource audioConfirm;
        [SerializeField]
        private AudioSource audioSailingRefuel;
        [SerializeField]
        private AudioSource audioSailingRepair;
        [SerializeField]
        private AudioSource _audioHammerRepair;

        [SerializeField] private AudioSource _audioPhoto;
        #endregion

        #region Quest HUD Data

        [Header("======== QUEST HUD")]
        [SerializeField]
        private GameObject uiQuestDetailsWindow;
        [Tooltip("Prefab to be created to create the quest list.")]
        [SerializeField]
        private GameObject uiQuestItemPrefab;
        [Tooltip("Prefab to be created to create pined quests.")]
        [SerializeField]
        private GameObject uiQuestPinedPrefab;
        [Tooltip("Where should the item list be created?")]
        [SerializeField]
        private Transform uiQuestCreateParent;
        [Tooltip("Where all the quest pined UI should go.")]
        [SerializeField]
        private Transform uiQuestPinedParent;
        [Tooltip("Button for Pined quests should be disabled if viewing completed quests.")]
        [SerializeField]
        private GameObject uiQuestPinedBtnActive;
        [Tooltip("Button for Pined quests should be disabled if viewing completed quests.")]
        [SerializeField]
        private GameObject uiQuestPinedBtnNotActive;
        [Tooltip("The text to change when the player toggle between show or hide completed quests.")]
        [SerializeField]
        private TextMeshProUGUI uiQuestToggleCompleteText;
        [Tooltip("The text to display if it shows completed or active quests.")]
        [SerializeField]
        private TextMeshProUGUI uiQuestTitleQuestsText;
        [Tooltip("Image to change color when the player toggle between show or hide completed quests.")]
        [SerializeField]
        private Image uiQuestTitleQuestsImg;
        [SerializeField, ReadOnly] private bool uiQuestShowCompletedToggle;

        [SerializeField]
        private UiQuestDetails uiQuestDetailsData;

        [SerializeField] private GameObject _uiOpenQuestWindowAcceptance;

        [Tooltip("DO NOT EDIT - It will be AUTO POPULATED. Quests from the quest list.")]
        [SerializeField, ReadOnly] private Button[] uiQuestItems;
        private TextMeshProUGUI[] uiQuestButtonsTexts;
        private UiQuestHandler[] uiQuestHandlers;
        private UiQuestPined[] uiQuestPinedList;
        
        [SerializeField, ReadOnly] private QuestData lastSelectedQuest;

        [SerializeField]
        private Button _uiQuestShowCompleteBtn;
        #endregion

        #region Chat Data
        [Header("======== CHAT HUD")]
        [SerializeField]
        private GameObject uiChatNpcWindow;
        [SerializeField]
        private GameObject uiChatAnswerWindow;

        [SerializeField]
        private GameObject[] uiChatAnswersOptionsBtn;
        [SerializeField]
        private TextMeshProUGUI[] uiChatAnswersOptions;

        [SerializeField]
        private TextMeshProUGUI uiChatCharacterName;
        [SerializeField]
        private TextMeshProUGUI uiChatText;

        [SerializeField]
        private GameObject uiChatContinueButton;
        [SerializeField]
        private GameObject uiChatRelationshipWindow;
        [SerializeField]
        private GameObject uiChatOptionsWindow;
        [SerializeField]
        private GameObject uiChatNpcAvatar;

        [SerializeField]
        private TextMeshProUGUI uiChatRelationshipTxt;

        [Tooltip("Check enum CharacterIds to see the order.")]
        [SerializeField]
        private string[] charactersNames;
        private Image uiChatNpcAvatarImg;
        #endregion

        #region Interaction Icons Data

        [Header("======== INTERACTION ICONS")]
        [SerializeField]
        private GameObject uiInteractWindow;
        [SerializeField]
        private RectTransform uiIconPosition;
        [SerializeField] private GameObject _uiRebaseIcon;
        #endregion
        #region UI Player HUD Data

        [Header("======== PLAYER HUD")]
        [SerializeField]
        private TextMeshProUGUI uiDateTxt;
        [SerializeField]
        private TextMeshProUGUI uiHourTxt;
        [SerializeField] private TextMeshProUGUI _uiYearTxt;
        [SerializeField] private TextMeshProUGUI _uiSeasonTxt;
        [SerializeField]
        private GameObject[] uiSeasonImgs;

        [SerializeField] private RectTransform uiHealthBar;
        [SerializeField] private RectTransform uiHealthBarFx;
        [SerializeField] private RectTransform uiStaminaBar;
        [SerializeField]
        private TextMeshProUGUI uiHealthTxt;
        [SerializeField]
        private TextMeshProUGUI uiStaminaTxt;

        [Tooltip("Quick slots used in-game, should be the same order of array.")]
        [SerializeField] private Image[] uiItemQuickSlots;
        [SerializeField]
        private Image[] uiQuickSlotsBorder;
        [SerializeField] private GameObject[] uiQuickSlotsBg;
        [SerializeField] private TextMeshProUGUI[] uiQuickSlotsTxt;
        [SerializeField]
        private GameObject[] uiQuickSlotsResBar;
        [SerializeField]
        private Image[] uiQuickSlotsResistance;
        [SerializeField] private GameObject[] uiBuffersList;
        [SerializeField] private Image[] uiBuffersImgToFillList;

        [SerializeField]
        private GameObject uiQuestMsgShow;
        [SerializeField]
        private TextMeshProUGUI uiQuestMsgTitle;
        [SerializeField]
        private TextMeshProUGUI uiQuestMsgName;

        [SerializeField]
        private GameObject uiMessagesShowUi;
        [SerializeField]
        private TextMeshProUGUI uiMessagesName;

        [SerializeField] private GameObject uiPropLifePointsParent;
        [SerializeField] private RectTransform uiPropLifePointsBg;
        [SerializeField] private RectTransform uiPropLifePointsBar;

        [SerializeField]
        private GameObject uiNewLevelUpWindow;
        [SerializeField]
        private GameObject uiNewSkillLvUpWindow;
        [SerializeField]
        private TextMeshProUGUI uiSkillLvUpName;

        [SerializeField]
        private GameObject uiPoiTrigger;
        [SerializeField]
        private TextMeshProUGUI uiPoiTriggerMsg;
        [SerializeField]
        private GameObject uiPoiNewPlace;
        [SerializeField]
        private TextMeshProUGUI uiCoinsTxt;
        [SerializeField]
        private Color uiQuickBarSelectedColor;
        [SerializeField]
        private Color uiQuickBarWithItemColor;
        [SerializeField]
        private Color uiQuickBarNoItemColor;
        [SerializeField]
        private GameObject uiMiniMapBg;
        [SerializeField]
        private GameObject uiSeasonBg;
        [SerializeField] private GameObject _uiRotateInstruction;
            
        private Animator[] uiBuffersAnimatorList;
        private float _healthFxTimer;
        private float _lastHealthDif;
        #endregion

        #endregion
        public Button lastFocus;

        private MyScripts.GameCore.GamepadWindow.GamepadWindowActions gamepadActions;
    }
}
