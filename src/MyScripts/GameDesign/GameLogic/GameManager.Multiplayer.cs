/*
 * Keeps the game world in step between networked players, in two halves. The Online_ senders each
 * check IsMultiplayer and, only when it is true, forward their arguments unchanged to the matching
 * Send_ method on _multiplayerMatch, so callers can use them in single-player and nothing is sent.
 * The Online_Receive_ handlers apply a message that came from another machine: most raise a
 * GameManager event with the same arguments, and a few spawn or remove things through coroutines
 * and local helpers. A few fields are shared with the rest of GameManager. The waiting flags and
 * the _multiplayerUiSyncData overlay are set before a request is sent, and ids handed out by the
 * server are stored in _multiplayerPropRequestId or _multiplayerVehicleRequestId for other code to
 * read.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Vehicles;
using Photon.Realtime;
using System.Linq;
using Random = System.Random;
using RandomUnity = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Rendering.Universal;



namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        #region **Prop Animal Multiplayer**

        /// <summary>
        /// Sends the stanchion prop id and the animal's unique id together, so both ids must name
        /// the same objects on every machine for the pairing to hold.
        /// </summary>
        public void Online_PropAnimalIsInMilkStanchion(int propId, int animalUniqueId)
        {
            // Single-player guard: when IsMultiplayer is false, the method returns before touching
            // _multiplayerMatch. Every Online_ sender in this file opens with the same check.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropAnimalIsInMilkStanchion(propId, animalUniqueId);
        }
        
        /// <summary>
        /// Only the prop id travels, so the milking prop must carry the same id on every client.
        /// </summary>
        public void Online_PropGetMilk(int propId)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropGetMilk(propId);
        }

        /// <summary>
        /// The fuel amount is forwarded exactly as given. Nothing here clamps, rounds or checks its
        /// sign.
        /// </summary>
        public void Online_PropAddFuelToPowerGenerator(int propId, float amount)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropAddFuelToPowerGenerator(propId, amount);
        }

        /// <summary>
        /// The ownership flag is sent next to the prop id, and the receive side passes both to
        /// OnPropWaterPump. Listeners get the pair, not the id alone.
        /// </summary>
        public void Online_PropWaterPump(bool isPlayerOwned, int propId)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropWaterPump(isPlayerOwned, propId);
        }
        
        /// <summary>
        /// This sender is private while most prop senders here are public, so only GameManager code
        /// can broadcast a rebase. isBusy goes along so remote copies get the same busy state.
        /// </summary>
        private void Online_PropRebase(bool playerOwned, int propId, bool isBusy)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropRebase(playerOwned, propId, isBusy);
        }
        
        /// <summary>
        /// Position and rotation travel as two Vector3 values. Rotation is sent as a Vector3, not a
        /// Quaternion, and receivers get it in that form through OnPropSetNewPosition.
        /// </summary>
        public void Online_PropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropSetNewPosition(playerOwned, propId, newPos, newRot);
        }
        
        /// <summary>
        /// Sends only the prop id, so the reset covers the whole crafting state of that prop on the
        /// remote side.
        /// </summary>
        public void Online_PropItemCreationCraftReset(int propId)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PropItemCreationCraftReset(propId);
        }
        #endregion

        #region **Animals Multiplayer**

        /// <summary>
        /// Send request to remote server to create new animal of certain kind on the field. Online request.
        /// </summary>
        private void Online_Animal_Create(int playerId, int uniqueId, AnimalIds animalId, bool isAdult, string aName, int homePropId)
        {
            // The caller already knows the owner playerId and the uniqueId, so this broadcasts a
            // fully specified animal. The receive side uses animalId only as an index into
            // creaturesManager's animal data list.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_Create(playerId, uniqueId, animalId, isAdult,  aName, homePropId);
        }

        /// <summary>
        /// Function called when first animal is created by one of the clients in online mode.
        /// Other clients must sync two things: name of the animal, because online offers a choice of account name for the animal.
        /// Also must sync the count because the list on each machine is created randomly at launch.
        /// </summary>
        private void Online_Animal_CreationByClient(AnimalData animalData, string savedName)
        {
            // In single-player this returns before the waiting flag or the overlay are touched, so
            // neither changes offline.
            if (!IsMultiplayer)
                return;

            // The waiting flag is raised before the send, so local code can see that a creation
            // request is pending. The Staff and Pet creation senders use the same flag, then
            // overlay, then send order with their own flags.
            _multiplayerAnimalWaitingRequest = true;
            // The sync overlay is switched on together with the flag, so the player sees that a
            // networked step is in progress.
            _multiplayerUiSyncData.SetActive(true);
            _multiplayerMatch.Send_Animal_CreationByClient(animalData, savedName);
        }
    

        /// <summary>
        /// Deletion is addressed by uniqueId alone, so uniqueIds must agree across machines.
        /// </summary>
        private void Online_Animal_Delete(int uniqueId)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_Delete(uniqueId);
        }

        /// <summary>
        /// Sends the chosen waypoint itself, not a way to pick one, so remote copies walk to the
        /// exact position this machine picked. Each machine's random generator is never asked.
        /// </summary>
        public void Online_Animal_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_AiSetRandomWp(animalUniqueId, setPosition);
        }

        /// <summary>
        /// willSleep is sent as given, so one message can put the animal to sleep or wake it.
        /// </summary>
        public void Online_Animal_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_AiSetSleep(animalUniqueId, willSleep);
        }

        /// <summary>
        /// The stanchion prop id and the walk destination both travel, so remote animals head to
        /// the same point without working it out again.
        /// </summary>
        public void Online_Animal_GoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_GoToMilkStanchion(animalUniqueId, propId, destination);
        }

        /// <summary>
        /// consumeMilk travels with the release, so the remote side knows whether the milk was used
        /// up.
        /// </summary>
        public void Online_Animal_RemoveFromMilkStanchion(int animalUniqueId, int propId, Vector3 destination, bool consumeMilk)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_RemoveFromMilkStanchion(animalUniqueId, propId, destination, consumeMilk);
        }

        /// <summary>
        /// Sends the busy state as given, which lets remote AI skip an animal already taken on
        /// another machine.
        /// </summary>
        public void Online_Animal_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_IsBusy(animalUniqueId, isBusy);
        }
    

        /// <summary>
        /// The new name is sent as a plain string. No length or content check happens here.
        /// </summary>
        public void Online_Animal_ChangeName(int animalUniqueId, string newName)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Animal_ChangeName(animalUniqueId, newName);
        }

        #endregion

        #region **Build Multiplayer**

        /// <summary>
        /// Carries the playerId of the builder who was refused. On receipt, only the machine whose
        /// Online_MyPlayerId matches it calls CreationCantBuild.
        /// </summary>
        private void Online_Build_CantCreate(int playerId)
        {
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Build_CantCreate(playerId);
        }

        #endregion

        #region **Tourists Multiplayer / Online receive / API**

        /// <summary>
        /// Sets click logic when setting all tourists to beach. Online force click.
        /// </summary>
        public void Online_Tourist_SetToIsland(int numberOfTourists)
        {
            // Only the tourist count is sent. The receive side starts
            // touristManager.TouristsSetToIsland with it.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_SetToIsland(numberOfTourists);
        }
        
        /// <summary>
        /// Sets boats destiny. Online force click.
        /// 0 - Beach
        /// 1 - Home
        /// 2 - Auto
        /// </summary>
        public void Online_Tourist_BoatDestiny(int boatDestiny)
        {
            // The code follows the summary's table. On receipt, 0 and 1 are the only values that
            // lead to a call, and any other value passes through the switch with no effect.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_BoatDestiny(boatDestiny);
        }

        public void Online_Tourist_NpcBehaviour(int touristId, int behaviourId, int beachId = -1)
        {
            // Callers that leave out beachId send -1.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_NpcBehaviour(touristId, behaviourId, beachId);
        }

        public void Online_Tourist_NpcToShop(int touristId, Vector3 shopLocation)
        {
            // Sends the shop location worked out on this machine, so remote tourists head to the
            // same spot.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_NpcToShop(touristId, shopLocation);
        }

        public void Online_Tourist_NpcCancelShopping(int touristId, Vector3 destination)
        {
            // The destination after cancelling is sent explicitly, so remote tourists don't have
            // to choose it again.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_NpcCancelShopping(touristId, destination);
        }

        public void Online_Tourist_NpcInspectItem(int touristId, Vector3 fixPosition, Vector3 shopPosition)
        {
            // Both the tourist's standing position and the shop position are sent for the inspect
            // step.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_NpcInspectItem(touristId, fixPosition, shopPosition);
        }

        public void Online_Tourist_NpcRndVisual(int touristId, string rndVisual)
        {
            // The visual choice is sent as a string, so a random pick made here is copied, not
            // rolled again remotely.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_NpcRndVisual(touristId, rndVisual);
        }

        /// <summary>
        /// Online new multiplayer client sends the tourist names list to the client that entered the room first so
        /// </summary>
        public void Online_Tourist_SendNames(string namesList)
        {
            // The whole names list goes as one string. On receipt it is handed directly to
            // touristManager.SetTouristNamesOverNetwork.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Tourist_SendNames(namesList);
        }

        #endregion

        #region **Vehicle Multiplayer / Online callers**

        /// <summary>
        /// Send request to buy new boat by one of the clients.
        /// </summary>
        private void Online_Vehicle_BuyNewBoat(int boatArrayId)
        {
            // On receipt, boatArrayId is matched against GetBoatArrayId of the boat-type entries
            // in vehiclesList, so the id must exist in the receiving machine's list.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Vehicle_BuyNewBoat(boatArrayId);
        }

        /// <summary>
        /// Request unique id from the server to create a new vehicle on field (on local and remote (networked) machines.
        /// </summary>
        private void Online_LandVehicle_RequestIdToCreate()
        {
            if (!IsMultiplayer)
                return;

            // Shows the sync overlay, then sends a request with no payload. The id that comes back
            // is only stored in _multiplayerVehicleRequestId by
            // Online_Receive_LandVehicle_NewUniqueIdToCreate, so creation goes on wherever that
            // field is read.
            _multiplayerUiSyncData.SetActive(true);
            _multiplayerMatch.Send_LandVehicle_RequestIdToCreate();
        }

        /// <summary>
        /// Send Online request to remove vehicle from all clients in network.
        /// </summary>
        private void Online_LandVehicle_Delete(int uniqueId)
        {
            if (!IsMultiplayer)
                return;

            // Removal is addressed by the unique id handed out by the server.
            _multiplayerMatch.Send_LandVehicle_Delete(uniqueId);
        }

        /// <summary>
        /// Send online request to create the vehicle on all clients with the given values.
        /// </summary>
        private void Online_LandVehicle_Create(int uniqueId, VehicleType vType, Vector3 pos, int homePropId)
        {
            // vType travels as the enum. On receipt it arrives as an int, is cast back to
            // VehicleType, and picks the first vehiclesList entry of that type, so both ends need
            // the same enum values.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_LandVehicle_Create(uniqueId, vType, pos, homePropId);
        }

        /// <summary>
        /// Sync damage and reparations between players.
        /// </summary>
        public void Online_LandVehicle_HealthChange(int uniqueId, float amountChanged)
        {
            // amountChanged is the change, not a new health total. The receive side passes it
            // unchanged to OnVehicleHealthChanged, so damage and repairs both use this one
            // message.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_LandVehicle_HealthChange(uniqueId, amountChanged);
        }

        public void Online_LandVehicle_Respawn(int uniqueId)
        {
            // Only the unique id is sent. The receive side raises OnVehicleRespawn with it.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_LandVehicle_Respawn(uniqueId);
        }

        #endregion

        #region **Pedestal Online Multiplayer**

        private void Online_PedestalIsBusy(int pedestalId, bool isBusy)
        {
            // The busy state of a pedestal is sent by pedestal id, separately from the item it
            // holds.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PedestalIsBusy(pedestalId, isBusy);
        }

        private void Online_PedestalSetItem(int pedestalId, int itemId)
        {
            // On receipt, the item is saved to the pedestal before OnPedestalSetItem fires, and
            // the busy state is not touched.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_PedestalSetItem(pedestalId, itemId);
        }

        #endregion
        

        #region **Treasures Multiplayer**

        public void Online_TreasureTrySpawnItems(int propId)
        {
            // Only the prop id is sent. Listeners of OnTreasureTrySpawnItem decide on each machine
            // what happens to that treasure prop.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_TreasureTrySpawnItems(propId);
        }

        #endregion

        #region **Staff Multiplayer**

        /// <summary>
        /// Function called when the first staff-man is created by one of the clients in online mode.
        /// Other clients must sync two things: name of the staff, because online offers a choice of account name for the staff.
        /// Also must sync the count because the list on each machine is created randomly at launch.
        /// </summary>
        private void Online_Staff_CreationByClient(int gender, string savedName)
        {
            // Offline this returns before _multiplayerStaffWaitingRequest or the overlay change.
            if (!IsMultiplayer)
                return;

            // Raised before sending, like the animal and pet creation flags, so local code can see
            // that a staff creation request is pending.
            _multiplayerStaffWaitingRequest = true;
            _multiplayerUiSyncData.SetActive(true);
            // Only gender and name are sent, with no unique id. The receive side creates the staff
            // member with -1 as its unique id.
            _multiplayerMatch.Send_Staff_CreationByClient(gender, savedName);
        }

        /// <summary>
        /// Send request to remote server to create new Staff on the field, with the given Unique Id. Online request.
        /// </summary>
        private void Online_Staff_CreateNew(int playerId, int uniqueId, int gender, string sName)
        {
            // Unlike the creation-by-client path, a real uniqueId and owner playerId travel, and
            // the receive side passes them on to CreateSpawnStaff.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_CreateNew(playerId, uniqueId, gender, sName);
        }

        /// <summary>
        /// Send request to remote server to fire existing Staff on the field by it's Unique Id. Online request.
        /// </summary>
        private void Online_Staff_FireByUniqueId(int idValue)
        {
            // Fires one staff member addressed by unique id.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_FireByUniqueId(idValue);
        }

        /// <summary>
        /// Send request to remote server to fire existing Staff on the field by it's Order Id. Online request.
        /// </summary>
        private void Online_Staff_FireByOrderId(int idValue)
        {
            // Fires one staff member addressed by order id, which is a different id from the
            // unique id used by Online_Staff_FireByUniqueId.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_FireByOrderId(idValue);
        }

        /// <summary>
        /// Send request to remote server to set certain staff man to specified behaviour. Online request.
        /// </summary>
        public void Online_Staff_SetBehaviour(int staffId, int behaviourId, int propId)
        {
            // behaviourId and propId are plain ints. The receive side raises OnStaffSetBehaviour
            // with them, and listeners interpret them.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_SetBehaviour(staffId, behaviourId, propId);
        }

        /// <summary>
        /// Send request to remote server to fire all existing Staff on the field. Online request.
        /// </summary>
        private void Online_Staff_FireAll()
        {
            // No payload: one message fires all staff on every receiving machine.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_FireAll();
        }

        private void Online_Staff_ChangeJob(int staffId, int jobId)
        {
            // jobId is sent as an int and cast back to StaffType on receipt.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Staff_ChangeJob(staffId, jobId);
        }

        #endregion

        #region **Vacancy Online functions**

        private void Online_Vacancy_SetTourist(int propId, bool isInside)
        {
            // isInside tells the remote side whether a tourist is now inside the vacancy prop or
            // has left it.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Vacancy_SetTourist(propId, isInside);
        }

        #endregion

        #region **Online Pets Multiplayer**
/// <summary>
        /// Send request to remote server to create new animal of certain kind on the field. Online request.
        /// </summary>
        private void Online_Pet_Create(int playerId, int uniqueId, PetId animalId, bool isAdult, string aName, int homePropId)
        {
            // PetId is sent as its value. On receipt it becomes an index into
            // _petsManager.GetPetDataList, so the enum order must match that list.
            if (!IsMultiplayer)
                return;

            _multiplayerMatch.Send_Pet_Create(playerId, uniqueId, animalId, isAdult,  aName, homePropId);
        }

        /// <summary>
        /// Function called when first animal is created by one of the clients in online mode.
        /// Other clients must sync two things: name of the animal, because online offers a choice of account name for the animal.
        /// Also must sync the count because the list on each machine is created randomly at launch.
        /// </summary>
        private void Online_Pet_CreationByClient(PetData animalData, string savedName)
        {
            // Offline this returns before _multiplayerPetWaitingRequest or the overlay change.
            if (!IsMultiplayer)
                return;

            // Same flag, then overlay, then send order as the animal and staff creation-by-client
            // senders, with the pet flag.
            _multiplayerPetWaitingRequest = true;
            _multiplayerUiSyncData.SetActive(true);
            _multiplayerMatch.Send_Pet_CreationByClient(animalData, savedName);
        }
    

        private void Online_Pet_Delete(int uniqueId)
        {
            if (!IsMultiplayer)
                return;

            // Pet removal is addressed by uniqueId only.
            _multiplayerMatch.Send_Pet_Delete(uniqueId);
        }

        public void Online_Pet_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            if (!IsMultiplayer)
                return;

            // Sends the chosen waypoint itself, so remote pets walk to the same point.
            _multiplayerMatch.Send_Pet_AiSetRandomWp(animalUniqueId, setPosition);
        }

        public void Online_Pet_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (!IsMultiplayer)
                return;

            // One message covers both going to sleep and waking up.
            _multiplayerMatch.Send_Pet_AiSetSleep(animalUniqueId, willSleep);
        }
    

        public void Online_Pet_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (!IsMultiplayer)
                return;

            // Sends the pet's busy state as given.
            _multiplayerMatch.Send_Pet_IsBusy(animalUniqueId, isBusy);
        }

        public void Online_Pet_ChangeName(int animalUniqueId, string newName)
        {
            if (!IsMultiplayer)
                return;

            // The new pet name is sent as a plain string.
            _multiplayerMatch.Send_Pet_ChangeName(animalUniqueId, newName);
        }

        private void Online_Pet_AddHappiness(int animalUniqueId, float hapAmount)
        {
            if (!IsMultiplayer)
                return;

            // hapAmount is forwarded as given. This sender is private, so only GameManager code
            // can broadcast happiness changes.
            _multiplayerMatch.Send_Pet_AddHappiness(animalUniqueId, hapAmount);
        }

        public void Online_Pet_SyncBall(int animalUniqueId, bool toggle)
        {
            if (!IsMultiplayer)
                return;

            // toggle is sent as given for the pet's ball.
            _multiplayerMatch.Send_Pet_SyncBall(animalUniqueId, toggle);
        }

        public void Online_PropPetAddWater(int propId, float amount)
        {
            if (!IsMultiplayer)
                return;

            // Adds water to a pet prop by amount.
            _multiplayerMatch.Send_PropPetAddWater(propId, amount);
        }

        public void Online_PropPetAddFood(int propId, float amount)
        {
            if (!IsMultiplayer)
                return;

            // Adds food to a pet prop by amount.
            _multiplayerMatch.Send_PropPetAddFood(propId, amount);
        }

        public void Online_PropPetSyncWaterAndFood(int propId, float food, float water)
        {
            if (!IsMultiplayer)
                return;

            // Sends food and water together, so one message carries both values for the prop.
            _multiplayerMatch.Send_PropPetSyncWaterAndFood(propId, food, water);
        }

        #endregion
      

        #region **Online Receive**

        public void Online_Receive_Region_PlayerSync()
        {
            // No payload. The event only tells listeners that a region-wide player sync was
            // received.
            OnRegionPlayerSync?.Invoke();
        }

        /// <summary>
        /// Turns the bool into the code WeatherStartOrStop expects: true becomes 1 and false
        /// becomes 2.
        /// </summary>
        public void Online_Receive_WeatherCall(bool rainOrSnowToggle)
        {
            // Start or stop rain or snow where false is snow and true is rain.
            timeWeatherManager.WeatherStartOrStop(rainOrSnowToggle ? 1 : 2);
        }  
        
        public void Online_Receive_WeatherThunderReceive()
        {
            // Thunder has no arguments, so every receiving client calls WeatherCastThunder once
            // per message.
            timeWeatherManager.WeatherCastThunder();
        }

    public void Online_Receive_DayCycleForceDayChange()
        {
            // A forced day change sets only the second flag of UpdateDayNightCycle, and the month
            // handler below sets only the first.
            timeWeatherManager.UpdateDayNightCycle(false, true);
        }

        public void Online_Receive_DayCycleForceMonthChange()
        {
            // A forced month change passes (true, false), the reverse of the day handler.
            timeWeatherManager.UpdateDayNightCycle(true, false);
        }

        public void Online_Receive_DayCycleCurrentTimeOfDay(float newTime)
        {
            // Overwrites the local time of day with the sender's value instead of nudging it.
            timeWeatherManager.SetCurrentTimeOfDay(newTime);
        }

        public void Online_Receive_DayCycle_SetDay(int day, int month, int year)
        {

        }

        public void Online_Receive_AddNewMessage(int letterId)
        {
            // Looks the letter up by id in _gameEventsManager. The result goes directly to
            // MessageAddNewToList, so the id needs to exist on this machine.
            MessageData message = _gameEventsManager.GetMessageDataById(letterId);
            MessageAddNewToList(message, false);
        }        
        
        public void Online_Receive_SetToSleepToOthers()
        {
            // After these two calls exactly one panel is active. If this machine is already in
            // SleepMode it shows the waiting-for-others panel, otherwise it shows the go-to-sleep
            // prompt.
            _multiplayerUiSleepWaitingOthers.SetActive(gameState == GameState.SleepMode);
            _multiplayerUiSleepGoSleep.SetActive(gameState != GameState.SleepMode);
        }
        
        public void Online_Receive_PropCropSetWatered(int propOwnerId)
        {
            // Like most receive handlers below, this only raises an event with the received
            // arguments. With no subscribers, the ?. makes it a no-op.
            OnCropWatered?.Invoke(propOwnerId);
        }

        /// <summary>
        /// Online Receive function that subtracts health, after adding health or removing it locally.
        /// </summary>
        public void Online_Receive_PropHealthChange(int playerId, bool isPlayerOwned, int propId, float healthValue, bool cameFromExplosion)
        {
            // healthValue is passed on as received. cameFromExplosion lets listeners tell
            // explosion damage from other health changes.
            OnPropHealthChange?.Invoke(playerId, isPlayerOwned, propId, healthValue, cameFromExplosion);
        }

        public void Online_Receive_PropInteracted(bool isPlayerOwned, int propId)
        {
            OnPropSetInteracted?.Invoke(isPlayerOwned, propId);
        }

        /// <summary>
        /// Crete prop on remote clients from online request.
        /// </summary>
        public void Online_Receive_PropCreateFromCreationMode(int propOrderId, Vector3 pos, Vector3 rot, int ownedId)
        {
            // The received Euler rotation is turned back into a Quaternion. Spawning runs as a
            // coroutine, so the prop may not be finished when this method returns.
            StartCoroutine(CreationSpawnProp(propOrderId, pos, Quaternion.Euler(rot), ownedId, false, false));
        }
      
        public void Online_Receive_PropNewUniqueIdToCreate(int newUniqueProId)
        {
            // Only stores the id handed out by the server. Nothing is spawned here, so the code
            // that asked for an id has to read _multiplayerPropRequestId.
            _multiplayerPropRequestId = newUniqueProId;
        }

        public void Online_Receive_PropDoorToggle(bool isPlayerOwned, int propId)
        {
            OnPropDoorToggle?.Invoke(isPlayerOwned, propId);
        }

        public void Online_Receive_PropPlantSeeds(int propId, int itemId, int daysToHarvest)
        {
            // daysToHarvest is passed through, so remote crops use the sender's growth length.
            OnPropPlantSeeds?.Invoke(propId, itemId, daysToHarvest);
        }

        /// <summary>
        /// For multiplayer/online receive from other clients.
        /// </summary>
        public void Online_Receive_PropFertilizeCrop(int propId, bool upgraded)
        {
            // upgraded is passed through with the prop id to OnPropFertilized.
            OnPropFertilized?.Invoke(propId, upgraded);
        }

        /// <summary>
        /// Remote receive from external client let's destroy crop.
        /// </summary>
        public void Online_Receive_PropHarvestCrop(int propId)
        {
            OnPropCropHarvest?.Invoke(propId);
        }

        /// <summary>
        /// Used by player and staff, only multiplayer receiver.
        /// </summary>
        public void Online_Receive_PropIsBusy(int propId, bool isBusy)
        {
            OnPropIsBusy?.Invoke(propId, isBusy);
        }

        public void Online_Receive_PropStorageAddItem(int propOwnedId, int itemSavedId, int quantity, float resLeft )
        {
            // resLeft travels with the quantity, so remote chests get the same remaining value as
            // the sender.
            OnPropStorageChestAddItem?.Invoke(propOwnedId, itemSavedId, quantity, resLeft);
        }

        public void Online_Receive_PropStorageRemoveItem(int propId, int itemSavedId, float resLeft, bool removeAll, int qty)
        {
            // removeAll and qty both travel. Listeners choose between clearing the item and
            // removing a count.
            OnPropStorageChestRemoveItem?.Invoke(propId, itemSavedId, resLeft, removeAll, qty);
        }

        public void Online_Receive_PropStorageChangeName(int propOwnedId, string newName)
        {
            OnPropStorageChestChangeName?.Invoke(propOwnedId, newName);
        }

        public void Online_Receive_PropStorageUnlock(int propOwnedId)
        {
            // Unlocks the storage chest by its owned id.
            OnPropStorageChestUnlock?.Invoke(propOwnedId);
        }

        public void Online_Receive_PropStorageRemoveAllItems(int propOwnedId)
        {
            // Empties a chest by owned id through OnPropStorageDeleteAllItems, apart from the
            // single-item removal path.
            OnPropStorageDeleteAllItems?.Invoke(propOwnedId);
        }

        public void Online_Receive_PropShopAddItem(int propOwnedId, int itemSavedId, int quantity, float resLeft)
        {
            OnPropShopAddItem?.Invoke(propOwnedId, itemSavedId, quantity, resLeft);
        }

        /// <summary>
        /// Plays on remote clients
        /// </summary>
        public void Online_Receive_PropShopRemoveItem(int propId, int itemSavedId, float resLeft, int qty, bool remAll)
        {
            // The parameter order here (resLeft, qty, remAll) differs from the storage removal
            // handler, and is passed on as given.
            OnPropShopRemoveItem?.Invoke(propId, itemSavedId, resLeft, qty, remAll);
        }

        public void Online_Receive_PropShopOpenToggle(int propOwnedId, bool toggle)
        {
            OnPropShopOpen?.Invoke(propOwnedId, toggle);
        }

        public void Online_Receive_PropShopUpdateDetails(int propId, int detailId, int detailNumber)
        {
            OnPropShopUpdateDetails?.Invoke(propId, detailId, detailNumber);
        }

        public void Online_Receive_PropShopItemSold(int propId, int itemId, int qtySold, int coinsGained)
        {
            // qtySold and coinsGained are both passed on, so listeners don't need to work out
            // coins again from prices.
            OnPropShopItemSold?.Invoke(propId, itemId, qtySold, coinsGained);
        }

        public void Online_Receive_PropShopChangeCoins(int propId, int coinsToChange)
        {
            OnPropShopChangeCoins?.Invoke(propId, coinsToChange);
        }

        public void Online_Receive_PropCraftingStartItem(int propId, int itemId, int totalAmount, int realAmount)
        {
            // totalAmount and realAmount travel separately and are passed to
            // OnPropCraftingStartItem as they are.
            OnPropCraftingStartItem?.Invoke(propId, itemId, totalAmount, realAmount);
        }

        public void Online_Receive_PropCraftingReset(int propId)
        {
            OnPropCraftingReset?.Invoke(propId);
        }

        public void Online_Receive_PropAnimalItemReset(int propId)
        {
            OnPropAnimalItemReset?.Invoke(propId);
        }

        public void Online_Receive_PropAnimalAddWater(int propId, float amount)
        {
            OnPropAnimalAddWater?.Invoke(propId, amount);
        }

        public void Online_Receive_PropAnimalAddFood(int propId, float amount)
        {
            OnPropAnimalAddFood?.Invoke(propId, amount);
        }

        public void Online_Receive_PropAnimalSyncWaterAndFood(int propId, float food, float water)
        {
            // The sender's food and water values are passed on together to
            // OnPropAnimalSyncFoodAndWater.
            OnPropAnimalSyncFoodAndWater?.Invoke(propId, food, water);
        }

        public void Online_Receive_PropGoToMilkStanchion(int propId)
        {
            OnPropGoToMilkStanchion?.Invoke(propId);
        }

        public void Online_Receive_PropAnimalIsInMilkStanchion(int propId, int animalUniqueId)
        {
            OnPropAnimalInMilkStanchion?.Invoke(propId, animalUniqueId);
        }
        
        public void Online_Receive_PropGetMilk(int propId)
        {
            OnPropGetMilk?.Invoke(propId);
        }

        public void Online_Receive_PropAddFuelToPowerGenerator(int propId, float amount)
        {
            OnPropAddFuelToPowerGenerator?.Invoke(propId, amount);
        }

        public void Online_Receive_PropWaterPump(bool isPlayerOwned, int propId)
        {
            OnPropWaterPump?.Invoke(isPlayerOwned, propId);
        }
      
        public void Online_Receive_PropRebase(bool playerOwned, int propId, bool isBusy)
        {
            // Raises OnPropWillRebase with the ownership flag, prop id and busy state.
            OnPropWillRebase?.Invoke(playerOwned, propId, isBusy);
        }
        
        /// <summary>
        /// On remote clients.
        /// </summary>
        public void Online_Receive_PropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot)
        {
            // The rotation stays a Vector3 here, unlike the prop creation handler, which converts
            // it to a Quaternion.
            OnPropSetNewPosition?.Invoke(playerOwned, propId, newPos, newRot);
        }

        public void Online_Receive_PropItemCreationCraftReset(int propId)
        {
            OnPropItemCraftReset?.Invoke(propId);
        }
        #endregion

        #region **Online Receive Animals**

        public void Online_Receive_Animal_Create(int playerId, int uniqueId, int animalType, bool adultAnimal, string aName, int homePropId)
        {
            // animalType is an index into the animal data list. ElementAtOrDefault returns null
            // when it is out of range: with 5 entries, 7 gives null, the error is logged, and
            // nothing spawns.
            AnimalData animalData = creaturesManager.GetAnimalDataList.ElementAtOrDefault((int)animalType);

            if (animalData == null)
            {
                Debug.LogError("ERROR: animal data is null!");
                return;
            }

            // The server-supplied uniqueId and homePropId are used. false goes in the parameter
            // position that the creation-by-client handler passes as castOnline: true.
            StartCoroutine(CreationSpawnAnimal(uniqueId, animalData, adultAnimal, aName, homePropId, false, playerId));
        }

        public void Online_Receive_Animal_CreateByClient(int playerId, int animalType, string aName)
        {
            Debug.Log("Trying to get animal id: " + animalType);

            AnimalData animalData = creaturesManager.GetAnimalDataList.ElementAtOrDefault((int)animalType);
            
            if (animalData == null)
            {
                Debug.LogError("ERROR: animal data is null!");
                return;
            }

            // Spawns with uniqueId -1, homePropId -1, never as an adult, and with castOnline set
            // to true, unlike Online_Receive_Animal_Create.
            StartCoroutine(CreationSpawnAnimal(-1, animalData, false, aName, -1, castOnline: true, playerId));
        }

        public void Online_Receive_Animal_Delete(int uniqueId)
        {
            // Removes the animal locally, passing false as the second argument.
            Animal_DeleteAnimal(uniqueId, false);
        }

        /// <summary>
        /// For online receive / remote.
        /// </summary>
        public void Online_Receive_Animal_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            // Raises OnAnimalSetPosition with the waypoint received, so listeners move the
            // matching animal to that exact position.
            OnAnimalSetPosition?.Invoke(animalUniqueId, setPosition);
        }

        public void Online_Receive_Animal_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            OnAnimalSetSleep?.Invoke(animalUniqueId, willSleep);
        }

        public void Online_Receive_Animal_GoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination)
        {
            OnAnimalGoToMilkStanchion?.Invoke(animalUniqueId, propId, destination);
        }

        public void Online_Receive_Animal_RemoveFromMilkStanchion(int animalUniqueId, int propId, Vector3 destination, bool consumeMilk)
        {
            OnAnimalRemoveFromMilkStanchion?.Invoke(animalUniqueId, propId, destination, consumeMilk);
        }

        public void Online_Receive_Animal_IsBusy(int animalUniqueId, bool isBusy)
        {
            OnAnimalIsBusy?.Invoke(animalUniqueId, isBusy);
        }

        public void Online_Receive_Animal_ChangeName(int animalUniqueId, string newName)
        {
            OnAnimalChangeName?.Invoke(animalUniqueId, newName);
        }
        #endregion

        #region **Online Receive Build**

        public void Online_Receive_Build_CantCreate(int playerId)
        {
            // The message reaches every client, but only the client whose own player id matches
            // shows the can't-build result.
            if (Online_MyPlayerId == playerId)
                CreationCantBuild();
        }

        #endregion

        #region **Online Receive Tourists**

        /// <summary>
        /// Gets current boats list, count, and sets the status to beach, by one click
        /// </summary>
        public void Online_Receive_Tourist_SetToIsland(int numberOfTourists)
        {
            // Runs as a coroutine with false as the second argument, so tourists may still be
            // moving to the island after this returns.
            StartCoroutine(touristManager.TouristsSetToIsland(numberOfTourists, false));
        }

        public void Online_Receive_Tourist_BoatDestiny(int boatDestiny)
        {
            // 0 sends boats to the beach and 1 sends them home. Any other value, such as 2,
            // matches no case and does nothing.
            switch (boatDestiny)
            {
                case 0:
                    touristManager.BoatsSetToBeach(false);
                    break;
                case 1:
                    touristManager.BoatsSetToHome(false);
                    break;
            }
        }

        /// <summary>
        /// Remote receive, third party.
        /// </summary>
        public void Online_Receive_Tourist_NpcBehaviour(int touristId, int behaviourId)
        {
            // This handler takes no beach id. Beach-bound behaviour comes through
            // Online_Receive_Tourist_NpcGoToBeach, which also passes beachId.
            OnTouristNpcBehaviour?.Invoke(touristId, behaviourId);
        }
          
        public void Online_Receive_Tourist_NpcGoToBeach(int touristId, int behaviourId, int beachId)
        {
            // Carries the beach id the sender chose, so remote tourists head to the same beach.
            OnTouristNpcGoToBeach?.Invoke(touristId, behaviourId, beachId);
        }

        public void Online_Receive_Tourist_NpcToShop(int touristId, Vector3 touristDestination)
        {
            OnTouristNpcGoToShop?.Invoke(touristId, touristDestination);
        }

        public void Online_Receive_Tourist_NpcCancelShopping(int touristId, Vector3 destination)
        {
            OnTouristNpcCancelShop?.Invoke(touristId, destination);
        }

        public void Online_Receive_Tourist_NpcInspectItem(int touristId, Vector3 fixPosition, Vector3 shopPosition)
        {
            OnTouristNpcInspectItem?.Invoke(touristId, fixPosition, shopPosition);
        }

        public void Online_Receive_Tourist_NpcRndVisual(int touristId, string rndVisual)
        {
            // The visual string is passed on unchanged, so remote tourists copy the sender's
            // random look.
            OnTouristNpcSetRndVisual?.Invoke(touristId, rndVisual);
        }

        public void Online_Receive_Tourist_SendNames(string namesList)
        {
            // Replaces this machine's tourist names with the list received, so names match across
            // clients.
            touristManager.SetTouristNamesOverNetwork(namesList);
        }
        #endregion

        #region **Online Receive Vehicles**

        /// <summary>
        /// Receive from remote client if he wants to buy new boat.
        /// </summary>
        public void Online_Receive_Vehicle_BuyNewBoat(int boatArrayId)
        {
            // Linear search for a boat whose boat array id matches. With boatArrayId 2, an entry
            // must be of BOAT_VEHICLE type and report 2. A matching id on a land vehicle is
            // skipped.
            for (int i = 0; i < vehiclesList.Length; i++)
            {
                //find the boat array => to choose the boat that client wants to buy

                if (vehiclesList[i].GetVehicleType == VehicleType.BOAT_VEHICLE &&
                    vehiclesList[i].GetBoatArrayId == boatArrayId)
                {
                    //buy boat remote function
                    TradeBuyBoat(vehiclesList[i], false);
                    // Returns after the first match, so at most one boat is bought per message.
                    return;
                }
            }

            // Reached only when no boat entry matched, in which case nothing is bought.
            Debug.LogError("GameManager ERROR: boat vehicle data synced online is not valid (type or ID).");
        }

        public void Online_Receive_LandVehicle_NewUniqueIdToCreate(int newUniqueId)
        {
            // Only stores the vehicle id from the server. Whatever requested it reads
            // _multiplayerVehicleRequestId.
            _multiplayerVehicleRequestId = newUniqueId;
        }

        
        public void Online_Receive_LandVehicle_Delete(int uniqueId)
        {
            // Deletes locally, passing false as the second argument.
            Vehicle_DeleteLandVehicle(uniqueId, false);
        }

        /// <summary>
        /// Called from remote clients.
        /// </summary>
        public void Online_Receive_LandVehicle_Create(int uniqueId, int vehicleType, Vector3 pos, int homePropId)
        {
            //get the vehicle type from passed int online
            VehicleType vType = (VehicleType)vehicleType;

            // Stays null unless a vehiclesList entry has the received type. The null check below
            // relies on this.
            VehicleData vData = null;

            //first find data for the vehicle
            for (int i = 0; i < vehiclesList.Length; i++)
            {
                // The first entry of the matching type wins. If several entries share a type,
                // later ones are never used for remote spawns.
                if (vehiclesList[i].GetVehicleType == vType)
                {
                    vData = vehiclesList[i];
                    break;
                }
            }

            // An int that matches no VehicleType in the list ends here with an error and no spawn.
            if (vData == null)
            {
                Debug.LogError("ERROR: vehicle data is null on online receive.");
                return;
            }

            // The received uniqueId is used as it is, so the vehicle has the same id on every
            // client.
            StartCoroutine(CreationSpawnLandVehicle(uniqueId, vData, pos, homePropId, false));
        }

        public void Online_Receive_LandVehicle_HealthChange(int uniqueId, float amountChanged)
        {
            // amountChanged passes straight to OnVehicleHealthChanged, and listeners apply it as a
            // change.
            OnVehicleHealthChanged?.Invoke(uniqueId, amountChanged);
        }

        public void Online_Receive_LandVehicle_Respawn(int uniqueId)
        {
            // Respawn is addressed only by the vehicle's unique id.
            OnVehicleRespawn?.Invoke(uniqueId);
        }

        #endregion

        #region **Online Receive Pedestal**

        public void Online_Receive_PedestalIsBusy(int pedestalId, bool isBusy)
        {
            // Passes on the busy state only. Item changes come through the handler below.
            OnPedestalReceiveBusy?.Invoke(pedestalId, isBusy);
        }

        public void Online_Receive_PedestalSetItem(int pedestalId, int itemId)
        {
            //set the item but don't run busy state
            Pedestal_SetSavedItem(pedestalId, itemId);
            // The event fires after the saved item is set, so listeners see the new item already
            // stored.
            OnPedestalSetItem?.Invoke(pedestalId, itemId);
        }
        #endregion
    

        #region **Online Receive Treasures**

        /// <summary>
        /// For online receive function / online Multiplayer.
        /// </summary>
        public void Online_Receive_TreasureTrySpawnItems(int propId)
        {
            // Raises OnTreasureTrySpawnItem with the treasure prop id.
            OnTreasureTrySpawnItem?.Invoke(propId);
        }

        #endregion

        #region **Online Receive Staff**

        /// <summary>
        /// For online receive function / online Multiplayer.
        /// </summary>
        public void Online_Receive_Staff_CreateByClient(int playerId, int gender, string staffName)
        {
            Debug.Log("Trying to create staff by client, gender: " + gender);

            // Passes -1 as the unique id, since a creation-by-client message carries no id, with
            // false as the fourth argument.
            CreateSpawnStaff(-1, gender, staffName, false, playerId);
        }

        public void Online_Receive_Staff_CreateNew(int playerId, int uniqueId, int gender, string sName)
        {
            Debug.Log("Trying to create new staff, gender: " + gender);
            // Uses the unique id from the message, unlike the creation-by-client handler.
            CreateSpawnStaff(uniqueId, gender, sName, false, playerId);
        }

        public void Online_Receive_Staff_Fire(int uniqueId)
        {
            // Fires by unique id with false as the second argument.
            StaffFire(uniqueId, false);
        }

        /// <summary>
        /// For online receive function / online Multiplayer.
        /// </summary>
        public void Online_Receive_Staff_SetBehaviour(int staffId, int behaviourId, int propId)
        {
            // Passes the staff, behaviour and prop ids on without checking them.
            OnStaffSetBehaviour?.Invoke(staffId, behaviourId, propId);
        }

        public void Online_Receive_Staff_FireAll()
        {
            // No payload. Listeners of OnStaffFireAll do the firing.
            OnStaffFireAll?.Invoke();
        }

        /// <summary>
        /// For online receive function / online Multiplayer.
        /// </summary>
        public void Online_Receive_Staff_ChangeJob(int staffId, int jobId)
        {
            // Searches the hired-staff list by unique id. Find returns null when no hired staff
            // member has that id.
            StaffDataSave staffData = GetSavedDataWorld.GetListOfStaffHired.Find(x => x.GetUniqueId == staffId);

            // An unknown staff id is ignored with no log, unlike the animal and vehicle handlers.
            if (staffData == null)
                return;

            // jobId is cast to StaffType with no range check, and false is passed as the last
            // argument.
            StaffChangeJob(staffData, (StaffType)jobId, false);
        }

        #endregion

        #region **Online Receive Vacancy functions**

        public void Online_Receive_Vacancy_SetTourist(int propId, bool isInside)
        {
            // Hands the prop id and inside flag directly to VacancyHouse_ReceiveOnline.
            VacancyHouse_ReceiveOnline(propId, isInside);
        }

        #endregion

        #region **Online Receive Pets**
        public void Online_Receive_Pet_Create(int playerId, int uniqueId, int animalType, bool adultAnimal, string aName, int homePropId)
        {
            // Same index lookup as the animal handler, but on _petsManager's pet list. An
            // out-of-range animalType yields null and logs an error.
            PetData animalData = _petsManager.GetPetDataList.ElementAtOrDefault((int)animalType);

            if (animalData == null)
            {
                Debug.LogError("ERROR: animal data is null!");
                return;
            }

            // The server-supplied uniqueId and homePropId go to CreationSpawnPet, with false where
            // the client path passes castOnline: true.
            StartCoroutine(CreationSpawnPet(uniqueId, animalData, adultAnimal, aName, homePropId, false, playerId));
        }

        public void Online_Receive_Pet_CreateByClient(int playerId, int animalType, string aName)
        {
            Debug.Log("Trying to get Pet id: " + animalType);

            PetData animalData = _petsManager.GetPetDataList.ElementAtOrDefault((int)animalType);
            
            if (animalData == null)
            {
                Debug.LogError("ERROR: animal data is null!");
                return;
            }

            // Spawns a juvenile pet with uniqueId -1, homePropId -1 and castOnline set to true.
            StartCoroutine(CreationSpawnPet(-1, animalData, false, aName, -1, castOnline: true, playerId));
        }

        public void Online_Receive_Pet_Delete(int uniqueId)
        {
            // Removes the pet locally, passing false as the second argument.
            Pet_Delete(uniqueId, false);
        }

        /// <summary>
        /// For online receive / remote.
        /// </summary>
        public void Online_Receive_Pet_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            // Raises OnPetSetPosition with the exact waypoint from the sender.
            OnPetSetPosition?.Invoke(animalUniqueId, setPosition);
        }

        public void Online_Receive_Pet_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            // One handler covers both sleeping and waking through willSleep.
            OnPetSetSleep?.Invoke(animalUniqueId, willSleep);
        }

        public void Online_Receive_Pet_IsBusy(int animalUniqueId, bool isBusy)
        {
            // Raises OnPetIsBusy with the pet's id and the busy state received.
            OnPetIsBusy?.Invoke(animalUniqueId, isBusy);
        }

        public void Online_Receive_Pet_ChangeName(int animalUniqueId, string newName)
        {
            // Passes the new pet name to OnPetChangeName unchanged.
            OnPetChangeName?.Invoke(animalUniqueId, newName);
        }

        public void Online_Receive_AddHappiness(int animalUniqueId, float hapAmount)
        {
            // This pet handler has no Pet_ prefix in its name but raises OnPetAddHappiness with
            // the amount received.
            OnPetAddHappiness?.Invoke(animalUniqueId, hapAmount);
        }

        public void Online_Receive_SyncBall(int animalUniqueId, bool toggle)
        {
            // Raises OnPetSyncBall with the ball toggle for that pet.
            OnPetSyncBall?.Invoke(animalUniqueId, toggle);
        }

        public void Online_Receive_PropPetAddWater(int propId, float amount)
        {
            // Raises OnPropPetAddWater with the pet prop id and the amount.
            OnPropPetAddWater?.Invoke(propId, amount);
        }

        public void Online_Receive_PropPetAddFood(int propId, float amount)
        {
            // Raises OnPropPetAddFood with the pet prop id and the amount.
            OnPropPetAddFood?.Invoke(propId, amount);
        }

        #endregion
    }





}
