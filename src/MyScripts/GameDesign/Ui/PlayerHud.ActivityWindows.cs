/*
 * Runs a group of HUD windows: the calendar, world-map zoom, coin dropping, the end-game prompt,
 * diary browsing, fishing, pedestal and game-event prompts, staff, finances, boat and airship
 * travel, and gamepad focus in the shop. Most methods read state from GameManager.Instance and its
 * saved player and world data, write it into UI widgets, and pass the player's choices back to
 * GameManager. Some fields carry state from one call to the next. SailingPrepareWindow stores the
 * vehicle and the travel mode, SailingSelectDestiny stores the chosen map id and the focused
 * button, and SailingStartTravel uses them. lastFocus is shared between the sailing and shop focus
 * helpers, so one window can return focus to a button another window remembered.
 */
using System.Collections;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ShopSystem;
using MyScripts.GameDesign.Vehicles;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        /// <summary>
        /// Rebuilds the calendar slots when the month starts (day 1) or when _calendarMonthCheck is
        /// still false. It then shows today's event in the detail panel. Slots are zero-based and
        /// event days are one-based, so an event with DayToHappen 15 goes into
        /// uiCalendarHandlers[14]. uiCalendarHandlers therefore needs at least as many entries as
        /// the largest day used.
        /// </summary>
        private void CalendarDailyCheck()
        {
            int currentMonth = GameManager.Instance.GetCurrentDate.month;
            int currentDay = GameManager.Instance.GetCurrentDate.day;

            // The flag makes the first call rebuild even when it is not day 1; after that, only
            // day 1 triggers a rebuild.
            if (currentDay == 1 || !_calendarMonthCheck)
            {
                _calendarMonthCheck = true;
                // Every slot is cleared first so events placed for the previous month do not
                // remain.
                for (int i = 0; i < uiCalendarHandlers.Length; i++) uiCalendarHandlers[i].SetDayEvent(null);

                //Events
                for (int i = 0; i < _gameEventsManager.GetGameEventsList.EventsList.Length; i++)
                {
                    //check if event is in display 
                    GameEventData eventData = _gameEventsManager.GetGameEventsList.EventsList[i];
                    if (eventData == null) continue;
                    int dayToHappen = eventData.DayToHappen - 1;
                    // Wedding events pass this filter whatever their MonthToHappen, because their
                    // real date comes from the player's saved wedding month and day.
                    if (eventData.MonthToHappen == currentMonth || eventData.EventType == GameEventType.Event_Wedding)
                    {
                        if(eventData.EventType == GameEventType.Event_Wedding)//the wedding is going to have its own !TIME
                        {
                            // A wedding is placed only if the player is married or waiting for a
                            // wedding, and the saved wedding month is the current month; its slot
                            // is then GetWeddingDay - 1.
                            if((!GameManager.Instance.GetSavedDataPlayer.IsMarried && !GameManager.Instance.GetSavedDataPlayer.IsWaitingWedding) || GameManager.Instance.GetSavedDataPlayer.GetWeddingMonth != currentMonth)
                            {
                                continue;
                            } else
                                dayToHappen = GameManager.Instance.GetSavedDataPlayer.GetWeddingDay - 1;
                        }
                        // dayToHappen must fall within the handler array; a DayToHappen or wedding
                        // day of 0 would give index -1.
                        uiCalendarHandlers[dayToHappen].SetDayEvent(eventData);
                    }
                }
            }

            // This pass runs on every call, rebuild or not, and selects the first event whose own
            // DayToHappen and MonthToHappen match today. Wedding events are matched here by their
            // own fields, not by the saved wedding date.
            for (int i = 0; i < _gameEventsManager.GetGameEventsList.EventsList.Length; i++)
            {
                GameEventData eventData = _gameEventsManager.GetGameEventsList.EventsList[i];
                if (eventData == null) continue;

                if (eventData.DayToHappen == currentDay && eventData.MonthToHappen == currentMonth)
                {
                    CalendarSelectDay(eventData);
                    return;
                }
            }

            // Reached only when no event matches today, so the panel shows the no-events text.
            CalendarSelectDay(null);
        }

        /// <summary>
        /// Fills the detail panel. Null shows the "noEventsToday" text with an empty description
        /// and a hidden picture. Otherwise the text keys come from the enum name: Event_Christmas
        /// uses "Event_Christmas" for the title and "Event_Christmas_Details" for the description.
        /// </summary>
        public void CalendarSelectDay(GameEventData dataSelected)
        {
            if (dataSelected == null)
            {
                _uiCalendarEventName.text = Language_GetTextById("noEventsToday");
                _uiCalendarEventDescription.text = "";
                _uiCalendarEventPicture.sprite = null;
                _uiCalendarEventPicture.gameObject.SetActive(false);
                return;
            }

            _uiCalendarEventName.text = Language_GetTextById(dataSelected.EventType.ToString());

            // When the player is married, a wedding event shows only its title; the picture is
            // hidden but its sprite is not replaced.
            if(dataSelected.EventType == GameEventType.Event_Wedding && GameManager.Instance.GetSavedDataPlayer.IsMarried)//special description for the player wedding
            {
                _uiCalendarEventDescription.text = "";
                _uiCalendarEventPicture.gameObject.SetActive(false);
            } else//regular event
            {
                _uiCalendarEventDescription.text = Language_GetTextById(dataSelected.EventType.ToString() + "_Details");
                _uiCalendarEventPicture.sprite = dataSelected.EventImage;
                _uiCalendarEventPicture.gameObject.SetActive(true);
            }

            // This is appended after the description branch, so for these three event types the
            // "notAvailableYet" note follows the details text.
            if (dataSelected.EventType == GameEventType.Event_Christmas || dataSelected.EventType == GameEventType.Event_NewYear || dataSelected.EventType == GameEventType.Event_TownFestival) _uiCalendarEventDescription.text += "\n\n" + Language_GetTextById("notAvailableYet");
        }

        public void WorldMap_ZoomToggle()
        {
            // Flips the wanted state first; WorldMap_CheckZoom then applies it.
            _worldMapShouldZoomIn = !_worldMapShouldZoomIn;
            WorldMap_CheckZoom();
        }

        private void WorldMap_CheckZoom()
        {
            if (_worldMapShouldZoomIn) WorldMap_ZoomIn();
            else WorldMap_ZoomOut();
        }
        /// <summary>
        /// Centres the map camera on the player's x and z, keeping the origin height. It then
        /// clamps x to the range from _uiMapZoomLimitsNegativeX to _uiMapZoomLimitsPositiveX and z
        /// to plus or minus _uiMapZoomLimitsOnZ. For example, with a z limit of 50, a player at z
        /// 80 gives 50 and a player at z -70 gives -50.
        /// </summary>
        private void WorldMap_ZoomIn()
        {
            Vector3 playerPos = GameManager.Instance.GetLocalPlayerController.transform.position;
            _uiMapCameraParent.position = new Vector3(playerPos.x, _uiMapCameraOriginPos.y, playerPos.z);
            Vector3 mapCamPos = _uiMapCameraParent.position;
            if (mapCamPos.x > _uiMapZoomLimitsPositiveX) mapCamPos = new Vector3(_uiMapZoomLimitsPositiveX, mapCamPos.y, mapCamPos.z);
            else if (mapCamPos.x < _uiMapZoomLimitsNegativeX) mapCamPos = new Vector3(_uiMapZoomLimitsNegativeX, mapCamPos.y, mapCamPos.z);
            if (mapCamPos.z > _uiMapZoomLimitsOnZ) mapCamPos = new Vector3(mapCamPos.x, mapCamPos.y, _uiMapZoomLimitsOnZ);
            else if (mapCamPos.z < _uiMapZoomLimitsOnZ * -1) mapCamPos = new Vector3(mapCamPos.x, mapCamPos.y, _uiMapZoomLimitsOnZ * -1);
            _uiMapCameraParent.position = mapCamPos;
            _uiMapCamera.orthographicSize = _uiMapCameraZoomSize;
            _worldMapShouldZoomIn = true;
            // The two buttons swap, so only the opposite zoom action is offered.
            _uiMapZoomInBtn.SetActive(false);
            _uiMapZoomOutBtn.SetActive(true);
        }

        private void WorldMap_ZoomOut()
        {
            // Restores the stored origin position and size, which gives the full-map view.
            _uiMapCameraParent.position = _uiMapCameraOriginPos;
            _uiMapCamera.orthographicSize = _uiMapCameraOriginSize;
            // SailingPrepareWindow calls this directly, so resetting the flag here keeps the next
            // toggle zooming in.
            _worldMapShouldZoomIn = false;
            _uiMapZoomInBtn.SetActive(true);
            _uiMapZoomOutBtn.SetActive(false);
        }

        /// <summary>
        /// Sets the slider range to 0 up to the player's current coins and resets it to 0. Calling
        /// it again after a drop makes the maximum match the new balance.
        /// </summary>
        private void DropCoinsSetup()
        {
            int amount = GameManager.Instance.GetSavedDataPlayer.GetCharacterData.GetCoins;
            _uiDropCoinsPlayer.text = "$" + amount.ToString();
            _uiDropCoinsToDrop.text = "$0";
            _uiDropCoinsSlider.maxValue = amount;
            _uiDropCoinsSlider.value = 0;
        }

        public void DropCoinsWindowToggle(bool toggle)
        {
            // While a tutorial is open, the window is neither opened nor closed.
            if (GameManager.Instance.IsAnyTutorialOpen) return;//dont let player drop coins while tutorials are opened.
            _uiDropCoinsWindow.SetActive(toggle);
            // Closing hands focus back to the inventory.
            if(!toggle) SelectFirstInventoryItem();
        }

        public void DropCoinsSliderUpdate()
        {
            // The cast drops any fraction, so a slider value of 12.7 shows "$12".
            _uiDropCoinsToDrop.text = "$" + ((int)_uiDropCoinsSlider.value).ToString();
        }

        public void DropCoinsConfirm()
        {
            // The window toggle does not touch the slider, so the amount read next is still the
            // player's choice. DropCoinsSetup runs only after the drop, when it resets the slider
            // to 0 against the reduced balance.
            DropCoinsWindowToggle(false);
            GameManager.Instance.PlayerDropCoins((int)_uiDropCoinsSlider.value);
            DropCoinsSetup();
        }
        public void EndGameWindowToggle(bool toggle)
        {
            _uiEndGameWindow.SetActive(toggle);
            // Showing the window turns the cursor on; hiding it leaves the cursor as it is.
            if (toggle) GameManager.Instance.CursorToggle(true);
        }

        public void EndGameConfirmFinish()
        {
            // Closes the prompt before handing the choice to GameManager; the same order is used
            // for keep-playing.
            EndGameWindowToggle(false);
            GameManager.Instance.EndGameConfirmFinish();
        }
        public void EndGameKeepPlaying()
        {
            EndGameWindowToggle(false);
            GameManager.Instance.EndGameKeepPlaying();
        }


        #region DiarySystem
        private void Diary_Prepare()
        {
            // Runs only while no entry is shown and at least one log exists, then opens the newest
            // entry (the last index). Later calls keep whatever entry is current.
            if(_currentDiaryData == null && GameManager.Instance.GetSavedDataPlayer.GetDiaryLogs.Count > 0)
            {
                var diaryList = GameManager.Instance.GetSavedDataPlayer.GetDiaryLogs;
                _lastDiaryOrder = diaryList.Count - 1;
                Diary_SetCurrent(diaryList[_lastDiaryOrder]);
            }
        }
        /// <summary>
        /// Adds changeCode to the index and clamps it to the range 0 to Count - 1. With 5 logs at
        /// index 4, +1 stays at 4 and -1 goes to 3. With no logs the index ends at 0 and nothing is
        /// shown.
        /// </summary>
        public void Diary_ChangeEntry(int changeCode)
        {
            _lastDiaryOrder += changeCode;
            var diaryList = GameManager.Instance.GetSavedDataPlayer.GetDiaryLogs;
            if (_lastDiaryOrder > diaryList.Count - 1) _lastDiaryOrder = diaryList.Count - 1;
            if (_lastDiaryOrder < 0) _lastDiaryOrder = 0;
            if (diaryList.Count > 0) Diary_SetCurrent(diaryList[_lastDiaryOrder]);
        }
        private void Diary_SetCurrent(DiarySystem.DiaryData diaryData)
        {
            _currentDiaryData = diaryData;

            // Builds "year Y, month M, day D" from localized labels and the entry's date, then a
            // line break and the localized text whose key is the DiaryId as a string.
            _diaryText.text = Language_GetTextById("year") + " " + diaryData.DateAdded.year.ToString()
                + ", " + Language_GetTextById("month") + " " + diaryData.DateAdded.month.ToString()
                + ", " + Language_GetTextById("day") + " " + diaryData.DateAdded.day.ToString() + "<br>" +
                Language_GetTextById(_currentDiaryData.DiaryId.ToString());

            // The picture is loaded by DiaryManager into _diaryImg; this method does not clear the
            // old image.
            DiarySystem.DiaryManager.Instance.LoadPictureFromDiary(_currentDiaryData.DiaryId, _diaryImg);//diary manager will do the rest
        }
        #endregion

        #region FishingSystem
        public void FishingWindowsToggle(bool toggle)
        {
            _uiFishingCanvas.SetActive(toggle);
            // Hiding the canvas also hides the hit alert, so it does not reappear when the canvas
            // opens again.
            if (!toggle) FishingShowHitButton(false);
        }

        public void FishingUpdateBar(float amount)
        {
            // The caller's amount is on a 0–100 scale; 50 becomes a fill of 0.5.
            _uiFishingBar.fillAmount = amount / 100;
        }

        public void FishingShowHitButton(bool toggle)
        {
            _uiFishingHitAlert.SetActive(toggle);
        }

        #endregion

        #region Pedestal
        public void PedestalShowPrompt()
        {
            _uiPedestalWindow.SetActive(true);
        }
        public void PedestalCancelPrompt()
        {
            _uiPedestalWindow.SetActive(false);
            // Cancel tells GameManager to drop the pending item. Confirm commits it and reruns
            // Catalogue_Setup so the catalogue shows the change.
            GameManager.Instance.Pedestal_CancelAddingItem();
        }

        public void PedestalConfirmFinish()
        {
            _uiPedestalWindow.SetActive(false);
            GameManager.Instance.Pedestal_ConfirmAddItem();
            Catalogue_Setup();
        }
        #endregion

        #region GameEvent
        public void GameEventShowPrompt()
        {
            _uiGameEventPrompt.SetActive(true);
        }
        public void GameEventCancelPrompt()
        {
            _uiGameEventPrompt.SetActive(false);
            // Dismissing the prompt lets the event carry on; confirming ends it for the day.
            GameManager.Instance.GameEventCarryOn();
        }

        public void GameEventConfirmFinish()
        {
            _uiGameEventPrompt.SetActive(false);
            GameManager.Instance.GameEventFinishForTheDay();
        }
        #endregion

        #region Staff

        private void Staff_PrepareWindow()
        {
            // Hides every staff slot first; Staff_UpdateStatus then reactivates one slot per hired
            // staff member, so slots freed by firing stay hidden.
            for (int i = 0; i < _uiStaffData.StaffObj.Length; i++) _uiStaffData.StaffObj[i].SetActive(false);
            Staff_UpdateStatus();
        }
        /// <summary>
        /// Each dropdown gets two options in a fixed order: housekeeper at index 0 and seller at
        /// index 1. Staff_UpdateStatus writes those indices, and Staff_DropdownChanged casts the
        /// chosen index straight to StaffType. Housekeeper and ShopWorker must therefore have the
        /// values 0 and 1 for the two to agree.
        /// </summary>
        private void Staff_PrepareStaffDropdown()
        {
            for (int i = 0; i < _uiStaffData.StaffDropdown.Length; i++)
            {
                //set texts
                _uiStaffData.StaffDropdown[i].options = new List<TMP_Dropdown.OptionData>();
                TMP_Dropdown.OptionData optionHousekeeper = new TMP_Dropdown.OptionData()
                {
                    text = Language_GetTextById("staffHousekeeper")
                };
                TMP_Dropdown.OptionData optionSeller = new TMP_Dropdown.OptionData()
                {
                    text = Language_GetTextById("staffSeller")
                };
                _uiStaffData.StaffDropdown[i].options.Add(optionHousekeeper);
                _uiStaffData.StaffDropdown[i].options.Add(optionSeller);
            }
        }

        public void Staff_FireStaff(int staffOrderId)
        {
            GameManager.Instance.StaffFire(staffOrderId);
            // Rebuilding after the fire call removes the fired member's slot and hides the fire
            // buttons again.
            Staff_PrepareWindow();
        }

        /// <summary>
        /// Slot i shows staffList[i], so each per-slot UI array needs at least as many entries as
        /// there are hired staff. Each dropdown and role label is set from the staff type.
        /// </summary>
        private void Staff_UpdateStatus()
        {
            List<StaffSystem.StaffDataSave> staffList = GameManager.Instance.GetSavedDataWorld.GetListOfStaffHired;
            for (int i = 0; i < staffList.Count; i++)
            {
                _uiStaffData.StaffObj[i].SetActive(true);

                _uiStaffData.StaffName[i].text = staffList[i].GetStaffName;

                if(staffList[i].GetStaffType == StaffType.Housekeeper)
                {
                    if (_uiStaffData.StaffDropdown[i].value != 0)
                    {
                        _uiStaffData.StaffDropdown[i].value = 0;
                    }
                    _uiStaffData.StaffRole[i].text = Language_GetTextById("staffHousekeeper");
                } else if (staffList[i].GetStaffType == StaffType.ShopWorker)
                {
                    if (_uiStaffData.StaffDropdown[i].value != 1)
                    {
                        _uiStaffData.StaffDropdown[i].value = 1;
                    }
                    _uiStaffData.StaffRole[i].text = Language_GetTextById("staffSeller");
                }

                // The salary is looked up by the integer value of the staff type.
                _uiStaffData.StaffSalary[i].text = "$" + StaffSystem.StaffManager.Instance.GetStaffSalaries[(int)staffList[i].GetStaffType];
            
                // All fire buttons start hidden; ShowFireButton reveals one at a time.
                _uiStaffData.StaffFireButton[i].gameObject.SetActive(false);
            }

            // With a gamepad, focus starts on the first staff dropdown so the window can be
            // navigated.
            if ((staffList.Count > 0) && GamepadPlatformSetter.UsingGamepad) _uiStaffData.StaffDropdown[0].Select();
        }

        public void ShowFireButton(int staffIndex)
        {
            for(int i=0; i < _uiStaffData.StaffFireButton.Length; i++)
            {
                // Only the button at staffIndex stays visible; an index outside the array hides
                // them all.
                _uiStaffData.StaffFireButton[i].gameObject.SetActive(i == staffIndex);
            }
        }

        public void Staff_DropdownChanged()
        {
            List<StaffSystem.StaffDataSave> staffList = GameManager.Instance.GetSavedDataWorld.GetListOfStaffHired;
            // Active slots line up with staffList order because Staff_UpdateStatus activates them
            // in that order, so slot i's dropdown value becomes staffList[i]'s new job.
            for(int i =0; i < _uiStaffData.StaffObj.Length; i++)
            {
                if (_uiStaffData.StaffObj[i].activeSelf)
                {
                    GameManager.Instance.StaffChangeJob(staffList[i], (StaffType)_uiStaffData.StaffDropdown[i].value);
                }
            }
            // Refreshes the labels so they show the jobs just applied.
            Staff_UpdateStatus();
        }

        #endregion

        #region Finance
        /// <summary>
        /// The Daily, Monthly and Yearly label arrays are indexed by FinanceTransaction value, so
        /// label i shows that category's total for the period. The balances sum each period's whole
        /// set through GetFinanceSum.
        /// </summary>
        private void FinancePrepareWindow()
        {
            SaveDataWorld saveData = GameManager.Instance.GetSavedDataWorld;
            for (int i=0; i < uiFinanceData.Daily.Length; i++)
            {
                uiFinanceData.Daily[i].text = saveData.GetFinanceDaily((FinanceTransaction)i).ToString();
            }
            for(int i=0; i < uiFinanceData.Monthly.Length; i++)
            {
                uiFinanceData.Monthly[i].text = saveData.GetFinanceMonthly((FinanceTransaction)i).ToString();
            }
            for (int i=0; i < uiFinanceData.Yearly.Length; i++)
            {
                uiFinanceData.Yearly[i].text = saveData.GetFinanceYearly((FinanceTransaction)i).ToString();
            }

            uiFinanceData.DailyBalance.text = saveData.GetFinanceSum(saveData.GetFinanceDaily()).ToString();
            uiFinanceData.MonthlyBalance.text = saveData.GetFinanceSum(saveData.GetFinanceMonthly()).ToString();
            uiFinanceData.YearlyBalance.text = saveData.GetFinanceSum(saveData.GetFinanceYearly()).ToString();
            uiFinanceData.CoinsLeft.text = GameManager.Instance.GetPlayerCharacterData.GetCoins.ToString();
            uiFinanceData.LastYearProfit.text = saveData.GetFinanceLastYear.ToString();
        }
        #endregion


        #region Sailing
        private void SelectFirstSailingPoint()
        {
            // Clears the current selection so Select below takes effect on a fresh state.
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);

            // A remembered button wins even without a gamepad; the defaults below apply only on a
            // gamepad.
            if (lastFocus != null)
            {
                lastFocus.Select();
                return;
            }

            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            // The airship selects the back-home button away from point 0 and the destination
            // button at point 0, matching which one SailingPrepareWindow shows. With a boat, the
            // button for the current island is selected.
            if (_isAirshipSailing)
            {
                if (GameManager.Instance.GetLastWorldScenePoint != 0) _uiSailingAirshipBackHome.GetComponent<Button>().Select();
                else _uiSailingAirshipDestination.GetComponent<Button>().Select();
            } else if (tempSavedVehicle != null)
            {
                uiSailingDestinations[(int)GameManager.Instance.GetLastWorldScenePoint].GetComponent<Button>().Select();
            }
        }
        /// <summary>
        /// Resets the sailing window and stores the vehicle and travel mode for the later calls.
        /// Airship mode hides the island list and enables travel straight away. Boat mode shows
        /// "---" and a message when there is no boat. With a boat it shows fuel and resistance as
        /// "left / max" and enables the destinations. Boat travel stays disabled until
        /// SailingSelectDestiny checks a destination. VehicleRepaired and VehicleRefueled call this
        /// again to refresh the numbers.
        /// </summary>
        public void SailingPrepareWindow(VehicleSaveData boatData, bool isAirship = false)
        {
            uiSailingWindow.SetActive(true);
            uiSailingDestinyWindow.SetActive(false);
            uiSailingMsgBg.SetActive(false);
            tempSavedVehicle = boatData;
            _isAirshipSailing = isAirship;
            _uiSailingFuelBtn.SetActive(false);
            _uiSailingRepairBtn.SetActive(false);
            _uiSailingAirshipDestination.SetActive(false);
            _uiSailingAirshipBackHome.SetActive(false);
            _uiSailingForBoat.SetActive(!_isAirshipSailing);
            _uiSailingForAirship.SetActive(_isAirshipSailing);
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);

            if (_isAirshipSailing)
            {
                for (int i = 0; i < uiSailingDestinations.Length; i++) uiSailingDestinations[i].SetActive(false);
                uiSailingDestinyNameAirship.text = "";
                // Away from point 0 only "back home" is offered; at point 0 only the outbound
                // destination is offered.
                if (GameManager.Instance.GetLastWorldScenePoint != 0) _uiSailingAirshipBackHome.SetActive(true);
                else _uiSailingAirshipDestination.SetActive(true);

                uiSailingDestinyTravelBtn.interactable = true;
            } else
            {
                if(tempSavedVehicle == null)
                {
                    for (int i = 0; i < uiSailingDestinations.Length; i++) uiSailingDestinations[i].SetActive(false);
                    uiSailingBoatFuel.text = "---";
                    uiSailingBoatResistance.text = "---";
                    SailingShowMsg("youDontHaveBoat");
                } else
                {
                    uiSailingBoatFuel.text = tempSavedVehicle.GetFuelLeft.ToString() + " / " + tempSavedVehicle.GetFuelCapacity.ToString();
                    uiSailingBoatResistance.text = tempSavedVehicle.GetResistanceLeft.ToString() + " / " + tempSavedVehicle.GetMaxResistance.ToString();
                    _uiSailingFuelBtn.SetActive(true);
                    _uiSailingRepairBtn.SetActive(true);
                    for (int i = 0; i < uiSailingDestinations.Length; i++)
                    {
                        uiSailingDestinations[i].SetActive(true);
                        uiSailingDestinations[i].GetComponent<UiButtonAnimator>().ButtonEnable(true);
                        uiSailingDestinations[i].GetComponent<Animator>().SetBool("Grey", false);
                    }
                    //there is no point for sailing for the same island
                    uiSailingDestinations[(int)GameManager.Instance.GetLastWorldScenePoint].GetComponent<UiButtonAnimator>().ButtonEnable(false, false);
                    // The button for the current world point is disabled and greyed, e.g. point 2
                    // greys uiSailingDestinations[2].
                    uiSailingDestinations[(int)GameManager.Instance.GetLastWorldScenePoint].GetComponent<Animator>().SetBool("Grey", true);
                    //island number 1 hasnt done yet...
                    uiSailingDestinations[1].SetActive(false);
                }
                uiSailingDestinyTravelBtn.interactable = false;
            }

            _uiSailingForAirship.SetActive(_isAirshipSailing);

            // The map always opens at full view; ZoomOut also resets the zoom flag.
            WorldMap_ZoomOut();

        }

        public void SailingAirshipDestiny()
        {
            // Airship mode is set before selecting so SailingSelectDestiny takes the airship
            // branch for map 4.
            _isAirshipSailing = true;
            SailingSelectDestiny(4);
        }

        public void SailingAirshipBackHome()
        {
            // Map 0 is treated as home by SailingSelectDestiny, which shows "$0" and enables
            // travel for it.
            SailingSelectDestiny(0);
        }

        public void SailingSelectDestiny(int mapId)
        {
            // Remembers the button just used so SelectFirstSailingPoint can return focus to it.
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null) lastFocus = EventSystem.current.currentSelectedGameObject.GetComponent<Button>(); //get the last sailing button used
            // mapId indexes the spawn list before any check, so it must be a valid index there.
            PlayerSpawnPointData spawnData = GameManager.Instance.GetPlayerSpawnList[mapId];
            // Stored for SailingStartTravel, even when the destination is the current point.
            sailingTempMapId = mapId;

            // The current point cannot be a destination: the panels close and travel is disabled.
            if ((int)GameManager.Instance.GetLastWorldScenePoint == mapId)
            {
                uiSailingDestinyWindow.SetActive(false);
                _uiSailingForBoat.SetActive(false);
                _uiSailingForAirship.SetActive(false);
                uiSailingDestinyTravelBtn.interactable = false;
                return;
            }

            uiSailingDestinyWindow.SetActive(true);

            string name = Language_GetPoi(spawnData.PoiName);

            _uiSailingForBoat.SetActive(!_isAirshipSailing);
            _uiSailingForAirship.SetActive(_isAirshipSailing);

            if (_isAirshipSailing)
            {
                uiSailingDestinyNameAirship.text = name;
                if(mapId == 0)
                {
                    uiSailingAirshipCoins.text = "$0";
                    uiSailingDestinyTravelBtn.interactable = true;
                } else
                {
                    uiSailingAirshipCoins.text = "$" + GameManager.Instance.SailingGetAirshipCost().ToString();
                    // The shown cost and whether travel is allowed both come from GameManager for
                    // any map other than home.
                    uiSailingDestinyTravelBtn.interactable = GameManager.Instance.SailingCanUseAirship();
                }
            }
            else
            {
                uiSailingDestinyName.text = name;
                // The boat branch uses tempSavedVehicle below without a null check, so a boat must
                // have been stored by SailingPrepareWindow.
                float realFuel = GameManager.Instance.SailingGetFuelRealCosts(spawnData.TravelFuelCosts);
                float realDamage = GameManager.Instance.SailingGetDmgRealCosts(spawnData.TravelAttrition);
                //special ability for the player > Dont use fuel while sailing
                if (GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[(int)SkillType.Exploration] >= 4)
                {
                    uiSailingDestinyFuel.text = "<color=blue>" + realFuel.ToString() + "</color>";
                    uiSailingDestinyAttrition.text = "<color=blue>" + realDamage.ToString() + "</color>";
                }
                else
                {
                    uiSailingDestinyFuel.text = GameManager.Instance.SailingGetFuelRealCosts(spawnData.TravelFuelCosts).ToString();
                    uiSailingDestinyAttrition.text = realDamage.ToString();
                }

                //check if boat has fuel and resistance
                if (tempSavedVehicle.GetFuelLeft < realFuel)
                {
                    uiSailingDestinyTravelBtn.interactable = false;
                    SailingShowMsg("noFuelToTravel");
                }
                else if (tempSavedVehicle.GetResistanceLeft < realDamage)
                {
                    uiSailingDestinyTravelBtn.interactable = false;
                    SailingShowMsg("boatNotStrongEnough");
                }
                else
                {
                    uiSailingDestinyTravelBtn.interactable = true;
                    SailingShowMsg("travelGoodToGo");
                }
                // This check comes last, so an unavailable island overrides any earlier message
                // and disables travel.
                if (!GameManager.Instance.IsSailingAvailable(mapId))//destination is not available
                {
                    uiSailingDestinyTravelBtn.interactable = false;
                    SailingShowMsg("islandNotAvailable");
                }
            }
        }

        public void SailingCloseMenu()
        {
            // Clearing the mode means the window starts in boat mode unless it is next opened for
            // the airship.
            _isAirshipSailing = false;
            uiSailingWindow.SetActive(false);
        }

        /// <summary>
        /// Starts travel to sailingTempMapId. A negative id is logged and ignored. The airship
        /// passes zero fuel and damage with the airship flag. The boat passes the same real costs
        /// shown in the window.
        /// </summary>
        public void SailingStartTravel()
        {
            if(sailingTempMapId < 0)
            {
                Debug.LogError("PlayerHUD ERROR: sailing map ID is invalid.");
                return;
            }

            PlayerSpawnPointData spawnData = GameManager.Instance.GetPlayerSpawnList[sailingTempMapId];
            if (_isAirshipSailing)
            {
                StartCoroutine(GameManager.Instance.SailingStart(sailingTempMapId, 0, 0, true));
            }
            else
            {
                // Repeats the same-point guard, since calling this method directly bypasses the
                // button's interactable state.
                if ((int)GameManager.Instance.GetLastWorldScenePoint == sailingTempMapId) return;
                StartCoroutine(GameManager.Instance.SailingStart(sailingTempMapId, GameManager.Instance.SailingGetFuelRealCosts(spawnData.TravelFuelCosts),
                    GameManager.Instance.SailingGetDmgRealCosts(spawnData.TravelAttrition)));
            }

            // The window closes and the mode resets only after the coroutine has been started.
            uiSailingWindow.SetActive(false);
            _isAirshipSailing = false;
        }


        /// <summary>
        /// Shows the message background and the localized text for the key; SailingPrepareWindow
        /// hides the background again.
        /// </summary>
        private void SailingShowMsg(string msg)
        {
            uiSailingMsgBg.SetActive(true);
            uiSailingMsgText.text = Language_GetTextById(msg);
        }

        /// <summary>
        /// Refuses with a sound and message when there is no boat or resistance is already at
        /// maximum; otherwise GameManager does the repair. The Vehicle* methods below react to the
        /// results they are called with.
        /// </summary>
        public void VehicleRepairCall()
        {
            if (tempSavedVehicle == null)
            {
                audioItemCantUse.Play();
                SailingShowMsg("youDontHaveBoat");
                return;
            }
            if (tempSavedVehicle.GetResistanceLeft >= tempSavedVehicle.GetMaxResistance)
            {
                audioItemCantUse.Play();
                SailingShowMsg("noRepairNeeded");
                return;
            }
            GameManager.Instance.VehicleRepair(tempSavedVehicle);
        }

        public void VehicleRefuelCall()
        {
            if (tempSavedVehicle == null)
            {
                audioItemCantUse.Play();
                SailingShowMsg("youDontHaveBoat");
                return;
            }
            // Fuel is full when the amount left is at or above capacity, so no refuel is
            // requested.
            if (tempSavedVehicle.GetFuelLeft >= tempSavedVehicle.GetFuelCapacity)
            {
                audioItemCantUse.Play();
                SailingShowMsg("fuelAlreadyFull");
                return;
            }
            GameManager.Instance.VehicleRefuel(tempSavedVehicle);
        }

        public void VehicleRepaired(VehicleType vType)
        {
            // Rebuilding in boat mode refreshes the fuel and resistance text. The rebuild hides
            // the message background, so the message must be shown after it to stay visible.
            SailingPrepareWindow(tempSavedVehicle, false);
            if (vType == VehicleType.Boat) SailingShowMsg("boatRepaired");
            audioSailingRepair.Play();
        }
        public void VehicleRefueled(VehicleType vType)
        {
            SailingPrepareWindow(tempSavedVehicle, false);
            if (vType == VehicleType.Boat) SailingShowMsg("boatRefueled");
            audioSailingRefuel.Play();
        }

        public void VehicleNoRepairKit(VehicleType vType)
        {
            // The text appears only for a boat; the sound plays for any vehicle type.
            if (vType == VehicleType.Boat) SailingShowMsg("noRepairKit");
            audioItemCantUse.Play();
        }

        public void VehicleNoFuel(VehicleType vType)
        {
            if (vType == VehicleType.Boat) SailingShowMsg("noFuelToRefuel");
            audioItemCantUse.Play();
        }

        private IEnumerator WaitAndSelectFirstShopItem()
        {
            // Waits for the tutorial coroutine, then selects only if the game is still checking
            // the shop, since the player may have left meanwhile.
            yield return StartCoroutine(WaitForTutorials());
            if (GameManager.Instance.GetGameState == GameState.CheckingShop) SelectFirstShopItem();
        }

        public void SelectFirstShopItem()
        {
            // Clears the highlight on the remembered button for every input type; focus changes
            // below happen only on a gamepad.
            if(lastFocus != null && lastFocus.gameObject.activeSelf) lastFocus.GetComponent<UiButtonAnimator>()?.UiUnselect();
            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);

            // An active remembered button is restored first. Otherwise focus goes to the first
            // active inventory item, then to the first active chest item; if none are active,
            // nothing is selected.
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                lastFocus.Select();
                return;
            }

            for (int i = 0; i < uiShopInventoryItems.Length; i++)
            {
                if (uiShopInventoryItems[i].gameObject.activeSelf)
                {
                    uiShopInventoryItems[i].Select();
                    return;
                }
            }
            for (int i = 0; i < uiShopChestItems.Length; i++)
            {
                if (uiShopChestItems[i].gameObject.activeSelf)
                {
                    uiShopChestItems[i].Select();
                    return;
                }
            }
        }

        public void ManagementShopItemPopup()
        {
            // Remembers the selected button so closing the popup can return to it; this is null
            // when nothing is selected or the selection has no Button. EventSystem.current must
            // exist here.
            lastFocus = EventSystem.current.currentSelectedGameObject?.GetComponent<Button>();
            _uiPopupManagementShopItem.SetActive(true);
            // The Inventory tab is disabled while the popup is open and re-enabled when it closes.
            uiShopMenuButton[(int)ShopMenuTab.Inventory].ButtonEnable(false);
        }
        public void CloseShopItemPopup()
        {
            // Does nothing when the popup is already closed, so focus is only moved when a popup
            // was actually open.
            if (_uiPopupManagementShopItem.activeSelf)
            {
                _uiPopupManagementShopItem.SetActive(false);
                uiShopMenuButton[(int)ShopMenuTab.Inventory].ButtonEnable();
                SelectFirstShopItem();
            }
        }


        #endregion

    }
}
