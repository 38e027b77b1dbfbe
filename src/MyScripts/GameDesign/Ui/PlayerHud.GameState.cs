/*
 * Keeps the player HUD in step with the game state and drives several smaller HUD panels.
 * OnGameStateChanged reads the current state from GameManager, calls OnGameStateInputsHandle to
 * rebind the gamepad buttons, and then hides or shows windows and resets cached selections for
 * that state. OnGamepadChange refreshes focus when the input device switches. The fade coroutines
 * share the moveLoadColorAlpha field, so RevivePlayerFadeOut continues from wherever
 * RevivePlayerFadeIn left it. The banking, catalogue and wedding calendar methods each keep their
 * own page, mode or date fields between UI callbacks.
 */
using YF.QuickSave;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using MyScripts.GameDesign.DragIconSystem;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.ShopSystem;
using MyScripts.GameDesign.StaffSystem;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        #region GameState

        /// <summary>
        /// Takes no parameter and reads the state from GameManager. Inputs are rebound and the
        /// creation rotate hint is hidden in every state before the switch runs, and many states
        /// add nothing after that.
        /// </summary>
        private void OnGameStateChanged()
        {
            // Runs before any window opens, so the gamepad handlers already match the new state
            // when its window appears.
            OnGameStateInputsHandle();
            CreationRotateInstructionToggle(false);
            switch (GameManager.Instance.GetGameState)
            {
                default:
                    break;
                case GameState.Playing:
                    // Returning to play clears the cached item, quest and detail selections, so no
                    // menu selection carries over into gameplay.
                    lastSavedItemSelected = null;
                    _lastItemSelectedInv = null;
                    lastSelectedQuest = null;
                    _lastItemDetails = null;

                    // CloseAllPlayerMenus does not touch the HUD or quick slots, so they are
                    // re-enabled here and the pause menu is turned off.
                    CloseAllPlayerMenus();

                    uiPlayerHudWindow.SetActive(true);
                    uiQuickSlotsWindow.SetActive(true);
                    _mainMenu.PauseGameToggle(false);

                    uiItemDetailsWindow.SetActive(false);
                    uiSleepingWindow.SetActive(false);
                    uiStorageDetailsWindow.SetActive(false);
                    uiPromptToDeleteItem.SetActive(false);
                    ChatOptionsWindowToggle(false);
                    AnimalOptionsWindowToggle(false);
                    PetOptionsWindowToggle(false);
                    break;
                // CloseAllPlayerMenus already hides uiPlayerMenusWindow; pausing then shows the
                // main menu through PauseGameToggle(true).
                case GameState.InGamePaused:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(false);
                    _mainMenu.PauseGameToggle(true);
                    break;
                // Each menu state below follows the same pattern: close every menu, then show the
                // shared menu container and that state's single window.
                case GameState.QuestsMode:
                    lastSelectedQuest = null;
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiQuestsWindow.SetActive(true);

                    break;
                case GameState.StatsMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiStatsWindow.SetActive(true);
                    break;
                // Inventory resets its selection, hides the quantity selector, slider, drop-coins
                // window and management popup, then defers focus to a coroutine.
                case GameState.InventoryMode:
                    lastSavedItemSelected = null;
                    _lastItemSelectedInv = null;
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiInventoryWindow.SetActive(true);
                    CloseAllInventoryDetailsWindows();
                    _uiInventoryQtyDropSel.gameObject.SetActive(false);
                    _uiInventoryDropSlider.gameObject.SetActive(false);
                    // DropCoinsSetup runs even though its window is hidden on the next line, so
                    // the drop-coins values are ready when that window is opened later.
                    DropCoinsSetup();
                    _uiDropCoinsWindow.SetActive(false);
                    uiPopupManagementItem.gameObject.SetActive(false);
                    // The drag manager is a singleton that may not exist, so the icon activation
                    // is skipped when Instance is null.
                    if (DragUIManager.Instance != null)
                    {
                        DragUIManager.Instance.ActivateInventoryIcons();
                    }
                    // Forces the details toggle on each time the inventory opens; setting isOn on
                    // a Unity Toggle raises its value-changed event when the value actually
                    // changes.
                    _uiInventoryShowDetails.isOn = true;
                    lastFocus = null;
                    // lastFocus is cleared first so that the coroutine's choice of first item is
                    // not overridden by an old focus.
                    StartCoroutine(WaitAndSelectFirstInventoryItem());
                    break;
                case GameState.SkillsMode:
                    uiSkillDetailsTop.SetActive(false);
                    uiSkillDetailsDescr.SetActive(false);
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiSkillsWindow.SetActive(true);
                    break;
                case GameState.MessagesMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiMessagesWindow.SetActive(true);
                    break;
                case GameState.MapMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiMapWindow.SetActive(true);
                    WorldMap_CheckZoom();
                    break;
                case GameState.CalendarMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiCalendarWindow.SetActive(true);
                    CalendarSetup();
                    break;
                case GameState.DiaryMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiDiaryWindow.SetActive(true);
                    Diary_Prepare();
                    break;
                case GameState.RelationshipMode:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiRelationshipsWindow.SetActive(true);
                    uiNpcDetailWindow.SetActive(false);
                    RelationshipUpdate();
                    break;
                case GameState.FinanceMode:
                    // Finance and staff data are prepared before CloseAllPlayerMenus runs, while
                    // the other menus are prepared after their window is shown.
                    FinancePrepareWindow();
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    uiFinanceWindow.SetActive(true);
                    break;
                case GameState.StaffWindowMode:
                    Staff_PrepareWindow();
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    _uiStaffWindow.SetActive(true);
                    break;
                case GameState.CatalogueWindow:
                    CloseAllPlayerMenus();
                    uiPlayerMenusWindow.SetActive(true);
                    _uiCatalogueWindow.SetActive(true);
                    break;
                // Quest, prop chat and NPC chat states only hide the HUD and quick slots and leave
                // any open menus as they are.
                case GameState.RunningQuest:
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    break;
                case GameState.RunningPropChat:
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    break;
                case GameState.RunningNpcChat:
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    break;
                case GameState.SleepMode:
                    CloseAllPlayerMenus();
                    SleepingHoursChange();
                    break;
                // Storage uses -1 in both selection ids to mean that neither the inventory side
                // nor the chest side has a selected item.
                case GameState.CheckingStorage:
                    lastSavedItemSelected = null;
                    _lastItemSelectedInv = null;
                    CloseAllPlayerMenus();
                    CloseStorageItemPopup();
                    uiStorageWindow.SetActive(true);
                    lastStorageInvItemIdSelected = -1;
                    lastStorageChestItemIdSelected = -1;
                    _uiStorageItemSelQty.gameObject.SetActive(false);
                    _uiStorageSlider.gameObject.SetActive(false);
                    CloseAllInventoryDetailsWindows();
                    lastFocus = null;
                    StartCoroutine(WaitAndSelectFirstStorageItem());
                    break;
                // ChatTrade, AnimalOptions and PetOptions share one shape: close menus, hide the
                // HUD and quick slots, open the matching option window and play the select sound.
                case GameState.ChatTrade:
                    CloseAllPlayerMenus();
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    ChatOptionsWindowToggle(true);
                    audioItemSelect.Play();
                    break;
                // Trading resets selections, opens the trade window with the inventory-open sound,
                // and selects the first trade item from a coroutine.
                case GameState.TradingItems:
                    lastSavedItemSelected = null;
                    _lastItemSelectedInv = null;
                    CloseAllPlayerMenus();
                    CloseTradeItemPopup();
                    uiTradeWindow.SetActive(true);
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    audioInventoryOpen.Play();
                    CloseAllInventoryDetailsWindows();
                    lastFocus = null;
                    StartCoroutine(WaitAndSelectFirstTradeItem());

                    break;
                case GameState.AnimalOptions:
                    CloseAllPlayerMenus();
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    AnimalOptionsWindowToggle(true);
                    audioItemSelect.Play();
                    break;
                // The shop resets both selection ids to -1 and closes the item popup and detail
                // windows, but starts no selection coroutine here.
                case GameState.CheckingShop:
                    lastSavedItemSelected = null;
                    _lastItemSelectedInv = null;
                    CloseAllPlayerMenus();
                    CloseShopItemPopup();
                    uiShopWindow.SetActive(true);
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    lastShopInvItemIdSelected = -1;
                    lastShopChestItemIdSelected = -1;
                    CloseAllInventoryDetailsWindows();
                    break;
                case GameState.CheckingCamp:
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    break;
                // Vehicle trading only closes the menus and leaves the HUD visible.
                case GameState.TradingVehicles:
                    CloseAllPlayerMenus();
                    break;
                case GameState.PetOptions:
                    CloseAllPlayerMenus();
                    uiPlayerHudWindow.SetActive(false);
                    uiQuickSlotsWindow.SetActive(false);
                    PetOptionsWindowToggle(true);
                    audioItemSelect.Play();
                    break;
                // The states from here to the end of the switch add no window changes beyond the
                // input rebinding and the hidden rotate hint above.
                case GameState.RunningAction:
                    break;
                // Sailing drops the old focus and moves focus to the first sailing point.
                case GameState.SailingMenu:
                    lastFocus = null;
                    SelectFirstSailingPoint();
                    break;
                case GameState.GoingInsideOrOutside:
                    break;
                case GameState.LoadingSubMaps:
                    break;
                case GameState.CreationMode:
                    break;
                case GameState.CreationBuild:
                    break;
                case GameState.CraftingMode:
                    break;
                case GameState.TutorialVisible:
                    break;
                case GameState.AnimalPetting:
                    break;
                case GameState.PlayerSailing:
                    break;
                case GameState.FishingMode:
                    break;
                case GameState.PedestalWindow:
                    break;
                case GameState.HouseUpgradeWindow:
                    break;
            }
        }

        /// <summary>
        /// Every handler below is attached with +=, so ClearEvents must run first; without it,
        /// handlers from earlier states would pile up and one press would fire several of them.
        /// </summary>
        private void OnGameStateInputsHandle()
        {
            gamepadActions.ClearEvents();
            // Clears the skill handler's window stack on every state change, before the new
            // state's gamepad bindings are set.
            UiSkillHandler.ClearWindowStack();

            switch (GameManager.Instance.GetGameState)
            {
                // The twelve full-screen menu states bind B to close the window and push
                // gamepadActions onto the stack; every other state removes it from the stack.
                case GameState.QuestsMode:
                case GameState.StatsMode:
                case GameState.InventoryMode:
                case GameState.SkillsMode:
                case GameState.MessagesMode:
                case GameState.MapMode:
                case GameState.CalendarMode:
                case GameState.DiaryMode:
                case GameState.RelationshipMode:
                case GameState.FinanceMode:
                case GameState.StaffWindowMode:
                case GameState.CatalogueWindow:
                    gamepadActions.BPressedEvent += () =>
                    {
                        // The local player controller may be absent, and ?. then skips the close
                        // call.
                        var _controller = GameManager.Instance.GetLocalPlayerController;
                        _controller?.HandleInputCloseWindow();
                    };
                    gamepadActions.AddToStack();
                    break;

                default:
                    gamepadActions.RemoveFromStack();
                    break;
            }

            // A second pass adds extra bindings for five states only; the other menu states keep
            // just the B binding from the first switch.
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.QuestsMode:
                    gamepadActions.YPressedEvent += () =>
                        _uiQuestShowCompleteBtn.OnSubmit(null);
                    gamepadActions.XPressedEvent += () =>
                    {
                        // X presses the pinned button that is currently visible. The else branch
                        // tests only whether the other reference exists, not whether it is active.
                        if (uiQuestPinedBtnActive.activeSelf)
                        {
                            uiQuestPinedBtnActive.GetComponent<Button>().OnSubmit(null);
                        }
                        else if (uiQuestPinedBtnNotActive)
                        {
                            uiQuestPinedBtnNotActive.GetComponent<Button>().OnSubmit(null);
                        }
                    };
                    break;

                case GameState.InventoryMode:
                    // In the inventory, X submits the drop-coins button and Y submits the
                    // show-details toggle.
                    gamepadActions.XPressedEvent += () =>
                        _uiInventoryDropCoinBtn.OnSubmit(null);
                    gamepadActions.YPressedEvent += () =>
                        _uiInventoryShowDetails.OnSubmit(null);
                    break;

                case GameState.MapMode:
                    // Bound as a method group, so ClearEvents on the next state change removes it
                    // along with the lambdas.
                    gamepadActions.XPressedEvent += WorldMap_ZoomToggle;
                    break;

                case GameState.StaffWindowMode:
                    gamepadActions.YPressedEvent += () =>
                    {
                        // Y fires only the first staff fire button that is active; return leaves
                        // the lambda so no later button is pressed.
                        foreach (Button t in _uiStaffData.StaffFireButton)
                        {
                            if (t.gameObject.activeSelf)
                            {
                                t.OnSubmit(null);
                                return;
                            }
                        }
                    };
                    break;

                case GameState.CatalogueWindow:
                    // LT and RT submit the previous and next catalogue page buttons.
                    gamepadActions.LTPressedEvent += () =>
                        _uiPreviousCataloguePageButton.OnSubmit(null);
                    gamepadActions.RTPressedEvent += () =>
                        _uiNextCataloguePageButton.OnSubmit(null);
                    break;
            }
        }

        /// <summary>
        /// Works in two passes. The first runs whichever device is now in use, and the second runs
        /// only when switching to the gamepad, to give focus to the first relevant element.
        /// </summary>
        private void OnGamepadChange(bool usingGamepad)
        {
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.InventoryMode:
                    // With the management popup open, the popup's slider is selected again and the
                    // item details window shows only while a gamepad is in use.
                    if (uiPopupManagementItem.gameObject.activeSelf)
                    {
                        uiPopupManagementItem.SetSelectedManagementItemSlider(true);
                        uiItemDetailsWindow.SetActive(usingGamepad);
                    }

                    break;
                case GameState.SailingMenu:
                    SelectFirstSailingPoint();
                    break;
                case GameState.CraftingMode:
                    // For the mouse, the crafting output background highlight is turned off before
                    // the first item is selected. For the gamepad, it is turned on after that
                    // selection, so the highlight appears only with a gamepad.
                    if (!usingGamepad)
                    {
                        uiCraftingOutputWindowBackgroundSelection.enabled = false;
                    }

                    SelectFirstCraftingItem();

                    if (usingGamepad)
                    {
                        uiCraftingOutputWindowBackgroundSelection.enabled = true;
                    }
                    break;
            }

            if (!usingGamepad) return;

            switch (GameManager.Instance.GetGameState)
            {
                case GameState.QuestsMode:
                    // Focuses the first active quest entry; return stops the loop there, and if no
                    // entry is active nothing gets focus.
                    for (int i = 0; i < uiQuestItems.Length; i++)
                    {
                        if (!uiQuestItems[i].gameObject.activeSelf) continue;
                        QuestFocusUi(i);
                        return;
                    }
                    break;
                case GameState.InventoryMode:
                    // The inventory is refocused only when gamepadActions is the current window on
                    // the stack, so any window stacked above it keeps control.
                    if (!gamepadActions.IsCurrentWindow()) break;
                    StartCoroutine(WaitAndSelectFirstInventoryItem());
                    break;
                case GameState.CheckingStorage:
                    // Storage, trade and shop skip refocusing while their action popup is open,
                    // which leaves focus inside the popup.
                    if (_uiStorageActions.activeSelf) break;
                    StartCoroutine(WaitAndSelectFirstStorageItem());
                    break;
                case GameState.TradingItems:
                    if (_uiPopupManagementTradeItem.gameObject.activeSelf) break;
                    StartCoroutine(WaitAndSelectFirstTradeItem());
                    break;
                case GameState.CheckingShop:
                    if (!_uiPopupManagementShopItem.activeSelf)
                    {
                        StartCoroutine(WaitAndSelectFirstShopItem());
                    }

                    break;
            }
        }

        /// <summary>
        /// Waits one frame, then waits for as long as GameManager reports any tutorial open;
        /// callers yield on it to hold their work until tutorials close.
        /// </summary>
        private IEnumerator WaitForTutorials()
        {
            yield return null;
            yield return new WaitWhile(() => GameManager.Instance.IsAnyTutorialOpen);
        }

        #endregion

        /// <summary>
        /// Links each button's UiButtonAnimator with all the other animators in the list. For
        /// buttons A, B and C, A gets [B, C], B gets [A, C] and C gets [A, B]; a single button gets
        /// an empty group, and an empty array does nothing.
        /// </summary>
        private void GroupItemButtons(Button[] btnList)
        {
            UiButtonAnimator[] targets = new UiButtonAnimator[btnList.Length];

            for (int i = 0; i < btnList.Length; i++)
            {
                targets[i] = btnList[i].GetComponent<UiButtonAnimator>();
            }

            for (int i = 0; i < targets.Length; i++)
            {
                // The others array is one shorter than targets because it leaves out index i; j
                // fills it in order while k skips i.
                UiButtonAnimator[] others = new UiButtonAnimator[targets.Length - 1];
                int j = 0;
                for (int k = 0; k < targets.Length; k++)
                {
                    if (i == k) continue;
                    others[j] = targets[k];
                    j++;
                }

                targets[i].AddToGroup(others);
            }
        }

        /// <summary>
        /// Flips the whole HUD canvas between visible and hidden based on its own active flag.
        /// </summary>
        public void MainHudToggle()
        {
            uiCanvasParent.SetActive(!uiCanvasParent.activeSelf);
        }

        /// <summary>
        /// Unselects every top menu button, then selects the one at idWindow, which must be a valid
        /// index into topMenuButtons.
        /// </summary>
        public void TopMenusBgToggle(int idWindow)
        {
            for (int i = 0; i < topMenuButtons.Length; i++)
            {
                topMenuButtons[i].UiUnselect();
            }

            topMenuButtons[idWindow].UiSelect();
        }

        /// <summary>
        /// With the default empty txt, showing or hiding the loading screen also clears its label.
        /// </summary>
        public void SceneLoadingToggle(bool toggle, string txt = "")
        {
            sceneLoadingBg.SetActive(toggle);
            sceneLoadingText.text = txt;
        }

        /// <summary>
        /// Fades a black overlay in, moves the player while the screen is fully black, holds for
        /// one second, fades out, and then tells GameManager the move is finished. Alpha starts at
        /// 0 so an earlier fade cannot leave the overlay partly dark.
        /// </summary>
        public IEnumerator LoadMovePlayerInOrOutToggle()
        {
            moveLoadColorAlpha = 0;
            moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
            movingInOrOutImg.color = moveLoadColor;
            movingInOrOutBg.SetActive(true);
            // fade in black background
            while (moveLoadColorAlpha < 1)
            {
                // Steps of 0.2 per fixed update reach full black in about five physics steps.
                moveLoadColorAlpha += 0.2f;
                moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
                movingInOrOutImg.color = moveLoadColor;
                yield return new WaitForFixedUpdate();
            }

            // Runs only once the overlay is opaque, so the move happens behind the black screen.
            GameManager.Instance.MovePlayerInOrOutExecute();

            yield return new WaitForSeconds(1);
            // fade out black background
            while (moveLoadColorAlpha > 0)
            {
                // Fading out uses steps of 0.1, about ten physics steps, which is twice as slow as
                // the fade-in.
                moveLoadColorAlpha -= 0.1f;
                moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
                movingInOrOutImg.color = moveLoadColor;
                yield return new WaitForFixedUpdate();
            }

            movingInOrOutBg.SetActive(false);

            // MovePlayerInOrOutFinish is called only after the overlay is hidden again.
            GameManager.Instance.MovePlayerInOrOutFinish();
        }

        /// <summary>
        /// The loading label is set to the localized terrain text even when the toggle hides the
        /// panel.
        /// </summary>
        public void TransitionMapsToggle(bool toggle)
        {
            uiTransitionLoading.SetActive(toggle);
            uiTransitionText.text = Language_GetTextById("loading_terrain");
        }

        /// <summary>
        /// Replaces the loading label after TransitionMapsToggle has set its default text.
        /// </summary>
        public void TransitionMapsSetText(string msg)
        {
            uiTransitionText.text = msg;
        }

        /// <summary>
        /// Hides the HUD and quick slots and fades to black in steps of 0.1, about ten physics
        /// steps. It leaves the overlay active and the alpha near 1 for RevivePlayerFadeOut.
        /// </summary>
        public IEnumerator RevivePlayerFadeIn()
        {
            moveLoadColorAlpha = 0;
            moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
            movingInOrOutImg.color = moveLoadColor;
            movingInOrOutBg.SetActive(true);
            uiPlayerHudWindow.SetActive(false);
            uiQuickSlotsWindow.SetActive(false);
            // fade in black background
            while (moveLoadColorAlpha < 1)
            {
                moveLoadColorAlpha += 0.1f;
                moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
                movingInOrOutImg.color = moveLoadColor;
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Must run after RevivePlayerFadeIn, since it fades from the current shared alpha. Steps
        /// of 0.03 take about 34 physics steps after a one second hold, and it does not restore the
        /// HUD.
        /// </summary>
        public IEnumerator RevivePlayerFadeOut()
        {
            yield return new WaitForSeconds(1);
            // fade out black background
            while (moveLoadColorAlpha > 0)
            {
                moveLoadColorAlpha -= 0.03f;
                moveLoadColor = new Color(0, 0, 0, moveLoadColorAlpha);
                movingInOrOutImg.color = moveLoadColor;
                yield return new WaitForFixedUpdate();
            }

            movingInOrOutBg.SetActive(false);
        }

        /// <summary>
        /// Swaps the clip on the shared source before playing, so any clip already playing on
        /// audioCustomPlay is replaced.
        /// </summary>
        public void AudioCustomPlay(AudioClip clip)
        {
            audioCustomPlay.clip = clip;
            audioCustomPlay.Play();
        }

        public void AudioTradePlay()
        {
            audioTrade.Play();
        }

        /// <summary>
        /// Adds scrollValue to every scrollbar that is active in the hierarchy and clamps the
        /// result to the 0 to 1 range. For example, 0.95 plus 0.1 gives 1.05, which is stored as 1;
        /// hidden scrollbars keep their value.
        /// </summary>
        public void ChangeAllScrolls(float scrollValue)
        {
            for (int i = 0; i < _uiScrollBars.Length; i++)
            {
                if (_uiScrollBars[i].gameObject.activeInHierarchy)
                {
                    _uiScrollBars[i].value += scrollValue;
                    if (_uiScrollBars[i].value < 0)
                    {
                        _uiScrollBars[i].value = 0;
                    }

                    if (_uiScrollBars[i].value > 1)
                    {
                        _uiScrollBars[i].value = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Hides every menu, storage, trade and shop window and every option window, and disables
        /// the buttons on each details panel. It leaves the HUD and quick slots as they are.
        /// </summary>
        private void CloseAllPlayerMenus()
        {
            // close All menus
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
            uiStorageWindow.SetActive(false);
            uiTradeWindow.SetActive(false);
            uiShopWindow.SetActive(false);
            AnimalOptionsWindowToggle(false);
            PetOptionsWindowToggle(false);
            ChatOptionsWindowToggle(false);
            uiItemDetailsData.DisableAllButtons();
            uiShopDetailsData.DisableAllButtons();
            uiStorageDetailsData.DisableAllButtons();
            uiTradeDetailsData.DisableAllButtons();
            _uiInventoryRepairBtn.SetActive(false);
        }

        /// <summary>
        /// The page count uses uiCalendarDays as the number of items per page. With integer
        /// division, 60 items and 28 per page gives 2, which is the index of the last page, so the
        /// label later shows three pages.
        /// </summary>
        private void Catalogue_Setup()
        {
            _catalogueTotalPages = _catalogueItemsAvailable.Length / uiCalendarDays;
            _catalogueTotalPages = Mathf.RoundToInt(_catalogueTotalPages);

            // A delta of 0 keeps the current page and only clamps and redraws it, so reopening the
            // catalogue does not jump back to the first page.
            Catalogue_ChangePage(0);
        }

        public void Catalogue_ChangePage(int page)
        {
            // page is a relative step added to the stored page, which is then clamped to the range
            // 0 to _catalogueTotalPages.
            _catalogueLastPage += page;
            if (_catalogueLastPage < 0)
            {
                _catalogueLastPage = 0;
            }
            else if (_catalogueLastPage > _catalogueTotalPages)
            {
                _catalogueLastPage = _catalogueTotalPages;
            }

            _uiCatalogueItemName.text = "";
            _uiCatalogueItemDescription.text = "";

            // Pages are stored from 0 and shown from 1, so page index 0 of total 2 is shown as 1 /
            // 3.
            _uiCataloguePagesCount.text = (_catalogueLastPage + 1) + " / " + (_catalogueTotalPages + 1);

            for (int i = 0; i < _uiCatalogueHandlers.Length; i++)
            {
                _uiCatalogueHandlers[i].HighlightItem(false);
            }

            // Calling SetupItem without an item first resets every slot, so slots past the end of
            // the list stay empty on the last page.
            for (int i = 0; i < _uiCatalogueHandlers.Length; i++)
            {
                _uiCatalogueHandlers[i].SetupItem(this);
            }

            // The first item index on a page is page times items per page; page 1 with 28 per page
            // starts at item 28.
            int _itemToShow = uiCalendarDays * _catalogueLastPage;

            for (int i = 0; i < _uiCatalogueHandlers.Length; i++)
            {
                int x = i + _itemToShow;
                // Filling stops at the first index past the end of the list.
                if (_catalogueItemsAvailable.Length <= x) break;
                _uiCatalogueHandlers[i].SetupItem(this, _catalogueItemsAvailable[x]);
                // The catalogue index x is also used as the pedestal id. A result of 0 or more
                // unlocks the slot and a negative result locks it.
                if (GameManager.Instance.Pedestal_GetSavedItemFromId(x) >= 0)
                {
                    _uiCatalogueHandlers[i].UnlockItem();
                }
                else
                {
                    _uiCatalogueHandlers[i].LockItem();
                }
            }
        }

        /// <summary>
        /// The name and the description are both looked up using the item's localization name id.
        /// </summary>
        public void Catalogue_SelectItem(ItemData itemSelected)
        {
            _uiCatalogueItemName.text = Language_GetItemName(itemSelected.GetLocalizationNameId);
            _uiCatalogueItemDescription.text = Language_GetItemDescription(itemSelected.GetLocalizationNameId);
        }

        public void Catalogue_ShowItemNotFound()
        {
            _uiCatalogueItemName.text = "";
            _uiCatalogueItemDescription.text = "";
        }

        private void Banking_CloseAll()
        {
            _uiBankingWindow.SetActive(false);
            _uiBankingCheckWindow.SetActive(false);
        }

        /// <summary>
        /// Always closes both banking windows first, so a false toggle only hides them. A true
        /// toggle reopens the main window with fresh balances and the daily rate.
        /// </summary>
        public void Banking_MainWindowToggle(bool toggle)
        {
            Banking_CloseAll();
            if (!toggle) return;
            _uiBankingWindow.SetActive(true);

            int playerCoins = GameManager.Instance.GetSavedDataPlayer.GetCharacterData.GetCoins;
            int bankCoins = GameManager.Instance.GetSavedDataPlayer.GetBankCoinsDeposited;
            // The "N" format adds group separators and two decimals, so 1234 coins shows as
            // 1,234.00 in an English culture.
            _uiBankingPlayerCoins.text = "$ " + playerCoins.ToString("N");
            _uiBankingStoredCoins.text = "$ " + bankCoins.ToString("N");
            // The "P" format multiplies by 100, so a rate of 0.05 shows as 5.00 with a percent
            // sign.
            _uiBankingInterest.text = GameManager.Instance.GetBankingDayRates.ToString("P");
            // Deposit can be used only when the player has coins, and withdraw only when the bank
            // holds some.
            _uiBankingDepositBtn.interactable = playerCoins > 0;
            _uiBankingWithdrawBtn.interactable = bankCoins > 0;
        }

        /// <summary>
        /// Mode 0 is a deposit and any other value is a withdrawal. The mode is stored for
        /// Banking_ConfirmTransaction, and the slider runs from 0 to the balance of the side the
        /// coins leave, starting at 0.
        /// </summary>
        public void Banking_CheckMode(int mode)
        {
            _bankingMode = mode;
            _uiBankingCheckWindow.SetActive(true);
            _uiBankingCheckTitle.text = mode == 0 ?
              Language_GetTextById("banking_deposit") : Language_GetTextById("banking_withdraw");

            _uiBankingSlider.minValue = 0;
            _uiBankingSlider.maxValue = mode == 0 ?
                GameManager.Instance.GetSavedDataPlayer.GetCharacterData.GetCoins :
                GameManager.Instance.GetSavedDataPlayer.GetBankCoinsDeposited;

            _uiBankingSlider.value = 0;
        }

        public void Banking_UpdateSlider()
        {
            // Redraws the amount label from the slider in the same "N" money format as the
            // balances.
            _uiBankingAmountCheck.text = "$ " + _uiBankingSlider.value.ToString("N");
        }

        public void Banking_ConfirmTransaction()
        {
            // The slider value is rounded to whole coins and passed to GameManager with the stored
            // mode. Reopening the main window then hides the check window and shows the updated
            // balances.
            GameManager.Instance.Banking_AddCoins(_bankingMode, Mathf.RoundToInt(_uiBankingSlider.value));
            Banking_MainWindowToggle(true);
            audioConfirm.Play();
        }

        public void Banking_CancelTransaction()
        {
            // Reopening the main window also hides the check window, so no amount is applied.
            Banking_MainWindowToggle(true);
        }

        public void Wedding_WindowToggle(bool toggle)
        {
            _uiWeddingWindow.SetActive(toggle);
        }

        /// <summary>
        /// The calendar is filled before it is shown, so it never appears with data from an older
        /// month.
        /// </summary>
        public void Wedding_CalendarToggle(bool toggle)
        {
            if (toggle)
            {
                WeddingCalendar_Setup();
            }

            _uiWeddingCalendar.SetActive(toggle);
        }

        /// <summary>
        /// The wedding calendar always opens on the current month.
        /// </summary>
        private void WeddingCalendar_Setup()
        {
            DateData dateData = GameManager.Instance.GetCurrentDate;
            WeddingCalendar_PrepareEvents(dateData.month);
        }

        /// <summary>
        /// Resets the chosen day to -1, disables confirm and clears every day's highlight and
        /// event. It then places each non-null, non-wedding event of this month on the handler at
        /// DayToHappen - 1, so day 5 goes to index 4.
        /// </summary>
        private void WeddingCalendar_PrepareEvents(int month)
        {
            _weddingDaySelected = -1;
            _weddingMonthSelected = month;

            _uiWeddingEventName.text = "";
            _uiWeddingDateConfirmBtn.interactable = false;
            for (int i = 0; i < _uiWeddingCalendarHandlers.Length; i++)
            {
                _uiWeddingCalendarHandlers[i].HighlightDay(false);
            }

            for (int i = 0; i < _uiWeddingCalendarHandlers.Length; i++)
            {
                _uiWeddingCalendarHandlers[i].SetDayEvent();
            }

            for (int i = 0; i < _gameEventsManager.GetGameEventsList.EventsList.Length; i++)
            {
                GameEventData evtData = _gameEventsManager.GetGameEventsList.EventsList[i];
                if (evtData == null) continue;
                if (evtData.MonthToHappen != month) continue;
                // Wedding-type events are not placed on the calendar.
                if (evtData.EventType == GameEventType.Event_Wedding) continue;
                _uiWeddingCalendarHandlers[evtData.DayToHappen - 1].SetDayEvent(evtData);
            }

            // The month is shifted down by one to index Season, so month 1 shows Season 0. This
            // text replaces the empty value set at the start.
            _uiWeddingEventName.text = Language_GetSeason((Season)(_weddingMonthSelected - 1));
        }

        /// <summary>
        /// order is a relative step, and the month is clamped to the range 1 to 4. For example,
        /// month 4 plus 1 stays at 4, and the calendar is then refilled, which clears any chosen
        /// day.
        /// </summary>
        public void WeddingCalendar_SelectMonth(int order)
        {
            _weddingMonthSelected += order;
            if (_weddingMonthSelected < 1)
            {
                _weddingMonthSelected = 1;
            }

            if (_weddingMonthSelected > 4)
            {
                _weddingMonthSelected = 4;
            }

            WeddingCalendar_PrepareEvents(_weddingMonthSelected);
        }

        public void WeddingCalendar_SelectDay(GameEventData dataSelected, int daySelected)
        {
            // Clicks are ignored unless the game is in the wedding calendar or wedding check
            // state.
            if (GameManager.Instance.GetGameState != GameState.WeddingCalendarWindow
                && GameManager.Instance.GetGameState != GameState.WeddingCheckWindow)
            {
                return;
            }

            // A day with no event is a valid wedding day and enables confirm. A day that holds an
            // event resets the choice to -1 and disables confirm.
            if (dataSelected == null)
            {
                _weddingDaySelected = daySelected;
                _uiWeddingEventDescription.text = Language_GetTextById("wedding_validDay");
                _uiWeddingDateConfirmBtn.interactable = true;
            }
            else
            {
                _weddingDaySelected = -1;
                _uiWeddingEventDescription.text = Language_GetTextById("wedding_invalidDay");
                _uiWeddingDateConfirmBtn.interactable = false;
            }

            Debug.Log("Selecting wedding day: " + daySelected);
            for (int i = 0; i < _uiWeddingCalendarHandlers.Length; i++)
            {
                _uiWeddingCalendarHandlers[i].HighlightDay(false);
            }

            // daySelected counts from 1, so day 1 highlights handler 0. The event picture is
            // cleared and hidden for every selection.
            _uiWeddingCalendarHandlers[daySelected - 1].HighlightDay(true);
            _uiWeddingEventPicture.sprite = null;
            _uiWeddingEventPicture.gameObject.SetActive(false);
        }

        public void WeddingCalendar_ConfirmDate()
        {
            // A -1 day means no valid day is chosen, and nothing is sent to GameManager.
            if (_weddingDaySelected == -1 || _weddingMonthSelected == -1)
            {
                Debug.LogError("Error: WRONG MONTH or DAY for Wedding!");
                return;
            }

            // Both wedding windows are closed before GameManager receives the month and day.
            Wedding_WindowToggle(false);
            Wedding_CalendarToggle(false);
            audioQuestComplete.Play();
            GameManager.Instance.Wedding_ConfirmDate(_weddingMonthSelected, _weddingDaySelected);
        }

        /// <summary>
        /// Hides only the HUD and quick slots; the game state is not changed.
        /// </summary>
        public void Wedding_DisableHud()
        {
            uiPlayerHudWindow.SetActive(false);
            uiQuickSlotsWindow.SetActive(false);
        }

        private void CalendarSetup()
        {
            for (int i = 0; i < uiCalendarHandlers.Length; i++)
            {
                uiCalendarHandlers[i].HighlightDay(false);
            }

            // Day values count from 1, so today's handler is at day - 1. The highlight is placed
            // before the daily calendar check runs.
            uiCalendarHandlers[GameManager.Instance.GetCurrentDate.day - 1].HighlightDay(true);
            CalendarDailyCheck();
        }
    }
}
