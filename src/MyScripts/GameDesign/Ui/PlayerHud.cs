using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.KickStarter;
using Rewired;
using MyScripts.GameDesign.Messages;
using System.Linq;
using Wwise;
using UnityEngine.Networking;
using polygonfactory;
using MyScripts.GameCore.GamepadWindow;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using static MyScripts.GameDesign.GameLogic.ZoneCheck;
using Random = UnityEngine.Random;
#if ENABLE_STEAMWORKS
using Steamworks;
#endif

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        //------------------------------------------------

        #region VARIABLES

        #region GETTERS

        public bool IsMainHudOn => uiCanvasParent.activeSelf;

        public bool IsStorageChangeNameOpen => _uiStorageEditWindow.activeSelf;

        public AudioSource GetAudioItemSelect => audioItemSelect;

        public AudioSource GetAudioItemCantUse => audioItemCantUse;

        public AudioSource GetAudioInventoryOpen => audioInventoryOpen;

        public AudioSource GetAudioInventoryClose => audioInventoryClose;

        public AudioSource GetAudioHighlight => audioHighlight;

        public AudioSource GetAudioProPlaced => audioProPlaced;
        public AudioSource GetAudioPhoto => _audioPhoto;

        public QuestData GetLastSelectedQuest => lastSelectedQuest;

        public string[] GetCharactersNames => charactersNames;
        #endregion

        private void Start()
        {
            //compatibility reasons
            gamepadActions = new GamepadWindowActions();

            uiCalendarDays = GameManager.Instance.GetDaysPerMonth; //should run only once per game start

            uiCanvasParent.SetActive(true);//make sure ui interface is active! (could be off for 2frames at start)
            EndGameWindowToggle(false);

            // ui catalogue --------
            _uiCatalogueHandlers = new UiCatalogueHandler[uiCalendarDays];
            for (int i = 0; i < uiCalendarDays; i++)
            {
                GameObject newBtn = Instantiate(_uiCatalogueBtnPrefab, _uiCatalogueParent);
                _uiCatalogueHandlers[i] = newBtn.GetComponent<UiCatalogueHandler>();
                _uiCatalogueHandlers[i].SetupItem(this,  
                                                 _catalogueItemsAvailable[i]);
            }

            Banking_CloseAll();

            // ui wedding ----------
            Wedding_WindowToggle(false);
            Wedding_CalendarToggle(false);
            _uiWeddingCalendarHandlers = new UiCalendarHandler[uiCalendarDays];
            for (int i = 0; i < uiCalendarDays; i++)
            {
                GameObject newBtn = Instantiate(_uiWeddingBtnPrefab, _uiWeddingParent);
                var day = i + 1;
                _uiWeddingCalendarHandlers[i] = newBtn.GetComponent<UiCalendarHandler>();
                _uiWeddingCalendarHandlers[i].SetupDay(this, day);
            }

            // ui world map
            WorldMap_ZoomOut();

            // transition to new scene
            uiTransitionLoading.SetActive(false);

            // ui fishing
            FishingWindowsToggle(false);

            // ui calendar
            uiCalendarHandlers = new UiCalendarHandler[uiCalendarDays];
            for (int i = 0; i < uiCalendarDays; i++)
            {
                GameObject newBtn = Instantiate(uiCalendarBtnPrefab, uiCalendarParent);
                var day = i + 1;
                uiCalendarHandlers[i] = newBtn.GetComponent<UiCalendarHandler>();
                uiCalendarHandlers[i].SetupDay(this, day);
            }
            _calendarMonthCheck = false;

            // ui effects and buffers
            uiBuffersAnimatorList = new Animator[uiBuffersList.Length];
            for (int i = 0; i < uiBuffersList.Length; i++)
            {
                uiBuffersAnimatorList[i] = uiBuffersList[i].GetComponent<Animator>();
                uiBuffersList[i].SetActive(false);//should be turned off at the start
            }
            for (int i = 0; i < uiBuffersImgToFillList.Length; i++)
            {
                uiBuffersImgToFillList[i].fillAmount = 0;
            }

            // collected item popups
            uiItemCollectedList = new UiItemHandler[uiItemCollectedMax];
            for(int i = 0; i < uiItemCollectedMax; i++)
            {
                var go = Instantiate(uiItemCollectedPrefab, uiItemCollectedParent);
                uiItemCollectedList[i] = go.GetComponent<UiItemHandler>();
                go.SetActive(false);//should be turned off at the start
            }
            
            // ui msg text
            uiMsgToShowList = new Transform[uiMsgToShowMax];
            uiMsgToShowTextList = new TextMeshProUGUI[uiMsgToShowMax]; //child will always be the same
            for (int i = 0; i < uiMsgToShowMax; i++)
            {
                var go = Instantiate(uiMsgToShowPrefab, uiMsgToShowParent);
                uiMsgToShowList[i] = go.GetComponent<Transform>();
                uiMsgToShowTextList[i] = uiMsgToShowList[i].GetComponentInChildren<TextMeshProUGUI>();
                go.SetActive(false);//should be turned off at the start
            }

            // ui msg create
            uiMsgsHandlers = new UiMsgHandler[uiMsgsSlotsToCreate];
            uiMsgsButtons = new Button[uiMsgsSlotsToCreate];
            for (int i = 0; i < uiMsgsSlotsToCreate; i++)
            {
                GameObject newMsg = Instantiate(uiMsgPrefab, uiMsgCreateParent);
                uiMsgsButtons[i] = newMsg.GetComponent<Button>();
                uiMsgsHandlers[i] = uiMsgsButtons[i].GetComponent<UiMsgHandler>();
            }
            MessagesUiReset();         

            // ui quest create
            uiQuestButtonsTexts = new TextMeshProUGUI[uiQuestSlotsToCreate];
            uiQuestHandlers = new UiQuestHandler[uiQuestSlotsToCreate];
            uiQuestItems = new Button[uiQuestSlotsToCreate];
            for (int i = 0; i < uiQuestSlotsToCreate; i++)
            {
                GameObject newQuest = Instantiate(uiQuestItemPrefab, uiQuestCreateParent);
                uiQuestItems[i] = newQuest.GetComponent<Button>();
                uiQuestButtonsTexts[i] = uiQuestItems[i].GetComponentInChildren<TextMeshProUGUI>();
                uiQuestHandlers[i] = uiQuestItems[i].GetComponent<UiQuestHandler>();

            }
            QuestItemsReset();

            //ui quest pinned
            uiQuestPinedList = new UiQuestPined[10];//10 pined is the maximum of the game (no need for a setting and easier to handle the slots).
            for (int i = 0; i < uiQuestPinedList.Length; i++)
            {
                if (i > 9)//this should never happen! just be extra carefull
                    break;

                var questItem = Instantiate(uiQuestPinedPrefab, Vector3.zero, Quaternion.identity, uiQuestPinedParent);
                questItem.SetActive(false);
                uiQuestPinedList[i] = questItem.GetComponent<UiQuestPined>();
            }
            QuestUpdateTextsToggle();

            // ui inventory
            uiItemHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiInventoryItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiInventoryItemPrefab, uiItemCreateParent);
                uiInventoryItems[i] = newItem.GetComponent<Button>();
                uiItemHandlers[i] = uiInventoryItems[i].GetComponent<UiItemHandler>();

            }
            _uiInventoryDropSliderNavigation = _uiInventoryDropSlider.navigation;
            _uiInventoryShowDetails.onValueChanged.AddListener((bool toggle)=>
            {
                uiItemDetailsWindow.transform.GetChild(0).gameObject.SetActive(toggle);
            });
            GroupItemButtons(uiInventoryItems);
            InventoryItemsReset();

            // ui INSIDE shop
            uiShopInventoryHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiShopInventoryItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiShopItemPrefab, uiShopInventoryParent);
                uiShopInventoryItems[i] = newItem.GetComponent<Button>();
                uiShopInventoryHandlers[i] = uiShopInventoryItems[i].GetComponent<UiItemHandler>();
            }
            uiPopupManagementItem.Initialize(_uiInventoryDeleteItemBtn,
                                             _uiInventoryDropBtn,
                                             _uiInventoryRepairBtn.GetComponent<Button>(),
                                             uiItemDetailsData.EquipButton.GetComponent<Button>(),
                                             uiItemDetailsData.UnequipButton.GetComponent<Button>(),
                                             uiItemDetailsData.ButtonUse.GetComponent<Button>());
            uiShopOpenAnimator = uiShopOpenButton.GetComponent<Animator>();
            uiShopCloseAnimator = uiShopCloseButton.GetComponent<Animator>();

            GroupItemButtons(uiShopInventoryItems);

            // ui INSIDE chest in shop
            uiShopChestHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiShopChestItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiShopItemPrefab, uiShopChestParent);
                uiShopChestItems[i] = newItem.GetComponent<Button>();
                uiShopChestHandlers[i] = uiShopChestItems[i].GetComponent<UiItemHandler>();
            }
            GroupItemButtons(uiShopChestItems);
            ShopItemsReset();

            // ui storage chest
            _uiStorageEditWindow.SetActive(false);
            uiStorageInventoryHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiStorageInventoryItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiStorageItemPrefab, uiStorageInventoryParent);
                uiStorageInventoryItems[i] = newItem.GetComponent<Button>();
                uiStorageInventoryHandlers[i] = uiStorageInventoryItems[i].GetComponent<UiItemHandler>();
            }
            GroupItemButtons(uiStorageInventoryItems);

            // ui INSIDE chest in storage
            uiStorageChestHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiStorageChestItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiStorageItemPrefab, uiStorageChestParent);
                uiStorageChestItems[i] = newItem.GetComponent<Button>();
                uiStorageChestHandlers[i] = uiStorageChestItems[i].GetComponent<UiItemHandler>();
            }
            GroupItemButtons(uiStorageChestItems);
            StorageItemsReset();

            // ui INSIDE trade(repair)
            uiTradeInventoryHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiTradeInventoryItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiTradeItemPrefab, uiTradeInventoryParent);
                uiTradeInventoryItems[i] = newItem.GetComponent<Button>();
                uiTradeInventoryHandlers[i] = uiTradeInventoryItems[i].GetComponent<UiItemHandler>();
            }

            _uiPopupManagementTradeItem.Initialize(uiTradeSellButton.GetComponent<Button>(), uiTradeBuyButton.GetComponent<Button>());

            GroupItemButtons(uiTradeInventoryItems);

            // ui INSIDE trade -> repair chest (read only)
            uiTradeChestHandlers = new UiItemHandler[uiItemSlotsToCreate];
            uiTradeChestItems = new Button[uiItemSlotsToCreate];
            for (int i = 0; i < uiItemSlotsToCreate; i++)
            {
                GameObject newItem = Instantiate(uiTradeItemPrefab, uiTradeChestParent);
                uiTradeChestItems[i] = newItem.GetComponent<Button>();
                uiTradeChestHandlers[i] = uiTradeChestItems[i].GetComponent<UiItemHandler>();
            }
            GroupItemButtons(uiTradeChestItems);
            TradeItemsReset();

            // ui INSIDE trade (vehicle)
            uiTradeVehicleHandlers = new UiVehicleTradeHandler[10];
            for (int i = 0; i < uiTradeVehicleHandlers.Length; i++)
            {
                GameObject newBtn = Instantiate(uiTradeVehicleBtnPrefab, uiTradeVehicleListParent);
                uiTradeVehicleHandlers[i] = newBtn.GetComponent<UiVehicleTradeHandler>();
            }

            // ui creation --------

            // player house creation data gets its pre viz object first
            var creationData = GameManager.Instance.GetPlayerHouseCreationData;

            var preVizObj = uiCreationPreVizParent.Find(creationData.GetPropIdLinked.ToString());

            creationData.SetPreVizObj = preVizObj.transform;

            // Hide window
            uiCreationWindow.SetActive(false);
            uiCreationInsidePropertyWindow.SetActive(false);
            uiCreationOutsidePropertyWindow.SetActive(false);

            var cdoList = GameManager.Instance.GetCreationDataObjsList;
            for (int i = 0; i < cdoList.Length; i++)
            {
                var data = cdoList[i];

                if (data.IsKickStarterPledge == true)
                {
                    var myPledge = KSManager.Instance.GetBackerPledge;
                    if (myPledge != KickStarterPledge.SurveyMultiTool)
                    {
                        //skip pledges not owned
                        if ((int)myPledge < (int)data.GetKickStarterPledge)
                            continue;
                    }
                }
                var parentTool = data.GetMainTypeMenu switch
                {
                    CreationMainType.Workstations => uiCreationDataList[(int)CreationMainType.Workstations].GetUiContentWindow.transform,
                    CreationMainType.Resources => uiCreationDataList[(int)CreationMainType.Resources].GetUiContentWindow.transform,
                    CreationMainType.Farming => uiCreationDataList[(int)CreationMainType.Farming].GetUiContentWindow.transform,
                    CreationMainType.Decoration => uiCreationDataList[(int)CreationMainType.Decoration].GetUiContentWindow.transform,
                    CreationMainType.Shops => uiCreationDataList[(int)CreationMainType.Shops].GetUiContentWindow.transform,
                    CreationMainType.Staff => uiCreationDataList[(int)CreationMainType.Staff].GetUiContentWindow.transform,
                    CreationMainType.Vehicles => uiCreationDataList[(int)CreationMainType.Vehicles].GetUiContentWindow.transform,
                    CreationMainType.Essentials => uiCreationDataList[(int)CreationMainType.Essentials].GetUiContentWindow.transform,
                    CreationMainType.Pets => uiCreationDataList[(int)CreationMainType.Pets].GetUiContentWindow.transform,
                    _ => uiCreationDataList[(int)CreationMainType.Workstations].GetUiContentWindow.transform,
                };
                var parentObj = parentTool;

                if (data.IsOutsidePropertyOnly == true) parentObj = _uiCreationOutsidePropertyParent;

                var creationTool = Instantiate(uiCreationButtonPrefab, parentObj);
                creationTool.name = "Ui-Creation-" + data.GetPropIdLinked;

                var ust = creationTool.GetComponent<UiCreationSelectHandler>();

                if (data.GetPropIdLinked == -1)//premade non prop, ex. animals
                {
                    //find linked
                    if (data.GetAnimalData != null)
                    {
                        var preVizAnimalTool = uiCreationPreVizParent.Find(data.GetAnimalData.name);
                        if (preVizAnimalTool == null)
                        {
                            Debug.LogError("ERROR: Animal pre viz '"+data.GetAnimalData.name+"' for creation data not found in PlayerHud");
                            break;
                        }

                        ust.SetData(data, preVizAnimalTool);
                    }
                    else
                    if (data.GetPetData != null)
                    {
                        var preVizPetTool = uiCreationPreVizParent.Find(data.GetPetData.name);
                        if (preVizPetTool == null)
                        {
                            Debug.LogError("ERROR: Pet pre viz '" + data.GetPetData.name + "' for creation data not found in PlayerHud");
                            break;
                        }

                        ust.SetData(data, preVizPetTool);
                    }
                    else
                    if (data.GetVehicleData != null)
                    {
                        var preVizVehicleTool = uiCreationPreVizParent.Find(data.GetVehicleData.name);
                        if (preVizVehicleTool == null)
                        {
                            Debug.LogError("ERROR: Vehicle pre viz '" + data.GetVehicleData.name + "' for creation data not found in PlayerHud");
                            break;
                        }

                        ust.SetData(data, preVizVehicleTool);
                    }
                    else
                    {
                        Debug.LogError("PlayerHud ERROR: no link or prefab found for CreationData.");
                    }
                } 
                else
                {
                    //find prop pre viz
                    var preVizTool = uiCreationPreVizParent.Find(data.GetPropIdLinked.ToString());

                    if (preVizTool == null)
                    {
                        Debug.LogError("ERROR: Prop pre viz '" + data.GetPropIdLinked + "' for creation data not found in PlayerHud.cs");
                        break;
                    }
                    //set data and pre viz
                    ust.SetData(data, preVizTool);
                }
            }

            // ui crafting
            uiCraftingHandlers = new UiCraftingHandler[uiCraftingItems.Length];
            for (int i = 0; i < uiCraftingItems.Length; i++)
            {
                uiCraftingHandlers[i] = uiCraftingItems[i].GetComponent<UiCraftingHandler>();
            }
            uiCraftingOutputWindowBackgroundSelection = uiCraftingOutputWindow.GetComponent<UIBackgroundSelection>();


            // SET the initial ui state -----  turn off main interface ui windows
            uiPlayerHudWindow.SetActive(true);
            uiQuickSlotsWindow.SetActive(true);

            uiPlayerMenusWindow.SetActive(false);
            uiQuestsWindow.SetActive(false);
            uiStatsWindow.SetActive(false);
            uiInventoryWindow.SetActive(false);
            uiSkillsWindow.SetActive(false);
            uiMessagesWindow.SetActive(false);
            uiMapWindow.SetActive(false);
            uiCalendarWindow.SetActive(false);
            uiDiaryWindow.SetActive(false);
            uiRelationshipsWindow.SetActive(false);
            uiFinanceWindow.SetActive(false);
            _uiStaffWindow.SetActive(false);
            _uiCatalogueWindow.SetActive(false);

            uiChatWindow.SetActive(false);
            uiChatNpcWindow.SetActive(false);
            // get image component from uiChatNpcAvatar to change between npcs
            uiChatNpcAvatarImg = uiChatNpcAvatar.GetComponent<Image>();
            uiChatAnswerWindow.SetActive(false);
            uiChatRelationshipWindow.SetActive(false);
            uiChatOptionsWindow.SetActive(false);
            uiInteractWindow.SetActive(false);
            uiSleepingWindow.SetActive(false);

            uiCraftingWindow.SetActive(false);
            CraftingCloseDetails(); // Hide details window
            uiCraftingOutputWindow.SetActive(false);

            uiCreationReqItemsWindow.SetActive(false);

            uiNpcDetailWindow.SetActive(false);

            uiStorageWindow.SetActive(false);

            uiTradeWindow.SetActive(false);

            _uiVehicleHudWindow.SetActive(false);

            // deactivate animal UI
            uiAnimalOptionsWindow.SetActive(false);
            uiAnimalDetailsWindow.SetActive(false);
            uiAnimalEditNameWindow.SetActive(false);
            uiAnimalSellWindow.SetActive(false);

            // deactivate pet UI
            uiPetOptionsWindow.SetActive(false);
            uiPetDetailsWindow.SetActive(false);
            uiPetEditNameWindow.SetActive(false);
            uiPetSellWindow.SetActive(false);

            uiShopWindow.SetActive(false);
            uiSailingWindow.SetActive(false);
                        
            _uiPedestalWindow.SetActive(false);
            _uiRotateInstruction.SetActive(false);

            CreationSubMenuOpen((int)CreationMainType.Workstations); // start with workstations menu opened

            // reset and hide quick bar slots
            for (var i = 0; i < uiItemQuickSlots.Length; i++)
            {
                uiItemQuickSlots[i].enabled = false;
            }
            for (var i = 0; i < uiQuickSlotsBorder.Length; i++)
            {
                uiQuickSlotsBorder[i].color = uiQuickBarNoItemColor;
            }
            for (var i = 0; i < uiQuickSlotsResBar.Length; i++)
            {
                uiQuickSlotsResBar[i].SetActive(false);//disable resource bar, will turn on when needed
            }
            for (var i=0; i < uiNpcRelationshipsList.Length; i++)//at start, no NPC is met
            {
                uiNpcRelationshipsList[i].ToggleNpcCover(true);
                uiNpcRelationshipsList[i].SetNpcInformation(0, charactersNames[i]);
            }
            
            Staff_PrepareStaffDropdown();

            Invoke(nameof(Catalogue_Setup), 1f);
            Invoke(nameof(QuestReadPinedIcons), 1f);//was giving error when called early, waiting for all ui to load

        }

        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
            GameManager.OnDayPassed += CalendarDailyCheck;
            UiGamePadHelper.OnUsingGamepadChange += OnGamepadChange;
        }        

        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
            GameManager.OnDayPassed -= CalendarDailyCheck;
            UiGamePadHelper.OnUsingGamepadChange -= OnGamepadChange;
        }
        #endregion
    }
}
