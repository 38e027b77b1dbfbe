/*
 * Holds the GameManager's debug controls and several gameplay flows: banking, weddings, calendar
 * events, vacancy houses, coins, staff costs, pedestals, treasure results and tab tutorials.
 * HandleDebugs reads raw key state for shortcuts and copies debug UI toggles into the creature and
 * tourist managers. Most flows are window pairs that move the shared game state with SetGameState
 * and pause or resume time with Game_ChangeTimeScale. Each pair keeps the interacted prop, NPC or
 * pedestal in a temporary field between its open and confirm or close calls, so those calls must
 * come in that order. Coin changes go through PlayerAddOrRemoveCoins, which fixes the sign from
 * the transaction type and logs the same amount to the saved daily finance.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.StaffSystem;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager
    {
        /// <summary>
        /// Forwards a network update of a pet prop's food and water to listeners of
        /// OnPropPetSyncFoodAndWater. The arguments are passed as food then water, which is a
        /// different order from this method's name. With no subscriber, the null-conditional call
        /// does nothing.
        /// </summary>
        public void Online_Receive_PropPetSyncWaterAndFood(int propId, float food, float water)
        {
            OnPropPetSyncFoodAndWater?.Invoke(propId, food, water);
        }
        
                      #region DebugScreen

              /// <summary>
              /// Polls keyboard state through Input.GetKeyDown and GetKey, which only report the
              /// current frame, so a press is caught only if this runs every frame. It has three
              /// groups: shortcuts that work in any state, cheat keys limited to Playing and
              /// DebugMode, and the UI-toggle mirroring at the end, which runs in every state.
              /// </summary>
              private void HandleDebugs()
              {
                  // Outside play mode there is no input to read, so the method returns before
                  // touching any UI or manager.
                  if (!Application.isPlaying)
                  {
                      return;
                  }
                  
                  #region Keys Input Always Active
              
                      // Debug UI
                      if (Input.GetKeyDown(KeyCode.F11))
                      {
                          // F11 is not gated by cheats or game state, so the HUD can be hidden
                          // from any window.
                          playerHud.MainHudToggle();
                      }
              
                      // Cursor toggle
                      if(Input.GetKeyDown(KeyCode.F5))
                      {
                          // Passes the opposite of the current cursor visibility, so each F5 press
                          // flips it.
                          CursorToggle(!Cursor.visible);
                      }
              
                      // Increase game speed
                      if (!IsMultiplayer && Input.GetKeyDown(KeyCode.F2) && debugToggle.isOn && 
                          IsCheatEnabled && Time.timeScale > 0f)
                      {
                          // Speed-up needs single player, the debug toggle, cheats, and a running
                          // game; the timeScale > 0 check keeps a paused game paused. Each press
                          // adds 1 and the cap holds it at 8: from 1 the presses give 2, 3 … 8,
                          // and later presses leave it at 8.
                          Time.timeScale += 1f;
                          if (Time.timeScale > 8f)
                          {
                              Time.timeScale = 8f;
                          }
                      }
                      
                  #endregion

                  // The keys below are ignored while any other window state, such as banking or a
                  // pedestal prompt, is active.
                  if (gameState == GameState.Playing || gameState == GameState.DebugMode)
                  {
                      // Cheats activation
                      if (!IsCheatEnabled)
                      {
                          // G, J and L must all be held. deltaTime is added only while all three
                          // are down, and releasing any one resets the timer to 0, so the hold
                          // must be unbroken for just over 5 seconds. At 60 fps that is about 301
                          // frames.
                          if (Input.GetKey(KeyCode.G) && Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.L))
                          {
                              debugTimerToHoldToCheats += Time.deltaTime;
                              if (debugTimerToHoldToCheats > 5f)
                              {
                                  CoreManager.Instance.SetCheatToggle(true);
                                  Debug.Log("CHEATS ENABLED!");
                              }
                          }
                          else
                          {
                              debugTimerToHoldToCheats = 0f;
                          }
                      }
                      
                      // Activate DEBUG UI mode
                      if (Input.GetKeyDown(KeyCode.F1))
                      {
                          // F1 needs no cheats. Without cheats, DebugModeToggle only flips the
                          // core messages panel.
                          DebugModeToggle();
                      }
          
                      // Recover All Stats
                      if (Input.GetKeyDown(KeyCode.F3) && debugToggle.isOn && IsCheatEnabled)
                      {
                          Debug.Log("GameManager: DEBUG: Recovering all player's stats...");
                          RecoverAllPlayerStats();
                      }
          
                      // Give XP
                      if (Input.GetKeyDown(KeyCode.F6) && debugToggle.isOn && IsCheatEnabled)
                      {
                          Debug.Log("GameManager: DEBUG: Giving XP to skill");
                          // The log line prints even when the skill field is empty. XP is only
                          // given when the field has text, and DebugGiveXpSkill then checks the
                          // range.
                          if (!string.IsNullOrEmpty(debugSkillIdInput.text))
                          {
                              DebugGiveXpSkill();
                          }
                      }
          
                      // Free Camera On Off
                      if (Input.GetKeyDown(KeyCode.F7) && IsCheatEnabled)
                      {
                          // Unlike F2, F3 and F6, the F7 and F8 shortcuts do not need the debug
                          // toggle, only cheats.
                          DebugFreeCamToggle();
                      }
                      
                      // Max Relationships
                      if (Input.GetKeyDown(KeyCode.F8) && IsCheatEnabled)
                      {
                          DebugMaxRelationships();
                      }
                  }
                  
                  // Animal Grow Cheats
                  if (debugAnimalGrow.isOn != debugAnimalGrowChanged)
                  {
                      // Each toggle block compares the UI toggle with its cached last value and
                      // calls the manager only when they differ. A flip therefore reaches the
                      // manager once, not every frame, and the cache is updated first so the next
                      // frame sees no change.
                      debugAnimalGrowChanged = debugAnimalGrow.isOn;
                      creaturesManager.SetDebugAnimalGrow(debugAnimalGrowChanged);
                  }
        
                  // Animal Item Cheats
                  if (debugAnimalItemFast.isOn != debugAnimalItemFastChanged)
                  {
                      debugAnimalItemFastChanged = debugAnimalItemFast.isOn;
                      creaturesManager.SetDebugFastItemGrow(debugAnimalItemFastChanged);
                  }
        
                  // Cow Give Milk Cheats
                  if (debugCowGiveMilkFast.isOn != debugCowGiveMilkFastChanged)
                  {
                      debugCowGiveMilkFastChanged = debugCowGiveMilkFast.isOn;
                      creaturesManager.SetDebugMilkFast(debugCowGiveMilkFastChanged);
                  }

                  // Always Busy Tourist
                  if (debugForceMaxTourists.isOn != debugForceMaxTouristsChanged)
                  {
                      debugForceMaxTouristsChanged = debugForceMaxTourists.isOn;
                      touristManager.DebugToggleMaxTourists(debugForceMaxTouristsChanged);
                  }
              }

              /// <summary>
              /// With cheats, it refreshes the debug UI, flips the window, and switches the state.
              /// Playing goes to DebugMode, and any other state, DebugMode included, goes back to
              /// Playing. Window visibility and state are flipped separately, so they stay paired
              /// only if every change goes through this method.
              /// </summary>
              private void DebugModeToggle()
              {
                  if (IsCheatEnabled)
                  {
                      Online_UpdateDebugUi();
                      debugUiWindow.SetActive(!debugUiWindow.activeSelf);
                      SetGameState(gameState == GameState.Playing ? GameState.DebugMode : GameState.Playing);
                      CursorToggle();
                  }
                  
                  // Runs with or without cheats, so F1 always shows or hides the core debug
                  // messages.
                  debugCoreMessages.SetActive(!debugCoreMessages.activeSelf);
              }

              public void DebugCustomSave()
              {
                  Debug.Log("GameManager: Saving game by DEBUG!");
                  // Triggered from the debug UI, this saves the game on demand and passes true to
                  // Game_Save.
                  Game_Save(true);
              }
              
              public void DebugCreateItem()
              {
                  // int.Parse throws on empty or non-numeric text, so a bad field stops the method
                  // before anything is created. A quantity of 0 or less returns silently.
                  int itemId = int.Parse(debugItemInput.text);
                  int itemQty = int.Parse(debugItemQtyInput.text);
                  if (itemQty <= 0)
                  {
                      return;
                  }
                  
                  // Valid ids run from 0 to GetQtyOfItems − 1. With 400 items, id 399 passes and
                  // 400 logs "Wrong ITEM ID".
                  if (ItemManager.Instance.GetQtyOfItems <= itemId)
                  {
                      Debug.Log("GameManager: Wrong ITEM ID");
                      return;
                  }
                  
                  // The item is spawned at the local player's position, using the item's own base
                  // resistance as the last argument.
                  ItemData iTemp = ItemManager.Instance.GetItemDataById(itemId);
                  CreateItemInScene(iTemp, localPlayerController.transform.position, itemQty, true,
                      iTemp.GetBaseResistance);
              }
              
              private void DebugGiveXpSkill()
              {
                  // Only 0 through 9 are cast to SkillType, and every accepted id gets a fixed 50
                  // XP. Any other number is ignored without a log.
                  int skillId = int.Parse(debugSkillIdInput.text);
                  if (skillId >= 0 && skillId <= 9)
                  {
                      SkillType sType = (SkillType)skillId;
                      PlayerAddXpPoints(50, sType);
                  }
              }
              
              public void DebugGiveCoins()
              {
                  // The amount can be negative. IncomeMisc is not a debit type, so
                  // PlayerAddOrRemoveCoins keeps the sign, and "-100" removes 100 coins while
                  // still being recorded as misc income.
                  int coins = int.Parse(debugCoinsInput.text);
                  PlayerAddOrRemoveCoins(coins, FinanceTransaction.IncomeMisc);
              }
              
              public void DebugGenerateRandomQuest()
              {
                  Quest_Random_Generate();
              }
              
              public void DebugCreateQuestById()
              {
                  // Both fields are parsed before any check, so bad text throws here. The quest
                  // must be of type OpenQuest, or an error is logged and nothing happens.
                  int _questId = int.Parse(debugQuestById.text);
                  int _phaseId = int.Parse(debugQuestByIdPhase.text);
                  
                  if (QuestManager.Instance.GetQuestBasedOnId(_questId).GetQuestType != QuestType.OpenQuest)
                  {
                      Debug.LogError("ERROR: this is not an OPEN quest valid ID!");
                      return;
                  }
                  
                  // Flips debug mode before activating. From DebugMode this returns the game to
                  // Playing and closes the debug window. The quest is then activated for the local
                  // player with -1 for the fourth argument and is broadcast online.
                  DebugModeToggle();
                  Debug.Log("DEBUG: open quest by ID created. Make sure you had ONE interaction with the NPC before.");
                  Quest_ActivateQuest(Online_MyPlayerId, _questId, _phaseId, -1, castOnline: true);
              }
              
              public void Debug_SolveBridge()
              {
                  // Runs the Quest_CompleteQuest coroutine for the fixed quest id 3.
                  // Debug_SolvePierQuest does the same for id 2.
                  StartCoroutine(Quest_CompleteQuest(3));
              }
        
        
              public void Debug_SolvePierQuest()
              {
                  StartCoroutine(Quest_CompleteQuest(2));
              }
              
              public void Debug_BuyBoat()
              {
                  // Buys the boat set in the _debugBoatToBuy field, passing true as the second
                  // argument.
                  TradeBuyBoat(_debugBoatToBuy, true);
              }
        
              public void DebugForceRainOrSnow()
              {
                  // Calls WeatherStartOrStop with 1. DebugForceStopWeather passes 2 instead.
                  timeWeatherManager.WeatherStartOrStop(1);
              }
              
              public void DebugForceStopWeather()
              {
                  timeWeatherManager.WeatherStartOrStop(2);
              }
        
              private void DebugFreeCamToggle()
              {
                  // F7 can also be pressed in DebugMode, but free cam is refused there with this
                  // log. It only switches on from Playing.
                  if (gameState != GameState.Playing)
                  {
                      Debug.Log("Free cam can only be activated if GameState = Playing!");
                      return;
                  }
                  
                  // The local flag is flipped and then passed on, so the manager's flag and the
                  // controller's free-cam state change together.
                  debugFreeCamera = !debugFreeCamera;
                  localPlayerController.DebugFreeCam(debugFreeCamera);
              }

              public void DebugDeleteAllAnimals()
              {
                  Animal_DeleteAllAnimals();
              }
              
              public void DebugRandomizeCharVisual()
              {
                  // Random.Range with ints excludes the maximum. The draws are 0–1 for the first
                  // argument, 0–7 for the second, and colour indices 0–3 and 0–8, so
                  // GetColorFullOptions needs at least 9 entries.
                  localPlayerController.SetupCharacter(Random.Range(0, 2), Random.Range(0, 8),
                      PlayerManager.Instance.GetColorFullOptions[Random.Range(0, 4)],
                      PlayerManager.Instance.GetColorFullOptions[Random.Range(0, 9)]);
              }

              public void DebugCharVisualToggle()
              {
                  // Passes the opposite of the graphics root's current active state, so each call
                  // shows or hides the character.
                  playerCharacterHandler.CharacterGraphicsToggle(!playerCharacterHandler.GetGraphicsRoot.activeSelf);
              }

              public void DebugFpsToggle()
              {
                  debugFpsWindow.SetActive(!debugFpsWindow.activeSelf);
              }
              
              public void DebugGiveRndBadStatBuffer()
              {
                  // The integer Random.Range(1, 4) picks buff values 1, 2 or 3, never 0, and 5
                  // through 9 for the second argument.
                  PlayerUpdateBuff((PlayerBuffs)Random.Range(1, 4), Random.Range(5, 10)); 
              }

              public void DebugMultiplayerStatsToggle()
              {
                  _multiplayerStats.ToggleStats();
              }
              
              public void DebugResetRelationships()
              {
                  Debug.Log("DEBUG: All relationships were reset!");
                  // Delegates to the saved world data, so the change lands in save state directly,
                  // not in live NPC objects.
                  GetSavedDataWorld.NpcResetRelationships();
              }
              
              public void DebugMaxRelationships()
              {
                  Debug.Log("DEBUG: All relationships were reset!");
                  GetSavedDataWorld.NpcMaxRelationships();
              }
              
              public void DebugResetAllSideQuests()
              {
                  Debug.Log("DEBUG: All side quests were reset!");
                  GetSavedDataWorld.QuestsResetAllSides();
              }

              public void DebugActivateTreasurePlace()
              {
                  Debug.Log("DEBUG: activating a treasure place...");
                  // Picks and activates a random treasure place through the treasure place
                  // manager.
                  _treasurePlaceManager.ActivateRandomTreasurePlace();
              }

              public void Debug_Teleport(int islandId)
              {
                  // Leaves debug mode first so the debug window is closed, then starts the sailing
                  // coroutine to the given island id.
                  DebugModeToggle();
                  StartCoroutine(SailingStart(islandId));
              }

              public void Debug_ResetAchievements()
              {
                  AchievementsManager.Instance.ResetAllAchievements();
              }
              
              public void Debug_CompleteQuestPhase()
              {
                  // Uses quest id 0 in single player and 23 in multiplayer.
                  int questId = 0;
                  if (IsMultiplayer)
                  {
                      questId = 23;
                  }
        
                  int phaseNow = Quest_GetCurrentPhase(questId);
                  // A current phase of -1 is treated as nothing to finish, so the method returns
                  // without a log.
                  if (phaseNow == -1)
                  {
                      return;
                  }
        
                  Debug.Log("DEBUG: completing main quest phase for quest id " + questId + " and phase " + phaseNow);
                  // Finishes the current phase by passing the next phase number: phase 4 calls
                  // Quest_FinishPhase(id, 5).
                  Quest_FinishPhase(questId, phaseNow + 1);
              }
        
              public void Debug_QuestResetOne()
              {
                  // Runs the same steps as Debug_CompleteQuestPhase: it picks quest 0 or 23, skips
                  // a phase of -1, and finishes into the next phase.
                  int questId = 0;
                  if (IsMultiplayer)
                  {
                      questId = 23;
                  }
            
                  int phaseNow = Quest_GetCurrentPhase(questId);
                  if (phaseNow == -1)
                  {
                      return;
                  }
            
                  Debug.Log("DEBUG: completing main quest phase for quest id " + questId + " and phase " + phaseNow);
                  Quest_FinishPhase(questId, phaseNow + 1);
              }
              
              public void Debug_ToggleVersionText()
              {
                  // Shows or hides the game version text through CoreManager.
                  CoreManager.Instance.GameVersionTextToggle();
              }

              #endregion

        #region Banking

                  public void Banking_Open(InteractionHandler propTemp)
                  {
                      // Keeps the prop in _tempBankingPropInteracted, which Banking_Close reads
                      // and then clears, so every close must follow an open.
                      _tempBankingPropInteracted = propTemp;
                      _tempBankingPropInteracted.GetPropComponentBanking.SetUsing(true);

                      // Banking Rate Calculation
                      if (GetSavedDataPlayer.GetBankDaysPassed > 0)
                      {
                          // Interest is applied only when the bank is opened, covering all days
                          // counted since the last opening. The counter is then reset to 0, so the
                          // same days are not charged twice.
                          int bankCoins = Banking_CalculateRates();
                          GetSavedDataPlayer.SetBankCoinsDeposited = bankCoins;
                          GetSavedDataPlayer.SetBankDaysPassed = 0;
                      }
              
                      playerHud.Banking_MainWindowToggle(true);
                      SetGameState(GameState.BankingWindow);
                      // Passing true to Game_ChangeTimeScale is paired with false in
                      // Banking_Close. Marking the prop busy online uses its owned or scenery id.
                      Game_ChangeTimeScale(true);
                      
                      Online_PropIsBusy(propTemp.GetOwnedIdOrSceneryId, true);
                  }
                  
                  public void Banking_Close()
                  {
                      // Uses the stored prop to release it and then sets the field to null, so a
                      // second close without a new open would dereference null.
                      _tempBankingPropInteracted.GetPropComponentBanking.SetUsing(false);

                      playerHud.Banking_MainWindowToggle(false);
                      SetGameState(GameState.Playing);
                      Game_ChangeTimeScale(false);
                      
                      Online_PropIsBusy(_tempBankingPropInteracted.GetOwnedIdOrSceneryId, false);
                      _tempBankingPropInteracted = null;
                  }
        
                  /// <summary>
                  /// Mode 0 deposits and any other value withdraws. Neither branch checks the
                  /// player's coin count against qty.
                  /// </summary>
                  public void Banking_AddCoins(int mode, int qty)
                  {
                      // People Depositing
                      if (mode == 0)
                      {
                          // The deposit sends −qty as DebitMisc. PlayerAddOrRemoveCoins forces
                          // debit amounts negative, so the player loses qty and the bank gains
                          // qty.
                          PlayerAddOrRemoveCoins(qty * -1, FinanceTransaction.DebitMisc);
                          GetSavedDataPlayer.SetBankCoinsDeposited = GetSavedDataPlayer.GetBankCoinsDeposited + qty;
                      }
                      // People withdrawing
                      else
                      {
                          PlayerAddOrRemoveCoins(qty, FinanceTransaction.IncomeMisc);
                          GetSavedDataPlayer.SetBankCoinsDeposited = GetSavedDataPlayer.GetBankCoinsDeposited - qty;
                          
                          // If the stored balance drops below 0, an error is logged and the
                          // balance is clamped to 0. Withdrawing 80 from 50 pays 80 and leaves the
                          // balance at 0.
                          if (GetSavedDataPlayer.GetBankCoinsDeposited < 0)
                          {
                              Debug.LogError("ERROR: somehow, withdraw left bank with negative value!");
                              GetSavedDataPlayer.SetBankCoinsDeposited = 0;
                          }
                      }
                  }

                  /// <summary>
                  /// Compounds once per counted day at _bankingDayRates, which gives the deposit
                  /// times (1 + rate) to the power of days. With 1000 coins, a rate of 0.01 and 3
                  /// days: 1010, 1020.1, 1030.301, rounded to 1030.
                  /// </summary>
                  private int Banking_CalculateRates()
                  {
                      float coins = GetSavedDataPlayer.GetBankCoinsDeposited;
                      
                      for (int i = 0; i < GetSavedDataPlayer.GetBankDaysPassed; i++)
                      {
                          coins += coins * _bankingDayRates;
                      }
              
                      Debug.Log("Banking amount updated: " + coins);
                      // Mathf.Round rounds to the nearest whole number, with exact .5 going to the
                      // even one, before the cast to int.
                      return (int)Mathf.Round(coins);
                  }
                  
                  private void Banking_IncreaseDaysPassed()
                  {
                      // Adds one day to the counter that Banking_Open later uses and resets.
                      GetSavedDataPlayer.SetBankDaysPassed = GetSavedDataPlayer.GetBankDaysPassed + 1;
                  }

        #endregion
        
        #region Wedding

                  public bool IsPlayerWaitingForWedding()
                  {
                      // Reads the saved player flag set by Wedding_ConfirmProposal and cleared by
                      // Wedding_Finish.
                      return GetSavedDataPlayer.IsWaitingWedding;
                  }
                  
                  public bool IsPlayerMarried()
                  {
                      return GetSavedDataPlayer.IsMarried;
                  }
                  
                  public Transform GetMarriedNpcSpawnPoint => _marriedNpcSpawnPoint;
                  
                  public bool Wedding_CheckPossibleNpc(CharacterIds npcId)
                  {
                      // Passes the NPC id and _weddingMinRelLevel to the saved world data, which
                      // decides whether the relationship level qualifies.
                      return GetSavedDataWorld.NpcCheckRelationshipLevel(npcId, _weddingMinRelLevel);
                  }

                  public void Wedding_ShowProposalConfirmation(NpcController npcToPropose)
                  {
                      // Calls ChatIconSet with 0 before opening the proposal window.
                      ChatIconSet(0);

                      // The NPC is kept in _weddingTemporaryNpc for Wedding_ConfirmProposal, so
                      // confirming needs this call first. Time is paused until confirm or cancel
                      // resumes it.
                      _weddingTemporaryNpc = npcToPropose;
                      SetGameState(GameState.WeddingCheckWindow);
                      
                      playerHud.Wedding_WindowToggle(true);
                      Game_ChangeTimeScale(true);
                  }

                  public void Wedding_ConfirmProposal()
                  {
                      // The NPC is saved as the spouse and the player is flagged as waiting before
                      // the chat starts, so these choices are stored even if the chat is cut
                      // short.
                      playerHud.Wedding_WindowToggle(false);
                      
                      GetSavedDataPlayer.SetIsWaitingWedding = true;
                      GetSavedDataPlayer.SetMarriedToNpc = _weddingTemporaryNpc.GetNpcIdType;
                      Game_ChangeTimeScale(false);
                      
                      // Begin chat
                      NpcInteractionResult iResult = NpcInteractionResult.WeddingProposal_Yes;
                      Debug.Log("Player started to chat with NPC - " + _weddingTemporaryNpc.GetNpcIdType + ", " +
                                iResult);
                      
                      // Runs the chat coroutine with the chat phases the NPC returns for
                      // WeddingProposal_Yes, passing the NPC itself as the last argument.
                      StartCoroutine(ChatStartWithNpc(_weddingTemporaryNpc.GetNpcIdType,
                          _weddingTemporaryNpc.ChatGetChatDataOnInteraction(iResult).GetChatPhases, true, 
                          _weddingTemporaryNpc));
                      
                      _weddingTemporaryNpc.ChatStartWithPlayer(localPlayerController.transform.position, true);
                      // Sets _weddingChatCheck while the proposal chat runs.
                      // Wedding_PrepareCalendar clears it again.
                      _weddingChatCheck = true;
                  }

                  public void Wedding_CancelProposal()
                  {
                      // Resumes time and returns to Playing. _weddingTemporaryNpc is left as it
                      // was and is replaced on the next proposal.
                      Game_ChangeTimeScale(false);
                      SetGameState(GameState.Playing);
                      playerHud.Wedding_WindowToggle(false);
                  }

                  /// <summary>
                  /// Prepare UI to choose a specific wedding date
                  /// Used in the end of a NPC chat
                  /// </summary>
                  private void Wedding_PrepareCalendar()
                  {
                      // Switches to the calendar state, opens the calendar, clears the flag set
                      // during the proposal chat, and pauses time until Wedding_ConfirmDate
                      // resumes it.
                      SetGameState(GameState.WeddingCalendarWindow);
                      playerHud.Wedding_CalendarToggle(true);
                      _weddingChatCheck = false;
                      Game_ChangeTimeScale(true);
                  }

                  /// <summary>
                  /// Player confirm wedding date
                  /// Use in the calendar window UI button
                  /// </summary>
                  public void Wedding_ConfirmDate(int month, int day)
                  {
                      // Tries to remove item 387 from the inventory. The result is not checked, so
                      // the month and day are saved either way.
                      InventoryTryDeleteItem(387);
                      Debug.Log("Player confirmed wedding date, month: " + month + ", day: " + day);
                      
                      GetSavedDataPlayer.SetWeddingMonth = month;
                      GetSavedDataPlayer.SetWeddingDay = day;
                      
                      SetGameState(GameState.Playing);
                      Game_ChangeTimeScale(false);
                  }

                  /// <summary>
                  /// Used in the last phase of wedding question chat
                  /// </summary>
                  public void Wedding_Finish()
                  {
                      // Sets married and clears waiting together, so after this the player is
                      // never both married and waiting.
                      GetSavedDataPlayer.SetIsMarried = true;
                      GetSavedDataPlayer.SetIsWaitingWedding = false;
                  }

        #endregion

        #region Calendar Game Events
        
                  // The GameEvent system is for holidays, festivals, etc
                  
                  /// <summary>
                  /// Prepare to start an GameEvent, with light visit
                  /// </summary>
                  public void GameEventSetPrepare()
                  {
                      // Only moves the game state to GameEventPrepare. Pausing time is done
                      // separately through GameEventPauseTimeSimulation.
                      SetGameState(GameState.GameEventPrepare);
                  }
                  
                  public void GameEventPauseTimeSimulation(bool toggle)
                  {
                      // True pauses and false resumes the time-weather simulation.
                      // GameEventMovePlayerBack passes false when the player returns.
                      timeWeatherManager.SetSimulationPause(toggle);
                  }

                  public void GameEventFinishedPreparation(AudioClip music)
                  {
                      // Starts a smooth music change to the given event music when preparation
                      // ends.
                      StartCoroutine(Game_AudioMusicSmoothChange(true, music));
                  }

                  public void GameEventCarryOn()
                  {
                      // Returns the state to Playing so the player can keep moving during the
                      // event.
                      SetGameState(GameState.Playing);
                  }
                  
                  public void GameEventFinishForTheDay()
                  {
                      // The festival stat is counted as soon as finishing starts, before any
                      // network reply.
                      PlayerAddNewStats(PlayerStat.FestivalsVisited);
                      
                      if (IsMultiplayer)
                      {
                          // In multiplayer the finish request is sent to the match and
                          // GameEventFinishExecute is not called here. Single player sets the
                          // state and then finishes straight away.
                          _multiplayerMatch.Send_GameEvent_TryToFinish();
                          SetGameState(GameState.GameEventFinishing);
                      }
                      else
                      {
                          SetGameState(GameState.GameEventFinishing);
                          GameEventFinishExecute();
                      }
                  }

                  public void GameEventFinishExecute()
                  {
                      // Starts the finishing steps in the game events manager.
                      _gameEventsManager.PrepareToFinishEvent();
                  }

                  public System.Collections.IEnumerator GameEventMovePlayerBack()
                  {
                      // Waits until the transition to the player's island is complete before
                      // restoring music, time and position, so nothing moves during the scene
                      // change.
                      yield return StartCoroutine(Game_RunTransitionScene(WorldScenesAndPoints.PlayerIsland));
                      
                      // Play sound and music again!
                      StartCoroutine(Game_AudioMusicSmoothChange(true));
                      
                      // Times running again!
                      GameEventPauseTimeSimulation(false);
                      
                      ChatIconSet(0);
                      
                      // Get spawn point and move player
                      Transform spawnPoint = playerSpawnList[0].SpawnPointsTransform[1];
                      if (IsMultiplayer)
                      {
                          // A non-host client is placed one unit toward negative Z from the host's
                          // point, so two players are not put at the same spot.
                          if (!IsMasterClient)
                          {
                              localPlayerController.MovePlayerToPosition(spawnPoint.position - Vector3.forward);
                          }
                          else
                          {
                              localPlayerController.MovePlayerToPosition(spawnPoint.position);
                          }
                      }
                      else
                      {
                          localPlayerController.MovePlayerToPosition(spawnPoint.position);
                      }
                      
                      // Teleport camera to player's position
                      CameraController.Instance.MoveToPosition(localPlayerController.transform.position);
                      SetGameState(GameState.Playing);
                  }
        #endregion
        
        #region VacancyHouse
                  // Run every day in EVENT PREPARE
                  private void VacancyHouse_Run()
                  {
                      // Only single player or the master client rolls rents. Other clients return
                      // here and take changes through VacancyHouse_ReceiveOnline.
                      if (IsMultiplayer && !IsMasterClient)
                      {
                          return;
                      }
            
                      // GET rented list
                      var rentedList = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsVacancyHouse == true);
            
                      // Decide Income
                      int income = 0;
                      // Rent is counted before the move-in and move-out rolls, so only houses
                      // already occupied pay. With 3 houses, 2 occupied and a rent of 50, income
                      // is 100.
                      for (int i = 0; i < rentedList.Count; i++)
                      {
                          if (rentedList[i].IsGuestInside)
                          {
                              income += _vacancyHouseManager.GetRentPayment;
                          }
                      }
            
                      // Generate income
                      if (income > 0)
                      {
                          // Rent is added as IncomeRents and kept positive. The trade sound plays
                          // only when the player is on their island.
                          PlayerAddOrRemoveCoins(income, FinanceTransaction.IncomeRents);
                          
                          // Play sound if player is on the player's island
                          if (lastWorldScenePoint == WorldScenesAndPoints.PlayerIsland)
                          {
                              playerHud.AudioTradePlay();
                          }
                      }
            
                      // Check rented list
                      for (int i = 0; i < rentedList.Count; i++)
                      {
                          // if nothing is inside, calculate chance to rent
                          if (!rentedList[i].IsGuestInside)
                          {
                              // Random.Range(0, 100) gives 0–99, so the chance works as a percent.
                              // A chance of 30 succeeds on 30 of 100 values, 0 never succeeds, and
                              // 100 or more always does.
                              if (Random.Range(0, 100) < _vacancyHouseManager.GetChanceToRent)
                              {
                                  rentedList[i].SetGuestInsideVacancyHouse(true);
                                  Online_Vacancy_SetTourist(rentedList[i].GetOwnedId, true);
                              }
                          }
                          // if anyone inside, calculate chance to move out
                          else
                          {
                              // Each house makes just one roll per run: a move-in roll if empty,
                              // or a move-out roll if occupied. A house cannot fill and empty on
                              // the same day.
                              if (Random.Range(0, 100) < _vacancyHouseManager.GetChanceToLeave)
                              {
                                  rentedList[i].SetGuestInsideVacancyHouse(false);
                                  Online_Vacancy_SetTourist(rentedList[i].GetOwnedId, false);
                              }
                          }
                      }
            
                      // Refreshes the vacancy house manager after all changes and broadcasts are
                      // done.
                      _vacancyHouseManager.VacancyHouseCheck();
                  }

                  // Run online: someone in the session
                  private void VacancyHouse_ReceiveOnline(int propId, bool isInside)
                  {
                      // Sets the guest flag on the first vacancy house whose owned id matches. An
                      // unknown id changes nothing, but the manager is still refreshed.
                      var rentedList = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsVacancyHouse == true);
                      for (int i = 0; i < rentedList.Count; i++)
                      {
                          if (rentedList[i].GetOwnedId == propId)
                          {
                              rentedList[i].SetGuestInsideVacancyHouse(isInside);
                              break;
                          }
                      }
                      
                      _vacancyHouseManager.VacancyHouseCheck();
                  }
            #endregion
        
        #region Upgrade House
        
                  public void HouseUpgrade_Toggle(bool toggle)
                  {
                      // Toggles the upgrade window, then sets the matching state and cursor. False
                      // always returns to Playing.
                      PlayerHouseManager.Instance.UiUpgradeWindowToggle(toggle);
            
                      if (toggle)
                      {
                          SetGameState(GameState.HouseUpgradeWindow);
                      }
                      else
                      {
                          SetGameState(GameState.Playing);
                      }
            
                      CursorToggle(toggle);
                  }
        #endregion
        
        #region Player coins
        
                  public void PlayerAddOrRemoveCoins(int coinsAmount, FinanceTransaction tType)
                  {
                      // The three debit types always apply a negative amount, whatever sign the
                      // caller used: DebitStaff with 200 becomes −200, and −200 stays −200. Every
                      // other type keeps the caller's sign.
                      if (tType == FinanceTransaction.DebitMisc || tType == FinanceTransaction.DebitStaff ||
                          tType == FinanceTransaction.DebitTaxes)
                      {
                          if (coinsAmount > 0)
                          {
                              coinsAmount *= -1;
                          }
                      }
                      
                      // The same signed amount goes to the player's coins and to the saved daily
                      // finance record, so the two stay in step.
                      playerCharacterData.AddOrRemoveCoins(coinsAmount);
                      GetSavedDataWorld.AddFinanceDailyTransaction(tType, coinsAmount);
                      
                      // Achievements
                      if(coinsAmount > 0)
                      {
                          // Only gains count toward the coins-collected achievement. Losses and
                          // zero are skipped.
                          AchievementsManager.Instance.AddCoinsCollected(coinsAmount);
                      }
                  }

                  private void PlayerAddOrRemoveCoinsPercent(float percentage, FinanceTransaction tType)
                  {
                      // Takes a percentage of the current coins and rounds it. With 1234 coins at
                      // 10 it gives 123.4, which rounds to 123. The sign then comes from tType in
                      // PlayerAddOrRemoveCoins.
                      int coinsAmount = Mathf.RoundToInt(playerCharacterData.GetCoins * (percentage / 100f));
                      PlayerAddOrRemoveCoins(coinsAmount, tType);
                  }

                  public void PlayerFinanceResetDaily()
                  {
                      // Clears the saved daily finance totals. The monthly and yearly resets below
                      // do the same for their periods.
                      GetSavedDataWorld.ResetFinanceDaily();
                  }

                  public void PlayerFinanceResetMonthly()
                  {
                      GetSavedDataWorld.ResetFinanceMonthly();
                  }
                  
                  public void PlayerFinanceResetYearly()
                  {
                      GetSavedDataWorld.ResetFinanceYearly();
                  }
            
                  /// <summary>
                  /// Use to drop coins as items
                  /// </summary>
                  /// <param name="amount">Amount of coins to drop</param>
                  public void PlayerDropCoins(int amount)
                  {
                      // Removes the coins as DebitMisc, then spawns the same amount as a coin item
                      // at the player's position.
                      PlayerAddOrRemoveCoins(amount, FinanceTransaction.DebitMisc);

                      CreateItemInScene(_itemAsCoinsToDrop, localPlayerController.transform.position, amount, true);
                  }
            #endregion
        
        #region Staff Costs
        
                  private void UpdateStaffCostsDaily()
                  {
                      var list = GetSavedDataWorld.GetListOfStaffHired;
                      
                      // Adds up the salary of each hired staff member, looked up by casting their
                      // type to int. Two staff at 30 and one at 20 give 80, and an empty list
                      // gives 0. The salary list needs an entry for every staff type.
                      _financeStaffDailyDebit 
                          = list.Sum(
                              t => StaffManager.Instance.GetStaffSalaries[(int)t.GetStaffType]);
                      
                      // The field keeps the positive total, while the saved daily staff entry is
                      // stored negated, for example −80.
                      GetSavedDataWorld.SetFinanceDailyForStaff(_financeStaffDailyDebit * -1);
                  }
        
                  /// <summary>
                  /// Returns the positive daily staff total from the last UpdateStaffCostsDaily
                  /// run.
                  /// </summary>
                  public int GetFinanceStaffDailyDebit => _financeStaffDailyDebit;
        #endregion
        
        #region Pedestal

                  public int Pedestal_GetSavedItemFromId(int pedestalId)
                  {
                      try
                      {
                          // Scans the saved pedestals and returns the item of the first one whose
                          // slot id matches.
                          for (int i = 0; i < GetSavedDataWorld.GetListOfPedestals.Count; i++)
                          {
                              PedestalSaveData pTemp = GetSavedDataWorld.GetListOfPedestals[i];
                              if (pTemp.GetSlotIdSaved == pedestalId)
                              {
                                  return pTemp.GetItemIdSaved;
                              }
                          }
                      }
                      catch
                      {
                          // Any exception during the scan is caught. The saved pedestal data is
                          // prepared and the method falls through to −1.
                          GetSavedDataWorld.Pedestal_Prepare();
                      }

                      // −1 means no item is saved for this pedestal.
                      return -1;
                  }
        
                  private void Pedestal_SetSavedItem(int pedestalId, int itemId)
                  {
                      GetSavedDataWorld.Pedestal_AddIntoSave(pedestalId, itemId);
                  }

                  public void Pedestal_PromptToAddItem(int pedestalId, int itemId, PropComponentPedestal prop)
                  {
                      // These three fields carry the request to Pedestal_ConfirmAddItem. The
                      // pedestal is marked busy online until it is cancelled or confirmed.
                      _tempPedestalId = pedestalId;
                      _tempPedestalItemId = itemId;
                      _tempPropPedestalScript = prop;
                      
                      CursorToggle(true);
                      playerHud.PedestalShowPrompt();
                      SetGameState(GameState.PedestalWindow);
                      
                      if (IsMultiplayer)
                      {
                          Online_PedestalIsBusy(pedestalId, true);
                      }
                  }

                  public void Pedestal_CancelAddingItem()
                  {
                      // Releases the busy mark and returns to Playing. The temporary fields are
                      // not cleared.
                      if (IsMultiplayer)
                      {
                          Online_PedestalIsBusy(_tempPedestalId, false);
                      }
                      
                      CursorToggle(false);
                      SetGameState(GameState.Playing);
                  }

                  public void Pedestal_ConfirmAddItem()
                  {
                      // Calls cancel first so the busy mark, cursor and state are reset even when
                      // nothing is placed. Then −1 ids or a missing prop end the method.
                      Pedestal_CancelAddingItem();

                      if (_tempPedestalId == -1 || _tempPedestalItemId == -1 || _tempPropPedestalScript == null)
                      {
                          return;
                      }

                      // The item is saved, announced and broadcast only if it could be removed
                      // from the inventory.
                      if (InventoryTryDeleteItem(_tempPedestalItemId))
                      {
                          Pedestal_SetSavedItem(_tempPedestalId, _tempPedestalItemId);
                          OnPedestalSetItem?.Invoke(_tempPedestalId, _tempPedestalItemId);
                          
                          if (IsMultiplayer)
                          {
                              Online_PedestalSetItem(_tempPedestalId, _tempPedestalItemId);
                          }
                      }
                      
                      // The achievement check runs whether or not an item was placed.
                      Pedestal_CheckIfCollectedAll();
                  }
        
                  private void Pedestal_CheckIfCollectedAll()
                  {
                      // Passes the number of saved pedestal entries to the museum achievement
                      // check.
                      AchievementsManager.Instance.CheckMuseumItems(GetSavedDataWorld.GetListOfPedestals.Count);
                  }
        #endregion
        
        #region TreasurePlaces

                  public void Treasure_CouldNotActivateMap()
                  {
                      Debug.Log("Could not activate map!");
                      // Both treasure results return to Playing. Only the failure plays the "can't
                      // use" sound.
                      SetGameState(GameState.Playing);
                      
                      playerHud.GetAudioItemCantUse.Play();
                  }

                  public void Treasure_ActivatedMap()
                  {
                      Debug.Log("Map activated!");
                      SetGameState(GameState.Playing);
                  }
        #endregion
        
        #region Tutorial New

                  public void TutorialNew_PauseGameToggle(bool toggle)
                  {
                      Game_ChangeTimeScale(toggle);
                      // True pauses time and enters InNewTutorial. False resumes time and restores
                      // _previousGameState.
                      SetGameState(toggle ? GameState.InNewTutorial : _previousGameState);
                  }
                  
                  public void TutorialNew_ResetAll()
                  {
                      Debug.Log("All tutorials reset!");
                      // Clears every saved tutorial flag so the tutorials can show again.
                      GetSavedDataWorld.ResetAllTutorials();
                  }

                  private bool Tutorial_CheckTabsForTutorials(GameState gState)
                  {
                      // Each branch checks that its tutorial is not done and that the state is its
                      // tab. It then shows its messages, saves the tutorial as done, and returns
                      // true, so at most one tutorial shows per call and each shows only once.
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Quests) &&
                          gState == GameState.QuestsMode)
                      {
                          Tutorial_ShowDirectMsg("quests_1", true);
                          Tutorial_ShowDirectMsg("quests_0", false);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Quests);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Stats) && 
                          gState == GameState.StatsMode)
                      {
                          Tutorial_ShowDirectMsg("stats_2", true);
                          Tutorial_ShowDirectMsg("stats_1", false);
                          Tutorial_ShowDirectMsg("stats_0", false);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Stats);
                          return true;
            
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Inventory) && 
                          gState == GameState.InventoryMode)
                      {
                          Tutorial_ShowDirectMsg("items_2", true);
                          Tutorial_ShowDirectMsg("items_1", false);
                          Tutorial_ShowDirectMsg("items_0", false);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Inventory);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Skills) && 
                          gState == GameState.SkillsMode)
                      {
                          Tutorial_ShowDirectMsg("skills_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Skills);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Messages)
                          && gState == GameState.MessagesMode)
                      {
                          Tutorial_ShowDirectMsg("messages_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Messages);
                          return true;
                      }
                      
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Map) 
                          && gState == GameState.MapMode)
                      {
                          Tutorial_ShowDirectMsg("map_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Map);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Calendar) 
                          && gState == GameState.CalendarMode)
                      {
                          Tutorial_ShowDirectMsg("calendar_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Calendar);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Diary) 
                          && gState == GameState.DiaryMode)
                      {
                          Tutorial_ShowDirectMsg("diary_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Diary);
                          return true;
                      }
                      
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Npcs) 
                          && gState == GameState.RelationshipMode)
                      {
                          Tutorial_ShowDirectMsg("npcs_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Npcs);
                          return true;
                      }

                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.Tab_Finance) 
                          && gState == GameState.FinanceMode)
                      {
                          Tutorial_ShowDirectMsg("finance_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.Tab_Finance);
                          return true;
                      }
            
                      if (!GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(TutorialType.StaffSystem) 
                          && gState == GameState.StaffWindowMode)
                      {
                          Tutorial_ShowDirectMsg("staff_0", true);
                          GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(TutorialType.StaffSystem);
                          return true;
                      }
            
                      // False means either the state is not a tutorial tab or that tab's tutorial
                      // was already shown.
                      return false;
                  }
        #endregion
    }
}
