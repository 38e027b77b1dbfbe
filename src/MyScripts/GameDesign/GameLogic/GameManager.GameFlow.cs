/*
 * Handles region changes and in-game windows for the partial GameManager. A region change sets the
 * loading state and switches on the target terrains. It then loads the new sub-scene additively,
 * unloads the previous one, and waits until interiors report ready before play resumes. Toggling a
 * window moves gameState between Playing and the menu states, plays the open or close sound,
 * refreshes the matching HUD panel and sets the time scale. Music changes fade out and back in,
 * with the clip and volume chosen from region, day or night, season, scene ambience and point of
 * interest. The Online_ members forward prop, weather, day-cycle and player events to
 * _multiplayerMatch, and most of them return at once outside multiplayer.
 */
using System.Collections;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Characters;
using TMPro;

using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using MyScripts.KickStarter;
using KSPledges = MyScripts.GameCore.KickStarterPledge;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;


namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        /// <summary>
        /// Paints the terrain under each prop in _listOfTempCreatedProps, spreading the work over
        /// several physics steps. Null entries are skipped and do not count toward a batch.
        /// </summary>
        private IEnumerator Game_LoadPropsTerrainTexture()
        {
            var listCount = _listOfTempCreatedProps.Count;
            var waitCount = 0;
            for (var i = 0; i < listCount; i++)
            {
                var propToPaint = _listOfTempCreatedProps[i];
                if (propToPaint == null) continue;
                PaintTerrain(propToPaint.transform.position,
                    propToPaint.GetTerrainPaintIdIn, propToPaint.GetTerrainPaintIdOut,
                    propToPaint.GetTerrainPaintSize);
                
                // Waits one fixed step after every 21 painted props. For example, the 21st prop
                // takes waitCount from 20 to 21, which passes the "<= 20" test, so the loop yields
                // and resets the counter. With 50 props the loop yields twice and paints the last
                // 8 without waiting.
                waitCount++;
                if (waitCount <= 20) continue;
                yield return new WaitForFixedUpdate();
                waitCount = 0;
            }
        }
        
        private void Game_PrepareFinishIntro()
        {
            // The minimap follows the local player, and it is shown only when the last scene
            // ambience is Outdoor.
            miniMapCam.SetTarget(localPlayerController.transform);
            playerHud.MiniMapToggle(lastSceneAmbientType == SceneAmbientType.Outdoor);
        }
        
        public void Game_QuestsInitialChecked()
        {
            questManagerInitialCheck = true;
        }
        
        /// <summary>
        /// The enum value doubles as the index into playerSpawnList. Each entry's Terrains are
        /// switched on only for the matching index and off for every other entry.
        /// </summary>
        private IEnumerator Game_LoadSubMap(WorldScenesAndPoints pointToLoad)
        {
            OnSubMapLoadStart?.Invoke();
            var mapToLoad = (int) pointToLoad;
            
            for (var i = 0; i < playerSpawnList.Length; i++)
            {
                for (var j = 0; j < playerSpawnList[i].Terrains.Length; j++)
                {
                    playerSpawnList[i].Terrains[j].SetActive(mapToLoad == i);
                }
                
                // Waits one fixed step per spawn entry, so switching many terrains does not all
                // land in a single frame.
                yield return new WaitForFixedUpdate();
            }
            
            parentForObjsByPlayer.gameObject.SetActive(true);
            parentForAnimalsByPlayer.gameObject.SetActive(true);

            // _doNotLoadSubmap can skip the scene load only inside the editor. In a build the
            // sub-scene is always loaded.
            if (!_doNotLoadSubmap || !Application.isEditor)
            {
                yield return StartCoroutine(Game_LoadSubScene(playerSpawnList[mapToLoad].SceneName));
            }
            else
            {
                Debug.Log("Skipping submap to load... (DEBUG ONLY)");
            }

            // Tells other players which region and spawn point this player is in. Outside
            // multiplayer this call returns without sending.
            Online_Region_PlayerSync(lastWorldScenePoint, lastSpawnId);
            yield return new WaitForFixedUpdate();
            Debug.Log("GameManager: Sub-maps done!");
            OnSubMapLoaded?.Invoke();
        }
        
        /// <summary>
        /// Loads the named scene on top of the open ones and finishes only once Unity reports the
        /// async operation done. Callers that yield on this coroutine therefore continue only after
        /// the scene is in memory.
        /// </summary>
        private IEnumerator Game_LoadSubScene(string sceneName)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            asyncLoad.allowSceneActivation = true;
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }
        
        /// <summary>
        /// StartCoroutine runs the transition up to its first yield before returning. gameState is
        /// therefore already LoadingSubMaps when WorldMapToggle runs.
        /// </summary>
        public void Game_TransitionScene(WorldScenesAndPoints point, int spawnPointId)
        {
            StartCoroutine(Game_RunTransitionScene(point, spawnPointId));
            WorldMapToggle();
        }

        /// <summary>
        /// Changes region in this order: record the target, show the transition overlay, load the
        /// new sub-map, unload the old scene, then wait for interiors. The old scene is unloaded
        /// only after the new one is loaded, so a loaded region exists at every point.
        /// islandInteriorsLoaded is cleared first, so the wait below holds until
        /// Game_PreLoadInteriors runs again for the new region.
        /// </summary>
        private IEnumerator Game_RunTransitionScene(WorldScenesAndPoints point, int spawnPointId = 0)
        {
            islandInteriorsLoaded = false;
            var playerWasDead = gameState == GameState.PlayerFainted;
            Debug.Log("GameManager: Loading new region: " + point);
            
            // The previous point is captured before the fields are overwritten, because the unload
            // step needs the old scene's name.
            var lastPoint = lastWorldScenePoint;
            lastWorldScenePoint = point;
            lastSpawnId = spawnPointId;
            
            SetGameState(GameState.LoadingSubMaps);
            playerHud.TransitionMapsToggle(true);
            if (playerWasDead)
            {
                playerHud.TransitionMapsSetText(Language_GetTextById("recovering"));
            }
            
            yield return StartCoroutine(Game_LoadSubMap(lastWorldScenePoint));

            var asyncLoad = SceneManager.UnloadSceneAsync(playerSpawnList[(int)lastPoint].SceneName);
            asyncLoad.allowSceneActivation = true;
            while (!asyncLoad.isDone)
            {
                yield return null;
            }

            // After fainting, the state stays LoadingSubMaps and the overlay stays visible,
            // showing the "recovering" text. Returning to play is then left to whatever handles
            // the recovery. VehicleBoatIslandReposition runs in both cases.
            if (!playerWasDead)
            {
                // This loop polls the flag that Game_PreLoadInteriors sets, waiting
                // CoroutineLongWait between checks.
                while (!islandInteriorsLoaded)
                {
                    yield return CoroutineLongWait;
                }
                
                SetGameState(GameState.Playing);
                playerHud.TransitionMapsToggle(false);
                Game_AudioMusicDayNightSet();
            }

            VehicleBoatIslandReposition();
        }

        /// <summary>
        /// Routes through Game_TogglePlayerWindows, so a second call with InGamePaused returns to
        /// Playing. The date and hour display is refreshed in both directions.
        /// </summary>
        public void Game_PauseToggle()
        {
            Game_TogglePlayerWindows(GameState.InGamePaused);
            timeWeatherManager.UpdateDateAndHourUi();
        }

        /// <summary>
        /// Records the player position, region and spawn point before saving. With no local
        /// controller, the position saved is Vector3.zero.
        /// </summary>
        public void Game_Save(bool fromMenu)
        {
            GetSavedDataWorld.SetPlayerPosition(localPlayerController == null 
                ? Vector3.zero : localPlayerController.transform.position);
            GetSavedDataWorld.SetWorldPointSaved = lastWorldScenePoint;
            GetSavedDataWorld.SetPlayerSpawnPointId = lastSpawnId;
            // Single-player always passes true to SaveGame. In multiplayer only the master client
            // passes true.
            if (!IsMultiplayer)
            {
                PlayerManager.Instance.SaveGame(true);
            }
            else
            {
                PlayerManager.Instance.SaveGame(IsMasterClient);
            }

            // A save from the menu is also broadcast to the other players, but only by the master
            // client while connected and in a room.
            if (fromMenu && IsMultiplayer && IsMasterClient && Online_IsConnectedAndInRoom)
            {
                _multiplayerMatch.Send_GameToSave();
            }
        }

        /// <summary>
        /// Opens the window tied to gState, or closes it when the window is already open. Nothing
        /// happens while any tutorial is open.
        /// </summary>
        public void Game_TogglePlayerWindows(GameState gState)
        {
            if (IsAnyTutorialOpen)
            {
                return;
            }

            // These checks read the state before the change, so the stats, inventory and skills
            // panels refresh both when opening and when closing.
            if (gameState == GameState.StatsMode || gState == GameState.StatsMode
                || gameState == GameState.InventoryMode || gState == GameState.InventoryMode)
            {
                UpdateMyStats(); 
            }

            if (gameState == GameState.SkillsMode || gState == GameState.SkillsMode)
            {
                UpdateSkillsHud();
            }

            // The close sound plays when leaving any menu state for a non-menu state. The open
            // sound plays only when entering a menu directly from Playing, so switching from one
            // menu to another stays silent.
            if (IsInMenuGameState(gameState) && !IsInMenuGameState(gState))
            {
                playerHud.GetAudioInventoryClose.Play();
            }
            else if (IsInMenuGameState(gState) && gameState == GameState.Playing)
            {
                playerHud.GetAudioInventoryOpen.Play();
            }

            // If gState matches the current state, the call acts as a toggle and returns to
            // Playing. Calling with Playing while already Playing leaves the state as Playing.
            if (gState != gameState)
            {
                SetGameState(gState);
            }
            else
            {
                SetGameState(gameState == GameState.Playing ? gState : GameState.Playing);    
            }
            WorldMapToggle();

            // Maps the numeric state value to a background index for the top menus. Values 3 to 13
            // map to indices 0 to 10, so a state whose value is 5 selects index 2. Any other value
            // leaves the backgrounds untouched.
            var open = (int) gameState - 3;
            if (open >= 0 && open <= 10)
            {
                playerHud.TopMenusBgToggle(open);
            }
            
            CursorToggle();
            
            OnGameStateChange?.Invoke();

            if (gameState == GameState.QuestsMode)
            {
                UpdateQuestHud();
            }

            // Tutorial 23 opens when a window is open, tutorial mode is enabled, no tab tutorial
            // was opened for gState, tutorial 23 is not yet done, and the character data reports a
            // spoiled item.
            if (gameState != GameState.Playing 
                && GetSavedDataWorld.GetTutorialModeEnabled && !Tutorial_CheckTabsForTutorials(gState) 
                && !TutorialSystem.Instance.CheckIfTutorialIsDone(23)
                && GetSavedDataPlayer.GetCharacterData.GetSpoiledItem())
            {
                TutorialSystem.Instance.OpenTutorial(23, true);
            }

            // The first argument of Game_ChangeTimeScale is true only for the listed window states
            // and for the pause state. Every other state, including Playing, passes false.
            if (gameState == GameState.QuestsMode
                || gameState == GameState.StatsMode
                || gameState == GameState.InventoryMode
                || gameState == GameState.SkillsMode
                || gameState == GameState.MessagesMode
                || gameState == GameState.MapMode
                || gameState == GameState.CalendarMode
                || gameState == GameState.DiaryMode
                || gameState == GameState.RelationshipMode
                || gameState == GameState.FinanceMode
                || gameState == GameState.StaffWindowMode
                || gameState == GameState.CatalogueWindow
                || gameState == GameState.InGamePaused)
            {
                Game_ChangeTimeScale(true, false);
            }
            else
            {
                Game_ChangeTimeScale(false, false);
            }
        }

        /// <summary>
        /// Passing the current state makes Game_TogglePlayerWindows close whatever window is open
        /// and return to Playing.
        /// </summary>
        public void Game_ToggleCurrentPlayerWindows()
        {
            Game_TogglePlayerWindows(gameState);
        }

        /// <summary>
        /// Fades the music down by musicVolumeDamp per fixed step until it is silent, waits one
        /// more step, and optionally swaps the clip. It then fades back up to the target volume.
        /// For example, with a damp of 0.1 and a volume of 0.35, the fade-out steps through 0.25,
        /// 0.15, 0.05 and then a clamped 0, taking 4 steps.
        /// </summary>
        private IEnumerator Game_AudioMusicSmoothChange(bool changeClip, AudioClip clip = null)
        {
            while (audioForMusic.volume > 0.0f)
            {
                audioForMusic.volume -= musicVolumeDamp;
                if (audioForMusic.volume < 0.0f)
                {
                    audioForMusic.volume = 0.0f;
                }
                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForFixedUpdate();
            
            // The clip is replaced and restarted only when it differs from the current one, so
            // asking for the same track just dips and restores the volume. Passing changeClip true
            // with a null clip sets the clip to null whenever a clip was playing.
            if (changeClip && clip != audioForMusic.clip)
            {
                audioForMusic.clip = clip;
                audioForMusic.Play();
            }

            // The target volume is read after the fade-out, so it reflects lastSceneAmbientType at
            // that moment rather than when the coroutine started.
            var maxVol = lastSceneAmbientType ==  SceneAmbientType.IndoorHouse 
                ? musicMaxVolumeIndoor : musicMaxVolumeOutdoor ;
            
            while (audioForMusic.volume < maxVol)
            {
                audioForMusic.volume += musicVolumeDamp;
                if (audioForMusic.volume >= maxVol)
                {
                    audioForMusic.volume = maxVol;
                }
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Does nothing while a game event is starting or running. Region 0 uses the season's clip
        /// by day and a null clip at night. Every other region uses its own day or night soundtrack
        /// from playerSpawnList.
        /// </summary>
        public void Game_AudioMusicDayNightSet()
        {
            if (_gameEventsManager.IsEventStarting || _gameEventsManager.IsEventRunning)
            {
                return;
            }

            if ((int) lastWorldScenePoint == 0)
            {
                StartCoroutine(GetIfItIsNight ? 
                            Game_AudioMusicSmoothChange(true) : 
                            Game_AudioMusicSmoothChange(true, _audioForSeasons[(int) GetCurrentSeason]));
            }
            else
            {
                StartCoroutine(GetIfItIsNight ? 
                            Game_AudioMusicSmoothChange(true, playerSpawnList[(int) lastWorldScenePoint].SoundTrackNight) :
                            Game_AudioMusicSmoothChange(true, playerSpawnList[(int) lastWorldScenePoint].SoundTrackDay));
            }
        }

        /// <summary>
        /// Picks the music response for a scene ambience change. A point-of-interest override takes
        /// priority over the ambience.
        /// </summary>
        private void Game_AudioAdjustBySceneType(SceneAmbientType sat)
        {
            if (_gameEventsManager.IsEventStarting || _gameEventsManager.IsEventRunning)
            {
                return;
            }
            
            // While a point of interest overrides the music, its clip is used only by day. At
            // night the method returns without changing anything.
            if (audioChangedByPoi)
            {
                if (!GetIfItIsNight)
                {
                    StartCoroutine(Game_AudioMusicSmoothChange(true, audioByPoi));
                }
                return;
            }
            
            switch (sat)
            {
                case SceneAmbientType.IndoorCave:
                    StartCoroutine(Game_AudioMusicSmoothChange(true, audioForCaves));
                    break;
                // Crossing between Outdoor and IndoorHouse in either direction keeps the clip and
                // only fades to the other volume level. Each guarded case has to stay above the
                // unguarded case for the same value, because the unguarded case would otherwise
                // match first and the compiler rejects that order.
                case SceneAmbientType.Outdoor when lastSceneAmbientType == SceneAmbientType.IndoorHouse:
                    StartCoroutine(Game_AudioMusicSmoothChange(false));
                    break;
                case SceneAmbientType.Outdoor:
                    Game_AudioMusicDayNightSet();
                    break;
                case SceneAmbientType.IndoorHouse when lastSceneAmbientType == SceneAmbientType.Outdoor:
                    StartCoroutine(Game_AudioMusicSmoothChange(false));
                    break;
                case SceneAmbientType.IndoorHouse:
                    Game_AudioMusicDayNightSet();
                    break;
            }
        }

        /// <summary>
        /// Ignored while the last ambience is IndoorHouse. Otherwise it stores the override and
        /// reapplies music for the current ambience.
        /// </summary>
        public void Game_AudioCheckPoi(bool setNewMusic, AudioClip newAudio = null)
        {
            if (lastSceneAmbientType == SceneAmbientType.IndoorHouse)
            {
                return;
            }
            
            audioChangedByPoi = setNewMusic;
            audioByPoi = newAudio;
            Game_AudioAdjustBySceneType(lastSceneAmbientType);
        }

        /// <summary>
        /// Stats and XP are granted only when AddNewPlaceDiscovered returns true, and caves add one
        /// more stat. The on-screen message is shown either way, with the same flag passed to the
        /// HUD.
        /// </summary>
        public void Game_ShowPoiMessage(string poiId, bool isCave)
        {
            var placeWasDiscovered = GetSavedDataWorld.AddNewPlaceDiscovered(poiId);

            if (placeWasDiscovered)
            {
                PlayerAddNewStats(PlayerStat.PlacesDiscovered,1);
                PlayerAddXpPoints(placeDiscoveredXp, placeDiscoveredSkill);

                if (isCave)
                {
                    PlayerAddNewStats(PlayerStat.CavesFound,1);
                }
            }
            
            playerHud.PoiTriggerShow(GetTextReplacedByCodes(false, Language_GetPoi(poiId), chatAnswerColor), placeWasDiscovered);
        }

        public bool Game_CheckIfPoiWasDiscovered(string placeName)
        {
            return GetSavedDataWorld.CheckIfPlaceWasDiscovered(placeName);
        }

        /// <summary>
        /// Chooses which interior GameObject to show. lastSpawnId is used as the index into both
        /// SpawnSceneAmbientType and islandInteriorsToLoad. An outdoor spawn returns early and
        /// leaves the interiors exactly as they are.
        /// </summary>
        private void Game_LoadOrUnloadInteriors()
        {
            var worldPoint = (int)lastWorldScenePoint;
            
            if (playerSpawnList[worldPoint].SpawnSceneAmbientType.Length != islandInteriorsToLoad.Length)
            {
                Debug.Log("GameManager WARNING: number of island interiors is zero!");
            }

            if (playerSpawnList[worldPoint].SpawnSceneAmbientType[lastSpawnId] == SceneAmbientType.Outdoor)
            {
                return;
            }
            
            // Single-player only: every interior except the one at lastSpawnId is switched off.
            // Entries that reference the same GameObject stay on. If the entry at lastSpawnId is
            // null, every non-null interior is switched off. In multiplayer nothing is switched
            // off here.
            if (!IsMultiplayer)
            {
                for (var i = 0; i < islandInteriorsToLoad.Length; i++)
                {
                    if (islandInteriorsToLoad[i] != null && islandInteriorsToLoad[lastSpawnId] != null)
                    {
                        if (islandInteriorsToLoad[i] != islandInteriorsToLoad[lastSpawnId])
                        {
                            islandInteriorsToLoad[i].SetActive(false);
                        }
                    }
                    else if(islandInteriorsToLoad[i] != null)
                    {
                        islandInteriorsToLoad[i].SetActive(false);
                    }
                }
            }
            
            if (islandInteriorsToLoad.Length > 0)
            {
                if (islandInteriorsToLoad[lastSpawnId] != null)
                {
                    if (!islandInteriorsToLoad[lastSpawnId].activeSelf)
                    {
                        islandInteriorsToLoad[lastSpawnId].SetActive(true);
                    }
                }
                else
                {
                    Debug.LogError("GameManager: ERROR: no interior ID to load");
                }
            }
            else
            {
                Debug.Log("GameManager: WARNING - no interiors to load");
            }
        }

        /// <summary>
        /// Stores the region's interiors, applies them, and then sets islandInteriorsLoaded. That
        /// flag releases the wait in Game_RunTransitionScene.
        /// </summary>
        public void Game_PreLoadInteriors(GameObject[] interiors)
        {
            islandInteriorsToLoad = interiors;
            Game_LoadOrUnloadInteriors();
            islandInteriorsLoaded = true;
        }

        public ItemDataForTreasures Game_GetTreasureDataList(int treasureId)
        {
            if (treasureId == -1)
            {
                Debug.LogError("ERROR: wrong Id for treasure list");
            }

            return _treasureDataList[treasureId];
        }

        public void Game_PlaySecretStinger()
        {
            _audioForSecret.Play();
        }

        public void Game_BackToGame()
        {
            SetGameState(GameState.Playing);
        }

        /// <summary>
        /// Reads input for chats, inventory quick slots and scrolling lists each time it runs. It
        /// does nothing while in the Loading state.
        /// </summary>
        private void HandleGameInputs()
        {
            if (gameState == GameState.Loading)
            {
                return;
            }
            
            UpdatePlayerHudFrequently();

            if (gameState == GameState.RunningPropChat 
                || gameState == GameState.RunningQuest 
                || gameState == GameState.RunningNpcChat)
            {
                // Interaction or attack stops the letter-by-letter text reveal.
                if (showingChatLetters)
                {
                    if (KeyInputInteraction || KeyInputAttack)
                    {
                        showingChatLetters = false;
                    }
                }

                if (chatWaitingToContinue && KeyInputInteraction)
                {
                    // The && binds tighter than ||, so a pending quest answer blocks continuing in
                    // any chat state. A pending NPC answer blocks only in RunningNpcChat.
                    if (gameState == GameState.RunningNpcChat && tempNpcChatWaitingAnswer || _tempOpenQuestTempAnswer)
                    {
                        return;
                    }
                    
                    chatWaitingToContinue = false;
                    ChatContinue();
                }
            }
            
            if (gameState == GameState.InventoryMode)
            {
                // The else-if chain assigns at most one slot per call. If several slot keys are
                // pressed together, the lowest number wins.
                if (KeyQuickSlot1)
                {
                    playerHud.QuickSlotAssign(1);
                }
                else if (KeyQuickSlot2)
                {
                    playerHud.QuickSlotAssign(2);
                }
                else if (KeyQuickSlot3)
                {
                    playerHud.QuickSlotAssign(3);
                }
                else if (KeyQuickSlot4)
                {
                    playerHud.QuickSlotAssign(4);
                }
                else if (KeyQuickSlot5)
                {
                    playerHud.QuickSlotAssign(5);
                }
                else if (KeyQuickSlot6)
                {
                    playerHud.QuickSlotAssign(6);
                }
                else if (KeyQuickSlot7)
                {
                    playerHud.QuickSlotAssign(7);
                }
                else if (KeyQuickSlot8)
                {
                    playerHud.QuickSlotAssign(8);
                }
                else if (KeyQuickSlot9)
                {
                    playerHud.QuickSlotAssign(9);
                }

                // The delete prompt is checked separately from the slot keys, so it can fire in
                // the same call as a slot assignment.
                if (KeyDeleteInput)
                {
                    playerHud.DeleteItemPrompt();
                }
            }
            
            if (gameState == GameState.CraftingMode || gameState == GameState.CreationMode)
            {
                playerHud.ChangeAllScrolls(KeyScrollWheel);
            }
        }
        
        /// <summary>
        /// Builds a save record from a reference item. The id comes from GetUniqueItemIdAndSetNext,
        /// and the record is stamped with the current date and the item's base resistance.
        /// </summary>
        public ItemSaveData GetItemCopyWithUniqueIdFromId(ItemData refItem, int quantity)
        {
            return PlayerManager.Instance.ItemCopyFromReference(
                GetSavedDataWorld.GetUniqueItemIdAndSetNext(),
                refItem, quantity, timeWeatherManager.GetCurrentDate,
                refItem.GetBaseResistance);
        }
        
        /// <summary>
        /// Builds a one-unit record straight from the item definition, with no unique id assigned.
        /// An item counts as a fish when its fish difficulty is above 0, so a difficulty of 0 gives
        /// SetIsFish false.
        /// </summary>
        public ItemSaveData GetItemClonedTempFromId(int itemId)
        {
            var baseItem = ItemManager.Instance.GetItemDataById(itemId);
            var newSaveItem = new ItemSaveData
            {
                SetItemDataId = itemId
            };
            newSaveItem.SetResistance(baseItem.GetBaseResistance);
            newSaveItem.SetQuantity = 1;
            newSaveItem.SetItemType = baseItem.GetItemType;
            newSaveItem.SetSubType = baseItem.GetItemSubType;
            newSaveItem.SetCanSpoil = baseItem.CanSpoil;
            newSaveItem.SetIsFish = baseItem.GetFishDifficulty > 0;
            newSaveItem.SetIsInsect = baseItem.IsInsect;
            newSaveItem.SetIsWorm = baseItem.IsWorm;

            return newSaveItem;
        }

        /// <summary>
        /// Frame time scaled by the day-cycle factor. For example, a deltaTime of 0.02 with a
        /// factor of 3 gives 0.06.
        /// </summary>
        public float GetGameTimeScale => Time.deltaTime * timeWeatherManager.GetFullDayTimeScale;

        public float GetGameFixedTimeScale => Time.fixedDeltaTime * timeWeatherManager.GetFullDayTimeScale;

        public bool IsInEasyMode => GetSavedDataWorld.GetGameModeProfile == GameMode.easy_explorer;
        
        /// <summary>
        /// Paints one spot, blending from the inner layer to the outer one. A negative id on either
        /// layer means nothing is painted.
        /// </summary>
        private void PaintTerrain(Vector3 posToPaint, int terrainLayerIdIn, int terrainLayerIdOut, float paintSize)
        {
            if (doNotPaintTerrain)
            {
                return;
            }
            
            if (terrainLayerIdIn < 0 || terrainLayerIdOut < 0)
            {
                return;
            }

            TerrainLayer[] terrainPaint;
            // Spring and Summer share the normal layers and Fall has its own. Any other season
            // uses the snow layers.
            if (GetCurrentSeason == Season.Spring || GetCurrentSeason == Season.Summer)
            {
                terrainPaint = timeWeatherManager.GetTerrainLayersNormal;
            }
            else if (GetCurrentSeason == Season.Fall)
            {
                terrainPaint = timeWeatherManager.GetTerrainLayersFall;
            }
            else
            {
                terrainPaint = timeWeatherManager.GetTerrainLayersSnow;
            }
            
            terrainPainter.PaintSpot(posToPaint, paintSize, terrainPaint[terrainLayerIdIn], 
                terrainPaint[terrainLayerIdOut]);
        }
        
        /// <summary>
        /// Reconciles the backer pledge. A pledge held by KSManager wins and is copied into the
        /// player save. Otherwise a saved pledge is pushed back to KSManager. When both are None,
        /// nothing changes.
        /// </summary>
        private void KickStarterPrepare()
        {
            if (KSManager.Instance != null)
            {
                if (KSManager.Instance.GetBackerPledge != KSPledges.None)
                {
                    GetSavedDataPlayer.SetKickStarterPledge = KSManager.Instance.GetBackerPledge;
                }
                else if (GetSavedDataPlayer.GetKickStarterPledge != KSPledges.None)
                {
                    KSManager.Instance.SetPledge(GetSavedDataPlayer.GetKickStarterPledge);
                }            
            }
        }
        
        private bool Online_IsConnectedAndInRoom => _multiplayerMatch.IsConnectedAndInRoom;

        private bool Online_IsMasterClient => _multiplayerMatch.IsMasterClient;

        public int Online_MyPlayerId => _multiplayerMatch.MyPlayerId;
        
        private void Online_DisableSleepWarnings()
        {
            _multiplayerUiSleepWaitingOthers.SetActive(false);
            _multiplayerUiSleepGoSleep.SetActive(false);
        }

        public int Online_GetPlayersWaitingToSleep => _multiplayerMatch.GetPlayersWaitingToSleep;
        
        private void Online_UpdateDebugUi()
        {
            if (IsMultiplayer)
            {
                debugMultiplayerData.text = _multiplayerMatch.GetNetworkData;
            }
        }

        public void Online_SetRemotePlayerController(PlayerController p)
        {
            remotePlayerController = p;
        }

        public WorldScenesAndPoints GetOtherPlayerWorldScene => _multiplayerMatch.GetOtherPlayerWorldScene;

        /// <summary>
        /// Returns 0 outside multiplayer or when either controller is missing or destroyed, which
        /// is tested through Unity's object bool conversion. A result of 0 is therefore also what
        /// callers see in those cases.
        /// </summary>
        public float Online_GetDistanceFromRemotePlayer()
        {
            if (!IsMultiplayer)
            {
                return 0;
            }
            
            if (!localPlayerController || !remotePlayerController)
            {
                return 0;
            }
            
            return Vector3.Distance(localPlayerController.MyPosition, remotePlayerController.MyPosition);
        }

        private GameObject Online_SpawnPlayer(Vector3 placeToSpawn)
        {
            return _multiplayerMatch.Send_CreatePlayer(placeToSpawn, Quaternion.identity);
        }

        /// <summary>
        /// Announces this player as ready, then waits one fixed step before the caller continues.
        /// </summary>
        private IEnumerator Online_SyncInitialWorld()
        {
            _multiplayerMatch.Send_PlayerReady();
            yield return new WaitForFixedUpdate();
        }
        
        /// <summary>
        /// The character graphics refresh is delayed by 2 seconds through Invoke rather than run
        /// immediately.
        /// </summary>
        public void Online_StartPlaying()
        {
            Debug.Log("Online: MATCH STARTING!");
            SetGameState(GameState.Playing);
            Invoke(nameof(UpdateCharacterGraphics), 2);
        }

        /// <summary>
        /// This and the Send wrappers below forward to _multiplayerMatch and return without sending
        /// in single-player.
        /// </summary>
        private void Online_Region_PlayerSync(WorldScenesAndPoints worldScene, int spawnPointId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_Region_PlayerSync(worldScene, spawnPointId);
        }
        
        private void Online_Region_PropSync(int syncType, int sceneryPropId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_Region_PropSync(syncType, sceneryPropId);
        }

        public void Online_WeatherSendToggle(bool rainOrSnowToggle)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_WeatherCall(rainOrSnowToggle);
        }

        public void Online_WeatherThunderSend()
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_WeatherThunderSend();
        }
        
        public void Online_DayCycle_ForceDayChange()
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_DayCycleForceDayChange();
        }
        
        public void Online_DayCycle_ForceMonthChange()
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_DayCycleForceMonthChange();
        }
        
        public void Online_DayCycle_CurrentTimeOfDay(float newTime)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_DayCycleCurrentTimeOfDay(newTime);
        }
        
        public void Online_DayCycle_SetDay()
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            // Sends the local current date, so the other players take this client's day.
            _multiplayerMatch.Send_DayCycle_SetDay(GetCurrentDate);
        }
        
        private void Online_SendNewMessageId(int letterId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_AddNewMessage(letterId);
        }
        
        /// <summary>
        /// Unlike its neighbours, this method sends without checking IsMultiplayer.
        /// </summary>
        private void Online_SetToSleepToOthers(float hoursToSleep)
        {
            _multiplayerMatch.Send_SetToSleepToOthers(hoursToSleep);
        }
        
        /// <summary>
        /// Plays the social interaction on the local player, but only during the Playing state. No
        /// multiplayer check is made here.
        /// </summary>
        public void Online_Social_Interaction(int interactionId)
        {
            if (gameState != GameState.Playing)
            {
                return;
            }
            
            localPlayerController.Online_Social_PlayInteraction(interactionId);
        }
        
        public void Online_PropCropSetWatered(int propOwnerId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_PropCropSetWatered(propOwnerId);
        }
        
        public void Online_PropHealthChange(bool isPlayerOwned, int propId, float healthValue, bool cameFromExplosion)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            // Adds the local player's network id to the health change, so the message records
            // which player caused it.
            var playerUsing = _multiplayerMatch.MyPlayerId;
            _multiplayerMatch.Send_PropHealthChange(playerUsing, isPlayerOwned, propId, healthValue, cameFromExplosion);
        }
        
        private void Online_PropDestroyOwnedByPlayer(int idToDestroy)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_PropDestroyOwnedByPlayer(idToDestroy);
        }
        
        public void Online_PropInteracted(bool isPlayerOwned, int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropInteracted(isPlayerOwned, propId);
        }

        private void Online_PropCreateFromCreationMode(int propOrderId, Vector3 pos, Quaternion rot, int ownedId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_PropCreateFromCreationMode(propOrderId, pos, rot, ownedId);
        }

        private void Online_PropRequestIdToCreate()
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            // Shows the sync UI before requesting a creation id from the match.
            _multiplayerUiSyncData.SetActive(true);
            _multiplayerMatch.Send_PropRequestIdToCreate();
        }

        public void Online_PropOpenDoorToggle(bool isPlayerOwned, int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }
            
            _multiplayerMatch.Send_PropDoorToggle(isPlayerOwned, propId);
        }
        
        public void Online_PropPlantSeeds(int propId, int itemId, int daysToHarvest)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropPlantSeeds(propId, itemId, daysToHarvest);
        }

        public void Online_PropFertilizeCrop(int propId, bool upgraded)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropFertilizeCrop(propId, upgraded);
        }

        public void Online_PropHarvestCrop(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropHarvestCrop(propId);
        }

        public void Online_PropIsBusy(int propId, bool isBusy)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropIsBusy(propId, isBusy);
        }

        private void Online_PropStorageAddItem(int propId, int itemRefId, int quantity, float resLeft)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropStorageAddItem(propId, itemRefId, quantity, resLeft);
        }

        private void Online_PropStorageRemoveItem(int propId, int itemRefId, float resLeft, bool removeAll, int qty)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropStorageRemoveItem(propId, itemRefId, resLeft, removeAll, qty);
        }

        private void Online_PropStorageChangeName(int propId, string newName)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropStorageChangeName(propId, newName);
        }

        public void Online_PropStorageUnlock(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropStorageUnlock(propId);
        }

        private void Online_PropStorageRemoveAllItems(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropStorageRemoveAllItems(propId);
        }
        
        private void Online_PropShopAddItem(int propId, int itemRefId, int quantity, float resLeft)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopAddItem(propId, itemRefId, quantity, resLeft);
        }

        private void Online_PropShopRemoveItem(int propId, int itemRefId, float resLeft, int qty, bool removeAll)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopRemoveItem(propId, itemRefId, resLeft, qty, removeAll);
        }

        public void Online_PropShopOpenToggle(int propId, bool toggle)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopOpenToggle(propId, toggle);
        }

        private void Online_PropShopUpdateDetails(int propId, int detailId, int detailNumber)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopUpdateDetails(propId, detailId, detailNumber);
        }

        public void Online_PropShopItemSold(int propId, int itemId, int qtySold, int coinsGained)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopItemSold(propId, itemId, qtySold, coinsGained);
        }

        private void Online_PropShopChangeCoins(int propId, int coinsToChange)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropShopChangeCoins(propId, coinsToChange);
        }

        private void Online_PropCraftingStartItem(int propId, int itemId, int totalAmount, int realAmount)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropCraftingStartItem(propId, itemId, totalAmount, realAmount);
        }

        public void Online_PropCraftingReset(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropCraftingReset(propId);
        }

        public void Online_PropAnimalItemReset(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropAnimalItemReset(propId);
        }

        public void Online_PropAnimalAddWater(int propId, float amount)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropAnimalAddWater(propId, amount);
        }

        public void Online_PropAnimalAddFood(int propId, float amount)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropAnimalAddFood(propId, amount);
        }

        public void Online_PropAnimalSyncWaterAndFood(int propId, float food, float water)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropAnimalSyncWaterAndFood(propId, food, water);
        }

        public void Online_PropGoToMilkStanchion(int propId)
        {
            if (!IsMultiplayer)
            {
                return;
            }

            _multiplayerMatch.Send_PropGoToMilkStanchion(propId);
        }
    }
}
