/*
 * Extends GameManager with the handlers for tutorials, vehicles, sailing between maps, farm
 * animals and pets, and most menus here switch between Playing and a menu state through
 * SetGameState and CursorToggle. Creation and removal of vehicles, animals and pets keep two
 * records in step: the spawned controller list in the scene and the matching entry in
 * GetSavedDataWorld, with unique ids taken from the save data or, on a multiplayer client,
 * obtained through an Online_ request. Each create or delete takes a castOnline flag, and only
 * when it is set (with IsMultiplayer) is the matching Online_ call made. Sailing is a coroutine
 * chain: SailingStart charges the trip, fades out, runs the scene transition and teleports the
 * player, then SailingFinishTravel restores normal play.
 */
using System.Collections;
using System.Collections.Generic;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Vehicles;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager
    {
        /// <summary>
        /// Queues a tutorial message and, unless tType is TutorialType.DoNotSave, records tType in
        /// the tutorial save data. The message is queued before the save check, so even an unsaved
        /// tutorial is still shown.
        /// </summary>
        public void Tutorial_SendMsgToShow(string msgId, TutorialType tType)
        {
            tutorialManager.AddTutorialMessage(msgId);
            // save data if needed
            if (tType == TutorialType.DoNotSave)
            {
                return;
            }   // else, save it!
            GetSavedDataWorld.GetTutorialSaveData.AddTutorialSaved(tType);
        }
        /// <summary>
        /// Freezes play behind the tutorial by switching to GameState.TutorialVisible and freeing
        /// the cursor; Tutorial_Close is the matching exit.
        /// </summary>
        public void Tutorial_PauseGameAndShow()
        {
            SetGameState(GameState.TutorialVisible);
            CursorToggle(true);
        }
        /// <summary>
        /// When the closed message was a direct one (see Tutorial_ShowDirectMsg), the game state
        /// and cursor are left as they are, so whatever state was active before the direct message
        /// stays in force.
        /// </summary>
        public void Tutorial_Close(bool wasShowingDirectMsg)
        {
            if (wasShowingDirectMsg)
            {
                return;
            }
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }
        private void Tutorial_ShowDirectMsg(string msgId, bool showBackground)
        {
            tutorialManager.ShowDirectTutorialMsg(msgId, showBackground);
        }
        /// <summary>
        /// True when either the tutorial manager reports an open tutorial or the game state is
        /// GameState.InNewTutorial; either source alone is enough.
        /// </summary>
        public bool IsAnyTutorialOpen => tutorialManager.IsAnyTutorialOpen || GetGameState == GameState.InNewTutorial;
    
    //----------
        private void VehicleLoadPlayerBoat()
        {
            // Hides every boat at the pier first, so at most one boat ends up visible.
            for (int i = 0; i < boatsAtThePier.Length; i++)
            {
                boatsAtThePier[i].SetActive(false);
            }
            VehicleSaveData boatToUse = GetSavedDataWorld.VehicleGetBoat();
            // With no saved boat all pier boats stay hidden; otherwise the boat's GetBoatArrayId
            // indexes boatsAtThePier, so it must be a valid index into that array.
            if (boatToUse != null)
            {
                boatsAtThePier[boatToUse.GetBoatArrayId].SetActive(true);
            }
        }
        /// <summary>
        /// Opens the travel menu: a boat trip passes the saved boat so the window can show its
        /// state, while an airship trip passes null with the airship flag. VehicleMenuClose is the
        /// exit back to Playing.
        /// </summary>
        public void VehicleInteract(bool isAirship)
        {
            //open the travel menu on the island
            if (!isAirship)
            {
                playerHud.SailingPrepareWindow(GetSavedDataWorld.VehicleGetBoat());
            }
            else
            {
                playerHud.SailingPrepareWindow(null, isAirship);
            }
            playerHud.GetAudioInventoryOpen.Play();
            SetGameState(GameState.SailingMenu);
            CursorToggle(true);
            WorldMapToggle();
        }
        public void VehicleRepair(VehicleSaveData vehicle)
        {
            // The repair only happens if exactly one repair kit was removed from the inventory;
            // with none, the vehicle is left unchanged and the HUD reports the missing kit.
            if (InventoryTryDeleteItem(vehicleRepairKitId, 1))
            {
                vehicle.RepairVehicle();
                playerHud.VehicleRepaired(vehicle.GetVehicleType);
            }
            else
            {
                playerHud.VehicleNoRepairKit(vehicle.GetVehicleType);
            }
        }
        public void VehicleRefuel(VehicleSaveData vehicle)
        {
            // Same pattern as VehicleRepair: one fuel item is consumed first, and the vehicle is
            // refuelled only if that removal succeeded.
            if (InventoryTryDeleteItem(vehicleFuelId, 1))
            {
                vehicle.RefuelVehicle();
                playerHud.VehicleRefueled(vehicle.GetVehicleType);
            }
            else
            {
                playerHud.VehicleNoFuel(vehicle.GetVehicleType);
            }
        }
        public void VehicleMenuClose()
        {
            playerHud.SailingCloseMenu();
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }
        private void VehicleBoatIslandReposition()
        {
            //this boat graphics on one of the ports of the island
            GameObject point = GameObject.Find(playerSpawnList[(int)lastWorldScenePoint].BoatToRePosition);     //ex: portMalhiaB
            if (point != null)
            {
                // The boat graphics are re-parented to the port and zeroed locally, so they take
                // the port's exact position and rotation.
                boatGraphicsRoot.SetParent(point.transform);
                boatGraphicsRoot.localPosition = Vector3.zero;
                boatGraphicsRoot.localRotation = Quaternion.identity;
            }
            else
            {
                Debug.LogError($"GameManager ERROR: did not find boat position");
            }   
        }
        // ____________________creation process_________________________
        public int Vehicle_GetAvailableGaragePropId(VehicleType vehicleType)
        {
            for (int i = 0; i < GetSavedDataWorld.GetListOfPropsCreated.Count; i++)
            {
                PropSaveData propData = GetSavedDataWorld.GetListOfPropsCreated[i];
                if (propData.IsGarageSmall || propData.IsGarageBig)
                {
                    // check if the vehicle is the right type to fit
                    if (!(vehicleType == VehicleType.Quadricycle && propData.IsGarageSmall) && !(vehicleType != VehicleType.Quadricycle && propData.IsGarageBig))
                    {
                        // check if the occupyed slots are not full
                        int garageVehiclesQty = 0;
                        // Occupancy is counted from the saved land vehicle list, not from the
                        // spawned controllers, so it also counts vehicles whose home is this prop.
                        for (int j = 0; j < GetSavedDataWorld.GetVehiclesLandList.Count; j++)
                        {
                            if (GetSavedDataWorld.GetVehiclesLandList[j].GetPropHomeId == propData.GetOwnedId)  // found a vehicleland inside
                            {
                                garageVehiclesQty++;
                            }
                        }
                        if (garageVehiclesQty < 1)     // there is space!
                        {
                            return propData.GetOwnedId;
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the unique id of the first saved land vehicle whose home is this prop, or -1 if
        /// no vehicle lives there.
        /// </summary>
        public int Vehicle_GetQtyInsideGarage(int propUniqueId)
        {
            for (int i = 0; i < GetSavedDataWorld.GetVehiclesLandList.Count; i++)
            {
                if (GetSavedDataWorld.GetVehiclesLandList[i].GetPropHomeId == propUniqueId)  // found a vehicleland inside
                {
                    return GetSavedDataWorld.GetVehiclesLandList[i].GetUniqueId;
                }
            }
            return -1;
        }
        /// <summary>
        /// Spawns a land vehicle, registers it in the save data and in vehiclesSpawned, then
        /// optionally broadcasts it. uniqueId of -1 means a new vehicle that still needs an id; any
        /// other value is reused as is.
        /// </summary>
        private IEnumerator CreationSpawnLandVehicle(int uniqueId, VehicleData vData, Vector3 pos, int homePropId, bool castOnline)
        {
            // A multiplayer client creating a new vehicle asks the network for an id and polls
            // once per fixed update until _multiplayerVehicleRequestId leaves -1; the wait has no
            // timeout, so it ends only when that field is set.
            if (IsMultiplayer && castOnline && !IsMasterClient && uniqueId == -1)
            {
                Online_LandVehicle_RequestIdToCreate();
                while (_multiplayerVehicleRequestId == -1)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            //search for the vehicle object reference
            int vehicleArrayId = -1;
            // The prefab is picked by matching the vehicle type, not by index, so the first entry
            // in vehiclesList with that type is used.
            for (int i = 0; i < vehiclesList.Length; i++)
            {
                if (vehiclesList[i].GetVehicleType == vData.GetVehicleType)
                {
                    vehicleArrayId = i;
                    break;
                }
            }
            if (vehicleArrayId == -1)
            {
                Debug.LogError($"ERROR: wrong vehicle ID on array list!");
                yield break;     // exit
            }
            // New land vehicles always spawn turned 40 degrees around the vertical axis.
            GameObject vehicleObject = CreateLandVehicle(vehicleArrayId, pos, Quaternion.Euler(0, 40f, 0));

            VehicleLandController script = vehicleObject.GetComponent<VehicleLandController>();
            
            //create the vehicleSaveData
            int newId = uniqueId;
            // Id choice: a supplied uniqueId wins; otherwise a multiplayer client uses the id it
            // just received and the master or a single player takes the next id from the save
            // data.
            if (newId == -1)
            {
                if (IsMultiplayer && !IsMasterClient)
                {
                    newId = _multiplayerVehicleRequestId;
                }
                else
                {
                    newId = GetSavedDataWorld.GetUniqueOwnedVehicleIdAndSetNext();
                }
            }
            // The request fields are reset after every spawn so the next client creation starts
            // waiting from -1 again.
            _multiplayerVehicleRequestId = -1;
            _multiplayerVehicleWaitingRequest = false;
            _multiplayerUiSyncData.SetActive(false);
            VehicleSaveData saveData = GetSavedDataWorld.AddNewLandVehicle(newId, vData.GetVehicleType, homePropId, vData.GetMaxResistance,
                vData.GetFuelCapacity, vehicleObject.transform);

            //prepare the script
            script.PrepareVehicle(saveData);
            vehiclesSpawned.Add(script);

            CreationFinishSpawnProcess(castOnline);
            VfxSystem.Instance.CallVFx(creationVfxId, pos, Quaternion.identity, false);

            // After each spawn the achievement is set once the save data reports every vehicle
            // built.
            if (GetSavedDataWorld.VehicleGetIfAllVehiclesBuilt())
            {
                AchievementsManager.Instance.SetAchievement(AchievementId.Vehicles);
            }
            // The network message goes out only after the local save entry exists, carrying the
            // final newId so other players register the same id.
            if (castOnline)
            {
                Online_LandVehicle_Create(newId, vData.GetVehicleType, pos, homePropId);
            }
        }
        // ____________________deleting process_________________________
        public void Vehicle_DeleteLandVehicle(int vehicleUniqueId, bool castOnline)
        { 
            for (int i = 0; i < vehiclesSpawned.Count; i++)
            {
                if (vehiclesSpawned[i].GetVehicleSaveData.GetUniqueId == vehicleUniqueId)
                {
                    VfxSystem.Instance.CallVFx(3, vehiclesSpawned[i].transform.position, Quaternion.identity, false);
                    Destroy(vehiclesSpawned[i].gameObject);
                    vehiclesSpawned.RemoveAt(i);
                    GetSavedDataWorld.RemoveVehicle(vehicleUniqueId);
                    if (IsMultiplayer)
                    {
                        if (castOnline)
                        {
                            Online_LandVehicle_Delete(vehicleUniqueId);
                        }
                    }
                    // The loop must stop here because RemoveAt shifted the remaining items down.
                    break;
                }
            }
        }
        // __________________GET ONES________________
        public VehicleLandController Vehicle_GetControllerById(int vehicleId)
        {
            for (int i = 0; i < vehiclesSpawned.Count; i++)
            {
                if (vehiclesSpawned[i].GetUniqueId == vehicleId)
                {
                    return vehiclesSpawned[i];
                }
            }
            Debug.LogError($"ERROR GameManager: vehicle not found to return.");
            return null;
        }
        //-----------------------------SAILING---------------------
        public bool IsSailingAvailable(int mapId)
        {
            // mapId indexes playerSpawnList directly, so it must lie within that list.
            return playerSpawnList[mapId].BoatSailAvailable;
        }

        /// <summary>
        /// mapId is both the playerSpawnList index and the WorldScenesAndPoints value of the
        /// destination; fuel and res are the boat costs already worked out by the caller and are
        /// ignored for airships.
        /// </summary>
        public IEnumerator SailingStart(int mapId, float fuel = 0f, float res = 0f, bool isAirship = false)
        {
            WorldScenesAndPoints destination = (WorldScenesAndPoints)mapId;
            _isUsingAirship = isAirship;
            //charge fuel and hull
            if (_isUsingAirship)
            {
                // Airship trips to map 0 are free; every other destination debits
                // _sailingAirshipCost, without a check here that the player has enough coins
                // (SailingCanUseAirship is that check).
                if (mapId != 0)
                {
                    PlayerAddOrRemoveCoins(_sailingAirshipCost, FinanceTransaction.DebitMisc);
                }
            }
            else
            {
                VehicleSaveData boatToUse = GetSavedDataWorld.VehicleGetBoat();
                // Without a saved boat the fuel and resistance costs are skipped, but the travel
                // still goes ahead.
                if (boatToUse != null)
                {
                    boatToUse.RemoveFuelAndResistance(fuel, res);
                }
                //if the destination is not the main island or the town, increase the stat
                if (destination != WorldScenesAndPoints.IsabellaIsland && destination != WorldScenesAndPoints.TownMaluhia)
                {
                    PlayerAddNewStats(PlayerStat.BoatTravels, 1);
                }
            }
            // Each wait below lets the music change and the fade to black run before the scene
            // changes, so the player never sees the map swap.
            SetGameState(GameState.PlayerSailing);
            StartCoroutine(Game_AudioMusicSmoothChange(true, null));
            yield return CoroutineLongWait;
            // fade to black using the hud screen
            StartCoroutine(playerHud.RevivePlayerFadeIn());
            yield return CoroutineLongWait;
            // do the change map process
            touristManager.DisableAllTourists();
            // The main island gets a non-zero second argument that differs between airship and
            // boat, while every other port passes 0.
            if (destination == WorldScenesAndPoints.IsabellaIsland)    // go to the main island
            {
                yield return StartCoroutine(Game_RunTransitionScene(destination, _isUsingAirship ? 18 : 10));
            }
            else    // go to other port
            {
                yield return StartCoroutine(Game_RunTransitionScene(destination, 0));
            }
            ChatIconSet(0);
            //teleport the player to the new position
            Transform playerTransform = localPlayerController.transform;
            // Uses lastWorldScenePoint and lastSpawnId as they stand after the transition
            // coroutine has finished, so the player lands on that spawn point with neutral
            // rotation.
            Transform transformSpawnPoint = playerSpawnList[(int)lastWorldScenePoint].SpawnPointsTransform[lastSpawnId];
            playerTransform.position = transformSpawnPoint.position;
            playerTransform.rotation = Quaternion.identity;

            // The camera is moved to the player at once so it does not travel across the map from
            // the old position.
            CameraController.Instance.MoveToPosition(playerTransform.position);
            //downgrade the amb? if can
            timeWeatherManager.IndoorSceneToggle(playerSpawnList[(int)lastWorldScenePoint].SpawnSceneAmbientType[lastSpawnId]);
            // do the game ambiance
            yield return CoroutineVeryLongWait;
            // Waited on rather than started, so SailingStart finishes only after play has resumed.
            yield return StartCoroutine(SailingFinishTravel());
            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// Completes a trip started by SailingStart, which sets _isUsingAirship; that flag is read
        /// first and cleared only at the end, so this must run before the next trip begins.
        /// </summary>
        private IEnumerator SailingFinishTravel()
        {
            // Only boat trips move the boat graphics to the arrival port; an airship leaves them
            // where they are.
            if (!_isUsingAirship)
            {
                VehicleBoatIslandReposition();
            }
            yield return CoroutineLongWait;
            
            playerHud.TransitionMapsToggle(false);
            yield return new WaitForFixedUpdate();
            // play some smoke vfx arround the player
            VfxSystem.Instance.CallVFx(3, localPlayerController.transform.position, Quaternion.identity, false);
            // then end it
            playerCharacterData.UpdateStamina(100f);
            PlayerCheckBuffsIcons();
            SetGameState(GameState.Playing);
            yield return new WaitForFixedUpdate();
            // fade to sceneee
            StartCoroutine(playerHud.RevivePlayerFadeOut());
            _isUsingAirship = false;
        }   

        //--------getters----------
        public float SailingGetFuelRealCosts(float normalCost)
        {
            //check if the player have the skill
            int skilllevel = GetPlayerCharacterData.GetSkillListLevel[5];   // boats
            if (skilllevel >= 5)
                return Mathf.Round(normalCost - (normalCost * 0.4f));
            if (skilllevel >= 4)
                return Mathf.Round(normalCost - (normalCost * 0.2f));
            return normalCost;
        }

        public float SailingGetDmgRealCosts(float normalCost)
        {
            //check if the player have the skill
            int skilllevel = GetPlayerCharacterData.GetSkillListLevel[5];   // boats
            if (skilllevel >= 5)        // max skill
                return Mathf.Round(normalCost - (normalCost * 0.5f));
            if (skilllevel >= 4)        // intermediate skill
                return Mathf.Round(normalCost - (normalCost * 0.25f));
            return normalCost;
        }

        public int SailingGetAirshipCost()
        {
            return _sailingAirshipCost;
        }

        /// <summary>
        /// True when the player's coins at least equal the airship cost, so having exactly the cost
        /// is enough.
        /// </summary>
        public bool SailingCanUseAirship()
        {
            return GetSavedDataPlayer.GetCharacterData.GetCoins >= _sailingAirshipCost;
        }

        #region Animals
        /// <summary>
        /// Keeps the animal in tempAnimalScript so Animal_CloseMenu and Animal_SellAnimal can act
        /// on it later, and puts it in interacting mode while its options window is open.
        /// </summary>
        public void Animal_ShowOptionsMenu(AnimalController animalScript)
        {
            tempAnimalScript = animalScript;
            tempAnimalScript.Action_Interacting(true);
            // setting the toggle of options window
            playerHud.AnimalOption_SetAnimal(tempAnimalScript.GetMyCreatureData, tempAnimalScript.GetMyCreatureOwnedData);
            playerHud.AnimalOptionsWindowToggle(true);
            SetGameState(GameState.AnimalOptions);
            CursorToggle(true);
        }
        public void Animal_CloseMenu()
        {
            // tempAnimalScript may be null after a sale, in which case only the game state and
            // cursor are restored.
            if (tempAnimalScript != null)
            {
                tempAnimalScript.Action_BackToNormal(true);
            }
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }

        // --------remove actions-----------------
        public void Animal_DeleteAnimal(int animalUniqueId, bool castOnline)
        {
            for (int i = 0; i < animalsSpawned.Count; i++)
            {
                if (animalsSpawned[i].GetMyCreatureOwnedData.GetAnimalUniqueId == animalUniqueId)
                {
                    VfxSystem.Instance.CallVFx(3, animalsSpawned[i].transform.position, Quaternion.identity, false);
                    Destroy(animalsSpawned[i].gameObject);
                    animalsSpawned.RemoveAt(i);
                    GetSavedDataWorld.RemoveAnimal(animalUniqueId);
                    if (IsMultiplayer)
                    {
                        if (castOnline)
                        {
                            Online_Animal_Delete(animalUniqueId);
                        }
                    }
                    // Stops after the first match, since RemoveAt shifted the list and ids are
                    // looked up as unique.
                    break;
                }
            }
        }

        // -----------------------only houses things left ---------------------
        public void Animal_SellAnimal(int animalUniqueId, int sellValue)
        {
            PlayerAddOrRemoveCoins(sellValue, FinanceTransaction.IncomeMisc);
            Animal_DeleteAnimal(animalUniqueId, true);
            Debug.Log($"Animal ID " + animalUniqueId + " SOLD");
            tempAnimalScript = null;
            Animal_CloseMenu();
        }
        /// <summary>
        /// Returns true only when the animal is spawned, not busy and has CreatureAction.None. A
        /// busy or acting animal returns false at once, and an id not in animalsSpawned also yields
        /// false.
        /// </summary>
        public bool Animal_CheckIfItCanGrow(int animalUniqueId)
        {
            bool tr = false;
            for (int i = 0; i < animalsSpawned.Count; i++)
            {
                if (animalsSpawned[i].GetMyCreatureOwnedData.GetAnimalUniqueId == animalUniqueId)
                {
                    tr = true;
                    if (!animalsSpawned[i].GetAnimalIsBusy && CreatureAction.None == animalsSpawned[i].GetAnimalAction)
                    {
                        break;
                    }
                    return false;
                }
            }
            return tr;
        }

        /// <summary>
        /// Destroys every spawned animal and removes each one from the save data, then empties the
        /// list in one step after the loop, since removing inside it would skip items.
        /// </summary>
        private void Animal_DeleteAllAnimals()
        {
            for (int i = 0; i < animalsSpawned.Count; i++)
            {
                int id = animalsSpawned[i].GetMyCreatureOwnedData.GetAnimalUniqueId;
                VfxSystem.Instance.CallVFx(3, animalsSpawned[i].transform.position, Quaternion.identity, false);
                Destroy(animalsSpawned[i].gameObject);
                GetSavedDataWorld.RemoveAnimal(id);
            }
            animalsSpawned.Clear();
        }
        /// <summary>
        /// Returns the owned id of the first animal-home prop that lists this animal kind and still
        /// has a free slot, or -1 if none does.
        /// </summary>
        public int Animal_GetAvailablePropId(AnimalIds animalId)
        {
            for (int i = 0; i < GetSavedDataWorld.GetListOfPropsCreated.Count; i++)
            {
                PropSaveData propData = GetSavedDataWorld.GetListOfPropsCreated[i];
                // check if the prop is a livestock
                if (propData.IsAnimalHome && propData.GetAnimalListIds.Length > 0)
                {
                    // check if the prop hold that kind of animal
                    bool tn = false;
                    for (int w = 0; w < propData.GetAnimalListIds.Length; w++)
                    {
                        if (propData.GetAnimalListIds[w] == animalId)
                        {
                            tn = true;
                            break;
                        }
                    }
                    if (tn)
                    {
                        // make sure it has free space for the new animal (for coop, barn and pigsty)
                        int barnAnimalsQty = 0;
                        // Occupancy is counted from the saved animal list for this prop.
                        for (int j = 0; j < GetSavedDataWorld.GetAnimalList.Count; j++)
                        {
                            if (GetSavedDataWorld.GetAnimalList[j].GetAnimalHomePropId == propData.GetOwnedId)  // found a animal inside
                            {
                                barnAnimalsQty++;
                            }
                        }
                        //control qty
                        int maxqty = creaturesManager.GetAnimalMaxSlotsCoop;
                        switch (animalId)
                        {
                            case AnimalIds.Calf:
                            case AnimalIds.Cow:
                            case AnimalIds.Lamb:
                            case AnimalIds.Sheep:
                                maxqty = creaturesManager.GetAnimalMaxSlotsBarn;
                                break;
                            case AnimalIds.Piglet:
                            case AnimalIds.Pig:
                                maxqty = creaturesManager.GetAnimalMaxSlotsPigsty;
                                break;
                        }
                        //-----------
                        if (barnAnimalsQty < maxqty)        // there is a free space
                        {
                            return propData.GetOwnedId;
                        }
                    }
                }
            }
            return -1;      // found no prop
        }
        /// <summary>
        /// Counts animals in the save data whose home is this prop, including any not spawned in
        /// the scene.
        /// </summary>
        public int Animal_GetQtyInsideProp(int propUniqueId)
        {
            int qty = 0;
            for (int i = 0; i < GetSavedDataWorld.GetAnimalList.Count; i++)
            {
                if (GetSavedDataWorld.GetAnimalList[i].GetAnimalHomePropId == propUniqueId)  // found a animal inside
                {
                    qty++;
                }
            }
            return qty;
        }

        public List<AnimalController> Animal_GetAllAnimalsByType(AnimalIds animalType)
        {
            List<AnimalController> toReturn = new List<AnimalController>();
            for (int i = 0; i < animalsSpawned.Count; i++)
            {
                AnimalController script = animalsSpawned[i];
                if (script.GetMyCreatureData.GetAnimalId == animalType)
                {
                    toReturn.Add(script);
                }
            }
            return toReturn;
        }
        // --------create actions-----------
        private GameObject CreateAnimal(int animalId, Vector3 pos, Quaternion rot)
        {
            // The int id indexes GetAnimalDataList directly (callers cast an AnimalIds value), so
            // each entry must sit at the index matching its AnimalIds number; the new object is
            // parented under parentForAnimalsByPlayer.
            return Instantiate(creaturesManager.GetAnimalDataList[animalId].GetAnimalPrefab, pos, rot, parentForAnimalsByPlayer);
        }

        /// <summary>
        /// uniqueId -1 marks a new animal and propHomeId -1 asks for a free home to be found;
        /// playerId identifies the requesting player, with -1 for a local or unspecified request.
        /// </summary>
        public IEnumerator CreationSpawnAnimal(int uniqueId, AnimalData animalData, bool isAdult, string savedName, int propHomeId,
                bool castOnline, int playerId = -1)
        {
            // A multiplayer client never spawns a new animal itself: it sends the request through
            // Online_Animal_CreationByClient and stops, and nothing is created locally here.
            if (IsMultiplayer && castOnline && !IsMasterClient && uniqueId == -1)
            {
                Debug.Log($"Animal: sending a new animal to create: " + animalData.GetAnimalId);
                Online_Animal_CreationByClient(animalData, savedName);
                yield break;
            }

            //find a space to spawn
            if (propHomeId == -1)
            {
                //check for space
                int animalHomePropId = Animal_GetAvailablePropId(animalData.GetAnimalId);
                if (animalHomePropId == -1)
                {
                    // When no home is free, a request from another player is answered over the
                    // network so that player gets the refusal; otherwise the local player is told
                    // directly.
                    if (IsMultiplayer && playerId > -1 && playerId != Online_MyPlayerId)
                    {
                        Online_Build_CantCreate(playerId);
                    }
                    else
                    {
                        CreationCantBuild();
                    }
                    yield break;
                }
                propHomeId = animalHomePropId;
            }
            // The animal appears at the home prop's animal position, which is also handed to
            // SetupAnimal.
            Vector3 animalProdPos = GetSavedDataWorld.GetPropByUniqueId(propHomeId).GetAnimalHomePosition();
            //animal creation
            GameObject animal = CreateAnimal((int)animalData.GetAnimalId, animalProdPos, Quaternion.identity);
            // get reference
            AnimalController ac = animal.GetComponent<AnimalController>();
            // config creationID
            if (uniqueId == -1)
            {
                uniqueId = GetSavedDataWorld.GetUniqueOwnedAnimalIdAndSetNext();
            }
            AnimalSaveData asd = GetSavedDataWorld.AddNewCreatedAnimal(uniqueId, animalData.GetAnimalId, GetCurrentDate, animal.transform, propHomeId, isAdult);
            ac.SetupAnimal(animalData, asd, animalProdPos, savedName);

            animalsSpawned.Add(ac);

            //check if the creation window can be open (use this boolean)
            if (Online_MyPlayerId == -1 || Online_MyPlayerId == playerId || playerId == -1)
            {
                _multiplayerAnimalWaitingRequest = false;
                _multiplayerUiSyncData.SetActive(false);
                // Only a young animal finishes the creation process and reopens the creation menu;
                // adults spawned from saves or sync skip it.
                if (!isAdult)
                {
                    CreationFinishSpawnProcess(true);
                    if (castOnline || Online_MyPlayerId == playerId)
                    {
                        playerHud.CreationMenuToggle(true);
                    }
                }
            }
            VfxSystem.Instance.CallVFx(creationVfxId, animalProdPos, Quaternion.identity, false);

            // Only the master broadcasts, passing the final id and home so every player creates
            // the same animal.
            if (IsMultiplayer && IsMasterClient && castOnline)
            {
                Online_Animal_Create(playerId, uniqueId, animalData.GetAnimalId, isAdult, savedName, propHomeId);
            }
            yield break;
        }
        //------------getters-------
        public int GetMaxAnimalsForCoop => creaturesManager.GetAnimalMaxSlotsCoop;
        public int GetMaxAnimalsForBarn => creaturesManager.GetAnimalMaxSlotsBarn;
        public int GetMaxAnimalsForPigsty => creaturesManager.GetAnimalMaxSlotsPigsty;
        #endregion
        #region Pets
        
        /// <summary>
        /// Stores the pet in _tempPetScript for Pet_CloseMenu and Pet_Sell, and puts it in
        /// interacting mode while its options window is open.
        /// </summary>
        public void Pet_ShowOptionsMenu(PetController petScript)
        {
            _tempPetScript = petScript;
            _tempPetScript.Action_Interacting(true);
            // setting the toggle of options window
            playerHud.PetOption_SetPet(_tempPetScript);
            playerHud.PetOptionsWindowToggle(true);
            SetGameState(GameState.PetOptions);
            CursorToggle(true);
        }
        public void Pet_CloseMenu()
        {
            if (_tempPetScript != null)
            {
                _tempPetScript.Action_BackToNormal(true);
            }
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }

        // -----------remove actions------
        public void Pet_Delete(int animalUniqueId, bool castOnline)
        {
            for (int i = 0; i < _petsSpawned.Count; i++)
            {
                if (_petsSpawned[i].GetMySavedOwnedData.GetPetUniqueId == animalUniqueId)
                {
                    VfxSystem.Instance.CallVFx(3, _petsSpawned[i].transform.position, Quaternion.identity, false);
                    Destroy(_petsSpawned[i].gameObject);
                    _petsSpawned.RemoveAt(i);
                    GetSavedDataWorld.RemovePet(animalUniqueId);
                    if (IsMultiplayer)
                    {
                        if (castOnline)
                        {
                            Online_Pet_Delete(animalUniqueId);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Like Animal_SellAnimal: pays, deletes and broadcasts, and clears _tempPetScript before
        /// Pet_CloseMenu so the destroyed pet is not returned to normal.
        /// </summary>
        public void Pet_Sell(int animalUniqueId, int sellValue)
        {
            PlayerAddOrRemoveCoins(sellValue, FinanceTransaction.IncomeMisc);
            Pet_Delete(animalUniqueId, true);
            Debug.Log($"Pet ID " + animalUniqueId + " SOLD");
            _tempPetScript = null;
            Pet_CloseMenu();
        }

        /// <summary>
        /// True only for a spawned pet that is not busy and has CreatureAction.None; a busy pet or
        /// an unknown id gives false.
        /// </summary>
        public bool Pet_CheckIfItCanGrow(int animalUniqueId)
        {
            bool tr = false;
            for (int i = 0; i < _petsSpawned.Count; i++)
            {
                if (_petsSpawned[i].GetMySavedOwnedData.GetPetUniqueId == animalUniqueId)
                {
                    tr = true;
                    if (!_petsSpawned[i].GetPetIsBusy && CreatureAction.None == _petsSpawned[i].GetAnimalAction)
                    {
                        break;
                    }
                    return false;
                }
            }
            return tr;
        }

        /// <summary>
        /// Destroys every spawned pet and removes its save entry, clearing the list after the loop.
        /// </summary>
        private void Pet_DeleteAll()
        {
            for (int i = 0; i < _petsSpawned.Count; i++)
            {
                int id = _petsSpawned[i].GetMySavedOwnedData.GetPetUniqueId;
                VfxSystem.Instance.CallVFx(3, _petsSpawned[i].transform.position, Quaternion.identity, false);
                Destroy(_petsSpawned[i].gameObject);
                GetSavedDataWorld.RemovePet(id);
            }
            _petsSpawned.Clear();

            Debug.Log($"All pets deleted");
        }
        
        /// <summary>
        /// Returns the first pet-home prop that lists this pet kind and has no pet yet, or -1;
        /// unlike animal homes, each pet home holds a single pet.
        /// </summary>
        public int Pet_GetAvailablePropId(PetId animalId)
        {
            for (int i = 0; i < GetSavedDataWorld.GetListOfPropsCreated.Count; i++)
            {
                PropSaveData propData = GetSavedDataWorld.GetListOfPropsCreated[i];
                // check if the prop is a pet home
                if (propData.IsPetHome && propData.GetPetListIds.Length > 0)
                {
                    // check if the prop hold that kind of animal
                    bool tn = false;
                    for (int w = 0; w < propData.GetPetListIds.Length; w++)
                    {
                        if (propData.GetPetListIds[w] == animalId)
                        {
                            tn = true;
                            break;
                        }
                    }
                    if (tn)
                    {
                        // make sure it has free space for the new animal
                        int petsQty = 0;
                        for (int j = 0; j < GetSavedDataWorld.GetPetList.Count; j++)
                        {
                            if (GetSavedDataWorld.GetPetList[j].GetHomePropId == propData.GetOwnedId)  // found a animal inside
                            {
                                petsQty++;
                            }
                        }
                        if (petsQty < 1)        // there is a free space
                        {
                            return propData.GetOwnedId;
                        }
                    }
                }
            }
            return -1;      // found no prop
        }
        public int Pet_GetQtyInsideProp(int propUniqueId)
        {
            int qty = 0;
            for (int i = 0; i < GetSavedDataWorld.GetPetList.Count; i++)
            {
                if (GetSavedDataWorld.GetPetList[i].GetHomePropId == propUniqueId)  // found a animal inside
                {
                    qty++;
                }
            }
            return qty;
        }

        /// <summary>
        /// Filters the spawned pets by the type stored in their save data; the result is a new
        /// list, so changing it leaves _petsSpawned untouched.
        /// </summary>
        public List<PetController> Pet_GetAllPetsByType(PetId animalType)
        {
            List<PetController> toReturn = new List<PetController>();
            for (int i = 0; i < _petsSpawned.Count; i++)
            {
                PetController script = _petsSpawned[i];
                if (script.GetMySavedOwnedData.GetPetTypeId == animalType)
                {
                    toReturn.Add(script);
                }
            }
            return toReturn;
        }
        // ---------------- interactions -------------
        public void Pet_PettingTheAnimal(PetController petController)
        {
            // Each petting passes the same fixed amount, 2, to the pet and, in multiplayer, to
            // Online_Pet_AddHappiness so other players apply it too.
            float val = 2f;
            petController.PetAnimal(val);
            GetLocalPlayerController.PetAnimal(CharacterInteraction.PetAnimal_Crouch);
            if (IsMultiplayer)
            {
                Online_Pet_AddHappiness(petController.GetMySavedOwnedData.GetPetUniqueId, val);
            }
        }
        // CREATION, Cool Moment <3
        private GameObject CreatePet(int animalId, Vector3 pos, Quaternion rot)
        {
            // As with CreateAnimal, the int id indexes GetPetDataList directly and must match the
            // PetId number of each entry.
            return Instantiate(_petsManager.GetPetDataList[animalId].GetPetPrefab, pos, rot, _parentForPetsByPlayer);
        }


        /// <summary>
        /// Mirrors CreationSpawnAnimal for pets: a client's new pet is handed to
        /// Online_Pet_CreationByClient, a missing home is searched with Pet_GetAvailablePropId, and
        /// only the master broadcasts the final id and home.
        /// </summary>
        public IEnumerator CreationSpawnPet(int uniqueId, PetData animalData, bool isAdult, string savedName, int propHomeId,
                bool castOnline, int playerId)
        {
            if (IsMultiplayer && castOnline && !IsMasterClient && uniqueId == -1)
            {
                Debug.Log($"Pet: sending a new pet to create: " + animalData.GetPetId);
                Online_Pet_CreationByClient(animalData, savedName);
                yield break;
            }

            //find a space to spawn
            if (propHomeId == -1)
            {
                //check for space
                int propHomeIdSearch = Pet_GetAvailablePropId(animalData.GetPetId);
                if (propHomeIdSearch == -1)
                {
                    if (IsMultiplayer && playerId > -1 && playerId != Online_MyPlayerId)
                    {
                        Online_Build_CantCreate(playerId);
                    }
                    else
                    {
                        CreationCantBuild();
                    }
                    yield break;
                }
                propHomeId = propHomeIdSearch;
            }
            Vector3 petProdPos = GetSavedDataWorld.GetPropByUniqueId(propHomeId).GetPetHomePosition();
            //animal creation
            GameObject pet = CreatePet((int)animalData.GetPetId, petProdPos, Quaternion.identity);
            // get reference
            PetController ac = pet.GetComponent<PetController>();
            // config creationID
            if (uniqueId == -1)
            {
                uniqueId = GetSavedDataWorld.GetUniqueOwnedPetIdAndSetNext();
            }
            PetSaveData asd = GetSavedDataWorld.AddNewCreatedPet(uniqueId, animalData.GetPetId, GetCurrentDate,
                pet.transform, propHomeId, isAdult);
            ac.SetupPet(animalData, asd, petProdPos, savedName);

            _petsSpawned.Add(ac);

            //check if the creation window can be open (use this boolean)
            if (Online_MyPlayerId == -1 || Online_MyPlayerId == playerId || playerId == -1)
            {
                _multiplayerPetWaitingRequest = false;
                _multiplayerUiSyncData.SetActive(false);
                if (!isAdult)
                {
                    CreationFinishSpawnProcess(true);
                    if (castOnline || Online_MyPlayerId == playerId)
                    {
                        playerHud.CreationMenuToggle(true);
                    }
                }
            }
            VfxSystem.Instance.CallVFx(creationVfxId, petProdPos, Quaternion.identity, false);

            if (IsMultiplayer && IsMasterClient && castOnline)
            {
                Online_Pet_Create(playerId, uniqueId, animalData.GetPetId, isAdult, savedName, propHomeId);
            }
            yield break;
        }
        #endregion
    }
}
