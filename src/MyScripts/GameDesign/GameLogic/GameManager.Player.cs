using System;
using System.Collections;
using System.Collections.Generic;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Ui;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using Opsive.UltimateInventorySystem.UI.Item;
using Opsive.UltimateInventorySystem.UI.Item.ItemActions;
using Opsive.UltimateInventorySystem.UI.Panels;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Responsible for taking the games logic behind the concepts of games mechanics and dynamics.
    /// </summary>
    public partial class GameManager : JokerBehaviour
    {
        // METHODS

        // - Misc -
        /// <summary>
        /// NPCs/Store: the player buying from the store.
        /// </summary>
        public void TradeBuyItem(ItemSaveData item, int qty)
        {
            var itemData = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            // Make sure player has space in the inventory.
            if (!InventoryCheckIfThereIsSpace(itemData))
            {
                playerHud.GetAudioItemCantUse.Play();
                TradeUpdateHud();
                return;
            }
            var priceTotal = TradeGetItemWorthValue(true, itemData.GetWorthValue, qty);
            // Do player has money in his pocket?
            if (playerCharacterData.GetCoins < priceTotal)
            {
                playerHud.GetAudioItemCantUse.Play();
                TradeUpdateHud();
                return;
            }
            playerHud.AudioTradePlay();
            // The item is added before the coins are taken; both steps run only after both checks
            // pass.
            InventoryAddItem(itemData, qty, item.GetResistanceLeft, false);
            PlayerAddOrRemoveCoins((int)priceTotal, FinanceTransaction.DebitMisc);
            TradeUpdateHud();
        }

        /// <summary>
        /// NPCs/Store: gets how much an item worth.
        /// </summary>
        public float TradeGetItemWorthValue(bool isBuying, float baseValue, int qty)
        {
            // The unit price is already rounded before multiplying, so a unit of 30 bought 3 times
            // costs exactly 90.
            return Mathf.Round(TradeGetRealBuyValue(isBuying, baseValue) * qty);
        }

        /// <summary>
        /// NPCs/Store: closing the interface button.
        /// </summary>
        public void TradeClose()
        {
            // The chat ends before the HUD panels close and Playing returns.
            tempNpcController.ChatEnd(true);
            UpdateInventoryHud();
            playerHud.TradeClose();
            playerHud.TradeVehicleClose();
            SetGameState(GameState.Playing);
            CursorToggle(false, false);
        }

        /// <summary>
        /// NPCs/Store: get how much NPC is selling something to the player.
        /// </summary>
        public float TradeGetRealBuyValue(bool buying, float itemWorth)
        {
            // A buying price starts from tradeDefaultSellValue and gets the skill discount. A
            // selling price uses tradeDefaultBuyValue with no skill effect. Both are rounded to
            // whole numbers, though the return type is float.
            var valueToReturn = itemWorth * tradeDefaultSellValue;

            var skillLevelSales = playerCharacterData.GetSkillListLevel[7];
            if (buying)
            {
                var valueApplied = valueToReturn;
                // The discount is 40% at skill level 4 or more and 20% at level 1 to 3. A base of
                // 50 gives 30 at level 4 and 40 at level 1.
                if (skillLevelSales >= 4)
                {
                    valueApplied = valueToReturn - (valueToReturn * 0.4f);
                }
                else if (skillLevelSales >= 1)
                {
                    valueApplied = valueToReturn - (valueToReturn * 0.2f);
                }

                return (int)Mathf.Round(valueApplied);
            }

            return (int)Mathf.Round(itemWorth * tradeDefaultBuyValue);
        }

        /// <summary>
        /// NPCs/Store: player wants to buy a new vehicle.
        /// </summary>
        public void TradeBuyBoat(VehicleData vehicle, bool castOnline)
        {
            // Non-short-circuit & and | on bools give the same result as && and ||, since every
            // operand is evaluated anyway.
            if (IsMultiplayer & castOnline)
            {
                Online_Vehicle_BuyNewBoat(vehicle.GetBoatArrayId);
            }
            Debug.Log("Player just bought a new vehicle/boat: " + vehicle.GetVehicleType);

            GetSavedDataWorld.VehicleAddBoat(vehicle);
            VehicleLoadPlayerBoat();

            // When called in multiplayer with castOnline false, the boat is added locally but no
            // coins are taken and no achievement is set.
            if (!IsMultiplayer | castOnline)
            {
                PlayerAddOrRemoveCoins(vehicle.GetWorthValue, FinanceTransaction.DebitMisc);
                // If is the small boat: set achievement
                if (vehicle.GetVehicleType == VehicleType.Boat && vehicle.GetLocalizationName == "boat_2")
                {
                    AchievementsManager.Instance.SetAchievement(AchievementId.Bigger_is_better);
                }
            }
        }

        private void MessageAddNewToList(MessageData letter, bool castOnline)
        {
            GetSavedDataWorld.MessageAddNewInGame(letter.GetMessageId, GetCurrentDate);
            UpdateMessagesHud();
            playerHud.MessagesShowNewUi(Language_GetDialogues(letter.GetTitleCode));
            // Only a castOnline caller broadcasts the message; passing false records and shows it
            // locally only.
            if (castOnline)
            {
                Online_SendNewMessageId(letter.GetMessageId);
            }
        }

        private void HandleSleepingHours()
        {
            if (gameState != GameState.SleepMode)
            {
                return;
            }
            if (!playerIsSleeping)
            {
                return; // Thats the sleeping mode, not the effective sleep.
            }
            // Before the wake time is reached the player keeps sleeping; times are in the same
            // hour units as GetHoursPerDay.
            if (GetCurrentTime < playerTimeToWakeUp)
            {
                return;
            }

            // Player just woke up, current time must be greater than wake up time, but equal or less than a extra hour.
            if (GetCurrentTime > playerTimeToWakeUp + 1)
            {
                return;
            }
            PlayerWakeUp();
        }

        // - Player related -
        /// <summary>
        /// Player: recovers all stats (secret admin).
        /// </summary>
        private void RecoverAllPlayerStats()
        {
            playerCharacterData.UpdateHealth(playerCharacterData.GetMaxHealth);
            playerCharacterData.UpdateStamina(playerCharacterData.GetMaxStamina);
            playerCharacterData.UpdateBufferStatToAllGood();
            PlayerCheckBuffsIcons();
        }

        /// <summary>
        /// Player: executing action coroutine. Do not allow player to move during this time.
        /// </summary>
        public IEnumerator PlayerExecutingAction(float timer)
        {
            SetGameState(GameState.RunningAction);
            yield return new WaitForSeconds(timer);
            // Check if player is dead.
            if (playerCharacterData.GetCurrentHealth <= 0)
            {
                yield break;
            }
            SetGameState(GameState.Playing);
        }

        /// <summary>
        /// Player: player is going to sleep to appropriate option.
        /// </summary>
        public void PlayerSleepToggle(bool prepareToSleep)
        {
            if (!prepareToSleep)
            {
                localPlayerController.SleepingCancel();
            }
            // Entering sleep mode does not mean sleeping; playerIsSleeping turns true only in
            // PlayerSleepExecute.
            playerIsSleeping = false;
            SetGameState(prepareToSleep ? GameState.SleepMode : GameState.Playing);
            CursorToggle(prepareToSleep, false);
            
            if (prepareToSleep)
            {
                playerHud.SleepingHoursSetup();
            }
        }

        /// <summary>
        /// Player: confirm button for sleeping pressed.
        /// </summary>
        public void PlayerSleepConfirm(float hoursToSleep)
        {
            Debug.Log("Confirming sleeping!");
            localPlayerController.SleepingConfirm(); // Turn character to sleep mode.
            timeWeatherManager.PlayerSleepToggle(true);

            // MULTIPLAYER: Send ALL players that if he sleeps, all need to sleep for the same amount of time.
            if (IsMultiplayer)
            {
                Online_SetToSleepToOthers(hoursToSleep);
                // In multiplayer, PlayerHoursToSleep is not set here and the sleep isn't executed;
                // both wait for the online path.
                return;
            }

            PlayerHoursToSleep = hoursToSleep;
            PlayerSleepExecute();
        }

        /// <summary>
        /// Player: player will sleep, effectively.
        /// </summary>
        public void PlayerSleepExecute()
        {
            Game_ChangeTimeScale(false, true);
            
            // The wake time wraps past midnight with a single subtraction, so a sleep shorter than
            // one day is assumed. With 24 hours per day, sleeping 8 hours at 22 gives 30 - 24 = 6.
            playerTimeToWakeUp = GetCurrentTime + PlayerHoursToSleep;
            if (playerTimeToWakeUp >= timeWeatherManager.GetHoursPerDay)
            {
                playerTimeToWakeUp -= timeWeatherManager.GetHoursPerDay;
            }
            playerIsSleeping = true;
            // Sleep restores per hour: Tired drops by hours times energyRestoredPerHourSleep and
            // health rises by hours times healthRestoredPerHourSleep, both computed from
            // PlayerHoursToSleep before waking.
            playerCharacterData.UpdateBufferStat(PlayerBuffs.Tired, PlayerHoursToSleep * energyRestoredPerHourSleep * -1);
            PlayerCheckBuffsIcons();
            PlayerUpdateHealth(PlayerHoursToSleep * healthRestoredPerHourSleep);
            CursorToggle(false, false);

            // If player is well rested, then well rested will last at least 5 more hours
            if (playerCharacterData.GetBuffersList[(int)PlayerBuffs.WellRested] < 10 & PlayerHoursToSleep > 6)
            {
                playerCharacterData.UpdateBufferStat(PlayerBuffs.WellRested, 95);
            }
            Debug.Log("GameManager: Player will sleep and wake up around: " + playerTimeToWakeUp);
        }

        /// <summary>
        /// Player: player canceled sleeping.
        /// </summary>
        public void PlayerSleepCancel()
        {
            // Cancelling does nothing in single player.
            if (!IsMultiplayer)
            {
                return;
            }
            playerIsSleeping = false;
            localPlayerController.SleepingWakeUp();
            timeWeatherManager.PlayerSleepToggle(false);
            Game_ChangeTimeScale(false, false);
            SetGameState(GameState.Playing);
            
            _multiplayerMatch.Send_ResetPlayersWaitingToSleep();
            Online_DisableSleepWarnings();
        }

        /// <summary>
        /// Player: wakes up after sleeping finished.
        /// </summary>
        private void PlayerWakeUp()
        {
            // Any quest that needs to finish on waking up?
            for (var q = 0; q < GetSavedDataWorld.GetQuestsList.Count; q++)
            {
                var quest = GetSavedDataWorld.GetQuestsList[q];
                if (quest.IsCompleted)
                {
                    continue; // Ignore finished quests.
                } 
                var questData = QuestManager.Instance.GetQuestBasedOnId(quest.GetQuestId);
                // Find quest in array and finish it, if it's sleepToComplete.
                for (var i = 0; i < questData.GetQuestPhases.Length; i++)
                {
                    if (quest.GetPhaseRunning != i)
                    {
                        continue;
                    }
                    // Only the running phase is looked at; if it doesn't complete on sleep, the
                    // quest is skipped.
                    if (!questData.GetQuestPhases[i].GetSleepToComplete)
                    {
                        break;
                    }

                    // tempQuestData and tempQuestPhase are set before Quest_FinishPhase. Phases
                    // are passed 1-based, so index i is phase i + 1.
                    tempQuestData = questData;
                    tempQuestPhase = i + 1;
                    Quest_FinishPhase(tempQuestData.GetQuestId, tempQuestPhase, true);
                    break;
                }
            }

            playerIsSleeping = false;
            localPlayerController.SleepingWakeUp();
            CursorToggle(true, false);
            playerHud.SleepingHoursWokeUp();
            timeWeatherManager.PlayerSleepToggle(false);
            // DEBUG ONLY
            if (!doNotSaveAfterSleep)
            {
                // The game is saved before the time scale is restored, and only when
                // doNotSaveAfterSleep is off.
                Game_Save(false);
            }
            Game_ChangeTimeScale(false, itWillSleep: false);

            // MULTIPLAYER: In case he is last one in that didn't sleep yet when arrives home and sleeps
            if (IsMultiplayer)
            {
                _multiplayerMatch.ResetPlayersWaitingToSleep();
            }
            // Sleep warnings are cleared in single player too.
            Online_DisableSleepWarnings();
        }

        /// <summary>
        /// Player: set control to player in CharacterHandler (off from switching character).
        /// </summary>
        public void PlayerSetControlled()
        {
            playerCharacterHandler.SetPlayerControlled();
        }

        /// <summary>
        /// Player: receives damage and/or gets healed.
        /// </summary>
        public void PlayerUpdateHealth(float amount)
        {
            // DEBUG ONLY
            if (debugPlayerImmortal.isOn & amount < 0)
            {
                return;
            }
            // Damage is ignored while fainted, so the faint sequence cannot start twice. Healing
            // still passes, which the revive relies on.
            if (gameState == GameState.PlayerFainted & amount < 0)
            {
                return;
            }
            playerCharacterData.UpdateHealth(amount);
            // Health at or below zero starts the faint sequence; UpdateHealth is applied first so
            // the check sees the new value.
            if (playerCharacterData.GetCurrentHealth <= 0)
            {
                PlayerFaintedOrDied();
            }
        }

        /// <summary>
        /// Player: increase or decrease player's stamina.
        /// </summary>
        public void PlayerUpdateStamina(float amount)
        {
            playerCharacterData.UpdateStamina(amount);
        }

        /// <summary>
        /// Player: player buffs are constantly increasing/decreasing (except when sleeping or events running).
        /// </summary>
        public void PlayerUpdateAllBuffs(float[] buffs)
        {
            // buffs is indexed by the PlayerBuffs value and must be at least as long as
            // GetBuffersList.
            for (var i = 0; i < playerCharacterData.GetBuffersList.Length; i++)
            {
                var playerBuffs = (PlayerBuffs)i;
                if (playerBuffs == PlayerBuffs.Hungry | playerBuffs == PlayerBuffs.Thirsty)
                {
                    // When events running do not change
                    if (!_gameEventsManager.IsEventRunning)
                    {
                        playerCharacterData.UpdateBufferStat(playerBuffs, buffs[i]);
                    }
                    continue;
                }
                // When sleeping do not change
                if (playerBuffs == PlayerBuffs.Tired & gameState != GameState.SleepMode)
                {
                    // When events running do not change
                    if (!_gameEventsManager.IsEventRunning)
                    {
                        // An active buff reduces effect of tiredness
                        if (playerCharacterData.GetBuffersList[5] > 0)
                        {
                            playerCharacterData.UpdateBufferStat(playerBuffs, (buffs[i] / 1.3f));
                        }
                        else
                        {
                            playerCharacterData.UpdateBufferStat(playerBuffs, buffs[i]);
                        }
                    }
                    continue;
                }
                // Sick, WellFed and WellRested only change while above zero, so they fade out but
                // are never started here. Any other buff is left alone.
                if ((playerBuffs == PlayerBuffs.Sick & playerCharacterData.GetBuffersList[i] > 0)
                    | (playerBuffs == PlayerBuffs.WellFed & playerCharacterData.GetBuffersList[i] > 0)
                    | (playerBuffs == PlayerBuffs.WellRested & playerCharacterData.GetBuffersList[i] > 0))
                {
                    playerCharacterData.UpdateBufferStat(playerBuffs, buffs[i]);
                }
            }
            PlayerCheckBuffsIcons();
        }

        /// <summary>
        /// Player: player buffs are constantly increasing/decreasing (except when sleeping or events running).
        /// </summary>
        public void PlayerUpdateBuff(PlayerBuffs buff, float amount)
        {
            playerCharacterData.UpdateBufferStat(buff, amount);
            PlayerCheckBuffsIcons();
        }

        private void PlayerCheckBuffsIcons()
        {
            // Only the first six buffs have icons. Icons 1 to 3 are always shown. Icons 0, 4 and 5
            // show above 1, and none of the six has a threshold other than 1 or 85.
            for (var i = 0; i < 6; i++)
            {
                float buffValue;
                if (i == 0 | i == 4 | i == 5)
                {
                    buffValue = 1;
                }
                else
                {
                    buffValue = 85;
                }
                playerHud.UpdateBuffIcon((PlayerBuffs)i, (i >= 1 & i <= 3) | playerCharacterData.GetBuffersList[i] > buffValue, 
                    playerCharacterData.GetBuffersList[i], buffValue);
            }
        }

        // - Player's stats -
        /// <summary>
        /// Player: adding xp points for player (including skills).
        /// </summary>
        public void PlayerAddXpPoints(int xp, SkillType skillRelated)
        {
            // Checking level up...
            var levelUpMode = playerCharacterData.AddXpPoint(xp, skillRelated);
            // levelUpMode 1 is a level up, 2 a skill up and 3 both. The full heal by 9999 is done
            // only for mode 1.
            if (levelUpMode == 1)
            {
                playerHud.NewLevelUpShow();
                localPlayerController.PlayerLevelUp();
                PlayerUpdateHealth(9999); // Heal your HP!
            }
            else if (levelUpMode == 2)
            {
                playerHud.NewSkillUpShow(skillRelated);
                localPlayerController.PlayerLevelUp();
            }
            else if (levelUpMode == 3)
            {
                playerHud.NewLevelUpShow();
                playerHud.NewSkillUpShow(skillRelated);
                localPlayerController.PlayerLevelUp();
            }

            if (GetShowXp)
            {
                playerHud.UiMessage_ShowXp(xp, skillRelated);
            }

            // Achievement Check
            var skillsMax = 0;
            // Skill i maps to AchievementId i + 1, so the first ten achievement ids must follow
            // the skill order. Reaching level 5 in all ten also sets Skills_top.
            for (var i = 0; i < 10; i++)
            {
                if (playerCharacterData.GetSkillListLevel[i] >= 5)
                {
                    var skillAchievementId = (AchievementId)(i + 1);
                    AchievementsManager.Instance.SetAchievement(skillAchievementId);
                    skillsMax++;
                }
            }
            if (skillsMax >= 10)
            {
                AchievementsManager.Instance.SetAchievement(AchievementId.Skills_top);
            }
            UpdateMyStats();
        }

        /// <summary>
        /// Player: player has fainted or died.
        /// </summary>
        private void PlayerFaintedOrDied()
        {
            Debug.Log("GameManager: Player FAINTED!");
            // Player removes his weapon when is needed to use it after
            InventoryRemoveAnyItemEquipped(ItemType.Weapon, -1);
            UpdatePlayerHudFrequently();
            // Player not allowed to do anything till revive process.
            SetGameState(GameState.PlayerFainted);
            // Player loses a percentage of coins.
            PlayerAddOrRemoveCoinsPercent(faintedLostCoins * -1, FinanceTransaction.DebitMisc);
            // For stats
            PlayerAddNewStats(PlayerStat.TimesFainted, 1);
            StartCoroutine(PlayerReviveProcess());
        }
        
        /// <summary>
        /// Player: player revives process coroutine.
        /// </summary>
        private IEnumerator PlayerReviveProcess()
        {
            // Turn music off.
            StartCoroutine(Game_AudioMusicSmoothChange(true, null));
            yield return CoroutineVeryLongWait;
            StartCoroutine(playerHud.RevivePlayerFadeIn());
            yield return CoroutineLongWait;

            // Load his island he lives.
            yield return StartCoroutine(Game_RunTransitionScene(WorldScenesAndPoints.PlayerIsland, 1));
            ChatIconSet(0);

            // Move player to his room position
            var spawnletTransform = playerSpawnList[(int)lastWorldScenePoint].SpawnPointsTransform[lastSpawnId];
            if (IsMultiplayer)
            {
                if (IsMasterClient)
                {
                    localPlayerController.MovePlayerToPosition(spawnletTransform.position);
                }
                else
                {
                    localPlayerController.MovePlayerToPosition(spawnletTransform.position + new Vector3(0, 0f, -1));
                }
            }
            else
            {
                localPlayerController.MovePlayerToPosition(spawnletTransform.position);
            }
            
            // The camera jumps to the player's new position rather than following from the old
            // scene.
            CameraController.Instance.MoveToPosition(localPlayerController.transform.position);
            // This helps setup the correct music and indoors ambient
            timeWeatherManager.IndoorSceneToggle(playerSpawnList[(int)lastWorldScenePoint].SpawnSceneAmbientType[lastSpawnId]);

            // Yet waiting to recover
            SetGameState(GameState.PlayerFainted);

            yield return CoroutineLongWait;
            Game_ChangeTimeScale(false, false);
            StartCoroutine(playerHud.RevivePlayerFadeOut());
            yield return CoroutineVeryLongWait;
            PlayerRecoverFromFaintedOrDeath();
        }
        
        /// <summary>
        /// Player: player actually recovers from fainted stat.
        /// </summary>
        private void PlayerRecoverFromFaintedOrDeath()
        {
            Debug.Log("GameManager: Player recovered from fainted... ");
            // Turn music back on.
            Game_ChangeTimeScale(false);
            playerHud.TransitionMapsToggle(false);

            // VFx that helps player comeback
            VfxSystem.Instance.CallVFx(VfxId.BoomAura, localPlayerController.transform.position,
                Quaternion.identity, false);

            localPlayerController.RevivePlayer(); // Player needs to be revived after, otherwise it conflicts with VFX
            // Stamina, buffs and icons are reset before Playing is set, and the 25 health is added
            // after it.
            playerCharacterData.UpdateStamina(100);
            playerCharacterData.UpdateBufferStatToAllGood();
            PlayerCheckBuffsIcons();
            PlayerCheckBuffsIcons();
            SetGameState(GameState.Playing);
            PlayerUpdateHealth(25f);
            playerHud.MiniMapToggle(true);
            DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_firstTimeDead);
        }
        
        /// <summary>
        /// Player: add a new entry for player's stats.
        /// </summary>
        public void PlayerAddNewStats(PlayerStat statId, int amount = 1)
        {
            GetSavedDataPlayer.AddNewStats(statId, amount);
            UpdateMyStats();
        }
        
        /// <summary>
        /// Player: set a number for an entry for player's stats.
        /// </summary>
        public void PlayerSetStats(PlayerStat statId, int setValue)
        {
            GetSavedDataPlayer.SetStats(statId, setValue);
            UpdateMyStats();
        }
        
        /// <summary>
        /// Player & NPCs: Button of any message to player, like collecting something or arriving somewhere.
        /// </summary>
        public void PlayerShowUiMessage(string msg)
        {
            playerHud.UiMessage_ShowAny(msg);
        }

        /// <summary>
        /// PlayerVehicle: player started driving a vehicle.
        /// </summary>
        public void PlayerStartDriving(VehicleSaveData tempData)
        {
            playerHud.VehicleHud_ShowHud(tempData);
        }

        /// <summary>
        /// PlayerVehicle: Refreshing current position / speed in the hud.
        /// </summary>
        public void PlayerDrivingUpdate()
        {
            playerHud.VehicleHud_Update();
        }

        /// <summary>
        /// PlayerVehicle: Player ends driving.
        /// </summary>
        public void PlayerEndsDriving()
        {
            playerHud.VehicleHud_CloseHud();
        }

        /// <summary>
        /// Player: changes play rotation.
        /// </summary>
        public void PlayerRotateTo(Transform target)
        {
            playerCharacterHandler.SetTargetToRotateTo(target);
        }

        /// <summary>
        /// Player: force player changes clothes for no reason. (sleeping).
        /// </summary>
        public void PlayerForceChangeClothes(int clothesId)
        {
            playerCharacterHandler.ItemClothes_Set(GetSavedDataPlayer.GetCharacterData.GetGender, clothesId);
        }



        // - Achievements / objectives -
        /// <summary>
        /// Player / Achievement: check if player met all town characters.
        /// </summary>
        private bool PlayerMetAllNpcs()
        {
            return (GetSavedDataWorld.NpcMetAllTownNpcs(npcManager.GetQtyTownNpcs));
        }

        /// <summary>
        /// Player / Achievement: check if player maxed out all relationships with all town characters.
        /// </summary>
        private bool PlayerMaxedOutRelationshipsWithNpcs()
        {
            return (GetSavedDataWorld.NpcAllRelationsMaxed(npcManager.GetQtyTownNpcs));
        }

        // - Damage / Defense / Health by items -
        /// <summary>
        /// Player / Item: checking if player has an accessory and if this by chance will give him more health.
        /// </summary>
        private void PlayerUpdateIfUsingAccessoryForHealth()
        {
            var item = playerCharacterData.GetWearingItemByType(ItemType.Accessory);
            if (item != null)
            {
                // The health flag is true only while the worn accessory has item data id 225. It
                // is cleared when no accessory is worn.
                playerCharacterData.SetUsingAccessoryForHealth(item.GetItemDataId == 225);
            }
            else
            {
                playerCharacterData.SetUsingAccessoryForHealth(false);
            }
            UpdatePlayerHudFrequently();
        }

        /// <summary>
        /// Player / Item: gets the item's damage in the hands and check skill also.
        /// </summary>
        public float GetPlayerDamage()
        {
            if (localPlayerController.GetItemOnHandsInUse == null)
            {
                return 0;
            }
            // Get player sword damage based on skill
            var damage = localPlayerController.GetItemOnHandsInUse.GetDamageRange * (DebugSuperDamage ? 1000 : 1);
            // Anything in hands that is not a weapon does half damage, never below 1.
            if (localPlayerController.GetItemOnHandsInUse.GetItemType != ItemType.Weapon)
            {
                // Punch is 50% less damage
                damage /= 2;
                if (damage < 1)
                {
                    damage = 1;
                }
            }
            // Skill 6 adds a rounded bonus of 40% at level 5, 30% at 4 and 20% at 3. A base of 10
            // at level 4 becomes 13.
            if (playerCharacterData.GetSkillListLevel[6] >= 5)
            {
                damage += Mathf.Round(damage * 0.4f);
            }
            else if (playerCharacterData.GetSkillListLevel[6] >= 4)
            {
                damage += Mathf.Round(damage * 0.3f);
            }
            else if (playerCharacterData.GetSkillListLevel[6] >= 3)
            {
                damage += Mathf.Round(damage * 0.2f);
            }
            return damage;
        }
        
        /// <summary>
        /// Player / Item: gets the item's min damage in the hands.
        /// </summary>
        public float GetPlayerMinDamage()
        {
            if (localPlayerController.GetItemOnHandsInUse == null)
            {
                return 0;
            }
            // The minimum gets neither the skill bonus nor the non-weapon halving that
            // GetPlayerDamage applies.
            return localPlayerController.GetItemOnHandsInUse.GetDamageMin;
        }
        
        /// <summary>
        /// Player / Item: gets the item's max damage in the hands and check skill also.
        /// </summary>
        public float GetPlayerMaxDamage()
        {
            if (localPlayerController.GetItemOnHandsInUse == null)
            {
                return 0;
            }
            // The maximum gets the skill bonus but not the non-weapon halving.
            var damage = localPlayerController.GetItemOnHandsInUse.GetDamageMax;
            if (playerCharacterData.GetSkillListLevel[6] >= 5)
            {
                damage += Mathf.Round(damage * 0.4f);
            }
            else if (playerCharacterData.GetSkillListLevel[6] >= 4)
            {
                damage += Mathf.Round(damage * 0.3f);
            }
            else if (playerCharacterData.GetSkillListLevel[6] >= 3)
            {
                damage += Mathf.Round(damage * 0.2f);
            }
            return damage;
        }

        /// <summary>
        /// Player / Item: Gets full player defense (combining all worn clothes and accessories).
        /// </summary>
        public float GetPlayerDefense()
        {
            // Defense sums the base power of clothes, hat, accessory and boots that can give
            // defense. A bag is not counted, and an empty slot adds nothing.
            float defense = 0;
            var slotClothes = playerCharacterData.GetWearingItemByType(ItemType.Clothes);
            var slotHat = playerCharacterData.GetWearingItemByType(ItemType.Hat);
            var slotAccessory = playerCharacterData.GetWearingItemByType(ItemType.Accessory);
            var slotBoots = playerCharacterData.GetWearingItemByType(ItemType.Boots);
            if (slotClothes != null)
            {
                var itemRef = ItemManager.Instance.GetItemDataById(slotClothes.GetItemDataId);
                if (itemRef.CanGiveDefense)
                {
                    defense += itemRef.GetBasePower;
                }
            }
            if (slotHat != null)
            {
                var itemRef = ItemManager.Instance.GetItemDataById(slotHat.GetItemDataId);
                if (itemRef.CanGiveDefense)
                {
                    defense += itemRef.GetBasePower;
                }
            }
            if (slotAccessory != null)
            {
                var itemRef = ItemManager.Instance.GetItemDataById(slotAccessory.GetItemDataId);
                if (itemRef.CanGiveDefense)
                {
                    defense += itemRef.GetBasePower;
                }
            }
            if (slotBoots != null)
            {
                var itemRef = ItemManager.Instance.GetItemDataById(slotBoots.GetItemDataId);
                if (itemRef.CanGiveDefense)
                {
                    defense += itemRef.GetBasePower;
                }
            }
            return defense;
        }



        // - Quickslots -
        /// <summary>
        /// Player /Item: Toggling the quickslot selected.
        /// </summary>
        public void QuickSlotToggle(int slotNr)
        {
            var itemSaved = playerCharacterData.GetItemOnQuickSlot(slotNr);
            // The slot is remembered even when empty, so a later QuickSlotSelectLast returns to
            // it.
            lastQuickSlotUsed = slotNr;
            if (itemSaved == null)
            {
                // An empty slot unequips the weapon and leaves the HUD unchanged.
                InventoryRemoveAnyItemEquipped(ItemType.Weapon);
                return;
            }
            var reference = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            playerCharacterData.SetItemEquippedOnHands(itemSaved.GetUniqueSystemId);
            // Tell player to use it (binding the actions in his hands)
            if (reference.GetCharacterGraphicId > -1)
            {
                // The third argument shows the item as usable only while it has resistance left.
                playerCharacterHandler.ItemSetEquipped(reference.GetItemType, reference.GetCharacterGraphicId, itemSaved.GetResistanceLeft > 0, reference.GetAudioClip);
            }
            localPlayerController.ItemSetEquippedOnHands(itemSaved, reference);
            UpdateInventoryHud();
            playerHud.UpdateQuickSlotSelected(slotNr);
        }

        /// <summary>
        /// Player / Item: Already selected a quickslot button, now player will select to holster or equip on his hands with the keyboard / joystick.
        /// </summary>
        public void QuickSlotChangeByAxis(float axisInput)
        {
            if (!playerCharacterData.GetIfThereIsAnyQuickSlots())
            {
                return;
            }
            // Any input not above zero, including zero, moves to the previous slot.
            if (axisInput > 0f)
            {
                lastQuickSlotUsed += 1;
            }
            else
            {
                lastQuickSlotUsed -= 1;
            }
            // Slots run from 1 to 9 and wrap around at both ends.
            if (lastQuickSlotUsed < 1)
            {
                lastQuickSlotUsed = 9;
            }
            if (lastQuickSlotUsed > 9)
            {
                lastQuickSlotUsed = 1;
            }

            // Avoid empty quickslot
            if (playerCharacterData.GetItemOnQuickSlot(lastQuickSlotUsed) == null)
            {
                // Empty slots are skipped by recursing in the same direction, up to 8 extra steps.
                // The counter is reset only when a filled slot is found.
                quickSlotMoveTentative += 1;
                if (quickSlotMoveTentative < 9)
                {
                    QuickSlotChangeByAxis(axisInput);
                }
                return;
            }
            QuickSlotToggle(lastQuickSlotUsed);
            quickSlotMoveTentative = 0;
        }

        /// <summary>
        /// Player / Item: Select last quickslot selected (so player drops or equip back again).
        /// </summary>
        public void QuickSlotSelectLast()
        {
            QuickSlotToggle(lastQuickSlotUsed);
        }

        /// <summary>
        /// Player / Item:  Assigning an item to a quickslot action.
        /// </summary>
        public void QuickSlotAssignItem(ItemSaveData itemToAssign, int slotNr)
        {
            if (playerCharacterData.AssignQuickSlot(itemToAssign, slotNr))
            {
                playerHud.GetAudioItemSelect.Play();
            }
            else
            {
                playerHud.GetAudioItemCantUse.Play();
            }
            UpdateInventoryHud();
            // Reselecting the last slot refreshes what is held in case the assignment changed that
            // slot.
            QuickSlotSelectLast();
            playerHud.UpdatePlayerAtkDefStats();
        }



        // - Inventory -
        /// <summary>
        /// Player / Item: add a new item onto player's inventory.
        /// </summary>
        public void InventoryAddItem(ItemData originalItem, int qty, float resistance, bool collectedFromGround = false)
        {
            if (originalItem == null)
            {
                Debug.LogError("ERROR GameManager: item is blank!");
                return;
            }
            // Coin items never enter the inventory: qty is the coin amount, and no unique id is
            // used.
            if (originalItem.GiveCoinsAndConsume)
            {
                PlayerAddOrRemoveCoins(qty, FinanceTransaction.IncomeMisc);
                UpdateInventoryHud();
                UpdatePlayerHudFrequently();
                if (collectedFromGround)
                {
                    playerHud.ItemCollected_Show(originalItem, qty);
                }
                return;
            }
            // Copy data to world saved data
            var newUniqueId = GetSavedDataWorld.GetUniqueItemIdAndSetNext();
            var newItemSaved = PlayerManager.Instance.ItemCopyFromReference(newUniqueId, originalItem, qty, 
                timeWeatherManager.GetCurrentDate, resistance);
            playerCharacterData.AddNewItem(originalItem, qty, newItemSaved);
            if (collectedFromGround)
            {
                playerHud.ItemCollected_Show(originalItem, qty);
            }
            // If item is clothes/accessories/hats and I'm already wearing, then change graphics now
            if (originalItem.GetCharacterGraphicId > -1)
            {
                if (originalItem.GetItemType == ItemType.Clothes | originalItem.GetItemType == ItemType.Hat
                    | originalItem.GetItemType == ItemType.Bag)
                {
                    // The body graphics change at once only for clothes, hats and bags that arrive
                    // already equipped.
                    if (newItemSaved.IsEquippedInBody)
                    {
                        playerCharacterHandler.ItemSetEquipped(originalItem.GetItemType, originalItem.GetCharacterGraphicId, false, originalItem.GetAudioClip);
                    }
                }
            }
            // Achievement check.
            AchievementsManager.Instance.AddItemCollected(originalItem);
            PlayerUpdateIfUsingAccessoryForHealth();
            UpdateInventoryHud();
            Quest_CheckIfCanCompleteByItemCollect();
            Quest_ReadPinedList();
        }

        /// <summary>
        /// Player / Item: drops item from player's inventory.
        /// </summary>
        public void InventoryDropItem(ItemSaveData itemSaved, bool dropAll, int qty)
        {
            // Only allow to drop, if not equipped
            var reference = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            // Worn items cannot be dropped; the null check below only runs once this passes.
            if (reference != null && itemSaved.IsEquippedInBody)
            {
                Debug.LogError("GameManager: ERROR: You are wearing this item, cant drop!");
                return;
            }
            if (reference == null)
            {
                Debug.LogError("ERROR GameManager: Item CANNOT be null to drop!");
                return;
            }
            if (reference.IsDropLocked)
            {
                Debug.Log("GameManager: WARNING: Item CANNOT be dropped!");
                return;
            }
            // The item leaves the hands before the drop, so nothing stays bound to a removed item.
            InventoryRemoveItemEquipped(reference.GetItemType, itemSaved.GetUniqueSystemId, reference.GetCharacterGraphicId);
            // Create item, after this, remove from player
            var otherTransform = playerCharacterHandler.transform;
            // The quantity is read from itemSaved before RemoveItem. Removing first could leave
            // nothing to read for dropAll.
            CreateItemInScene(reference, otherTransform.position, dropAll ? itemSaved.GetQuantity : qty,
                stackUp: true, itemSaved.GetResistanceLeft, droppedFromPlayer: true);

            playerCharacterData.RemoveItem(itemSaved.GetUniqueSystemId, dropAll, qty);
            UpdateInventoryHud();
        }
    }
}
