/*
 * Runs the hiring, job assignment and firing of staff; NPC interaction lookups; moving existing
 * props; the build placement loop; and crafting quantity selection. Multiplayer actions follow one
 * pattern: a client sends a request to the host and returns, while the host or a single player
 * applies the change locally and then broadcasts it. Building starts in CreationModeToggle,
 * continues through CreationSelectItem and the per-frame HandleCreationBuildArea and
 * HandleCreationBuild, and ends in CreationSpawnProp and CreationFinishSpawnProcess. These steps
 * share the game state, the selected CreationData, the preview transform and the rebase fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.StaffSystem;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vector3 = UnityEngine.Vector3;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        #region Jobs

        // RECRUIT STAFF
        public void CreateSpawnStaff(int uniqueId, int gender, string staffName, bool castOnline, int playerId)
        {
            // A client that has no id yet sends only gender and name to the host and stops here.
            // The host creates the staff and sends it back with an assigned unique id.
            if (IsMultiplayer & castOnline && !IsMasterClient && uniqueId == -1)
            {
                Debug.Log("Online Staff: sending a new staff to create, gender: " + gender);
                Online_Staff_CreationByClient(gender, staffName);
                return;
            }
            
            // Whichever home the world save picks supplies both the spawn point and the house id
            // stored in the new staff record.
            var emptyHome = GetSavedDataWorld.GetRandomStaffProp();

            var spawnPos = emptyHome.GetStaffHomePosition();
            var newEmployee = CreateStaffPrefab(gender, spawnPos, Quaternion.identity);

            var staffInstance = newEmployee.GetComponent<StaffController>();

            // An id of -1 means the staff is new on this machine, so the next unique id is taken
            // from the world save. Ids that arrive from the host are used as they are.
            if (uniqueId == -1)
            {
                uniqueId = GetSavedDataWorld.StaffGetUniqueIdAndSetNext();
            }
            
            var staffSave = GetSavedDataWorld.StaffSystem_AddNewStaff(uniqueId, staffName, gender, emptyHome.GetOwnedId);
            staffInstance.SetupStaff(staffSave);
            // Clears the waiting flag and the sync overlay that a client sets while waiting for
            // the host to answer.
            _multiplayerStaffWaitingRequest = false;
            _multiplayerUiSyncData.SetActive(false);

            VfxSystem.Instance.CallVFx(creationVfxId, spawnPos, Quaternion.identity, false);
            
            Debug.Log("Online Staff: new staff created by player: " + playerId);

            // Only the host broadcasts, and it includes the requesting player id so that peers can
            // attribute the hire.
            if (IsMultiplayer && IsMasterClient)
            {
                Online_Staff_CreateNew(playerId, uniqueId, gender, staffName);
            }

            AchievementsManager.Instance.AddTouristHired();
            
            // Shops and houses are reassigned from scratch after every hire, so the new staff
            // member gets a shop or a bed on the spot.
            StaffUpdateAllJobActions();
        }

        private GameObject CreateStaffPrefab(int gender, Vector3 pos, Quaternion rot)
        {
            // Gender is used directly as an index into the prefab array, so it must be a valid
            // index of that array.
            var newNpc = Instantiate(_staffManager.GetStaffNpcPrefabs[gender], pos, rot);
            return newNpc;
        }

        public void StaffChangeJob(StaffDataSave staffSave, StaffType newJob, bool castOnline = true)
        {
            // The change is broadcast first and then applied locally. Peers that receive it are
            // expected to call this method again with castOnline false, which stops the message
            // from echoing back.
            if (IsMultiplayer & castOnline)
            {
                Online_Staff_ChangeJob(staffSave.GetUniqueId, (int)newJob);
            }
            
            staffSave.SetStaffType = newJob;
            StaffUpdateAllJobActions();
        }

        /// <summary>
        /// Rebuilds every staff-to-shop and staff-to-house link from nothing, in three passes:
        /// clear, assign sellers, assign housing. It then recomputes daily costs and raises
        /// OnStaffJobsChanged. Because nothing is kept between calls, the links depend only on list
        /// order. The earliest unassigned ShopWorker gets the earliest shop, and so on.
        /// </summary>
        public void StaffUpdateAllJobActions()
        {
            var allShops = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsShop);
            
            // clean everything
            for(int i = 0; i < allShops.Count; i++)
            {
                // -1 marks a shop with no seller. Every shop is cleared first, so one that loses
                // its worker ends up empty instead of keeping a stale seller.
                allShops[i].SetShopHasSeller(-1);
            }

            var allStaff = GetSavedDataWorld.GetListOfStaffHired;
            for (int i = 0; i < allStaff.Count; i++)
            {
                // Resets each staff's shop and house to -1, which is the "unassigned" value the
                // two passes below test for.
                allStaff[i].SetShopPropId = -1;
                allStaff[i].SetPropHouseId = -1;
            }

            var allStaffHouses = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsStaffHouse);

            for (int i = 0; i < allStaffHouses.Count; i++)
            {
                allStaffHouses[i].CleanStaffLivingInside();
            }

            // find sellers
            for (int shop = 0; shop < allShops.Count; shop++)
            {
                // For each shop, the inner loop takes the first ShopWorker that has no shop yet
                // and stops. With two shops and three ShopWorkers, the third ShopWorker stays at
                // -1.
                for (int staff = 0; staff < allStaff.Count; staff++)
                {
                    // if to fit a shop employee
                    if (allStaff[staff].GetShopPropId == -1 & allStaff[staff].GetStaffType == StaffType.ShopWorker)
                    {
                        allStaff[staff].SetShopPropId = allShops[shop].GetOwnedId;
                        allShops[shop].SetShopHasSeller((int)allStaff[staff].GetStaffType);
                        Debug.Log("Seller " + allStaff[staff].GetUniqueId + " set to shop " + allShops[shop].GetOwnedId);
                        break;
                    }
                }
            }
            
            // find staff housed
            foreach (var h in allStaffHouses)
            {
                // Houses are filled in list order with any unhoused staff, whatever their job,
                // until the house's slot count is reached.
                for (int staff = 0; staff < allStaff.Count; staff++)
                {
                    // if staff has no house yet
                    if (allStaff[staff].GetPropHouseId == -1)
                    {
                        allStaff[staff].SetPropHouseId = h.GetOwnedId;
                        h.AddStaffIdLivingIn(allStaff[staff].GetUniqueId);

                        Debug.Log("Staff ID " + allStaff[staff].GetUniqueId + " set to house " + h.GetOwnedId);

                        // The break is checked only after an assignment. A house with 2 slots
                        // stops after its second resident, and the remaining staff move on to the
                        // next house.
                        if (h.GetStaffSlotsAvailable <= h.GetStaffLivingInside.Count)
                        {
                            break;
                        }
                    }
                }
            }
            
            // Costs are recomputed after the links change, because they may depend on who is
            // assigned.
            UpdateStaffCostsDaily();
            OnStaffJobsChanged?.Invoke();
        }

        // FIRE STAFF
        public void StaffFire(int uniqueOrOrderId, bool castOnline = true)
        {
            // find by ID
			var staffHired = GetSavedDataWorld.GetListOfStaffHired;
			
			// The meaning of the id depends on the branch. A client sending a request passes a
			// list index. A client receiving from the host gets a unique id. The host and single
			// player treat it as an index into the hired list.
			if (IsMultiplayer)
			{
				// if not master client, request it to host
				if (!IsMasterClient & castOnline)
				{
					Debug.Log("Sending Staff to fire for master client, order id: " + uniqueOrOrderId);
					Online_Staff_FireByOrderId(uniqueOrOrderId);
					return;
				}

				// MULTIPLAYER
				// if client, remove what the host shared, order ID here is the Staff unique id!
				if (!IsMasterClient & !castOnline)
				{
					// Searches by unique id because a client's list order may differ from the
					// host's. An id that is not found removes nothing, but jobs are still
					// recomputed.
					for (int i = 0; i < staffHired.Count; i++)
					{
						var uniqueId = staffHired[i].GetUniqueId;
						
						// If incoming unique id from Master is found here
						if (uniqueId == uniqueOrOrderId)
						{
							Debug.Log("Staff fired for client, unique id: " + uniqueId);
							// remove from GUI
							OnStaffFire?.Invoke(uniqueId);
							// remove from list!
							staffHired.RemoveAt(i);
							break;
						}
					}
					
					StaffUpdateAllJobActions();
					return;
				}
			}

			// SINGLEPLAYER or MULTIPLAYER
			// if host or singleplayer, remove and share
            if (uniqueOrOrderId >= staffHired.Count)
            {
                Debug.LogError("GameManager ERROR: cannot fire staff, ID is higher than limit.");
                return;
            }
            
            // The unique id is read before RemoveAt, because afterwards that index holds a
            // different staff member.
            var hostUniqueId = staffHired[uniqueOrOrderId].GetUniqueId;
            // remove from GUI
            OnStaffFire?.Invoke(hostUniqueId);
            // remove from list!
            staffHired.RemoveAt(uniqueOrOrderId);
            
            Debug.Log("Staff fired for master client, unique id: " + hostUniqueId );
            
            // The host broadcasts the unique id, not the index, so that clients can use the search
            // branch above.
            if(IsMultiplayer & castOnline)
            {
	            Debug.Log("Sending Staff to fire for client, unique id: " + hostUniqueId );
                Online_Staff_FireByUniqueId(hostUniqueId);
            }
            
            StaffUpdateAllJobActions();
        }

        /// <summary>
        /// Resets the staff data in the world save on every peer. Only the host or a single player
        /// goes on to raise the UI event, broadcast, and recompute jobs.
        /// </summary>
        private void StaffFireAll()
        {
            Debug.Log("All staff fired!");
			GetSavedDataWorld.StaffSystem_PrepareStaff();
			
			// if not master client, request it to host
			if (IsMultiplayer && !IsMasterClient)
			{
				// A client stops after the local reset and leaves the UI event and the job
				// recompute to the host.
				return;
			}
			// if host or singleplayer, remove and share
			OnStaffFireAll?.Invoke();
			
			if(IsMultiplayer)
			{
				Debug.Log("Sending fire all staff for client");
				Online_Staff_FireAll();
			}
			
			StaffUpdateAllJobActions();
		}

        #endregion
        #region NPC
        
        /// <summary>
        /// The Pilot is handled by the world save, but any result past Dialogue_3 is reported as
        /// JustFirstMet. Otherwise a spouse's greeting is chosen by time of day before the generic
        /// lookup runs.
        /// </summary>
        public NpcInteractionResult NpcCheckInteraction(CharacterIds npcId, bool updateData = true)
		{
            if (npcId == CharacterIds.Pilot)
            {
                var result = GetSavedDataWorld.NpcCheckInteraction(npcId, updateData, IsMultiplayer);
                Debug.Log("Npc result: " + result);
                
                // This depends on the enum's declared order: anything declared after Dialogue_3
                // collapses to JustFirstMet.
                if (result > NpcInteractionResult.Dialogue_3)
                    return NpcInteractionResult.JustFirstMet;
                
                return result;
            }

			if (GetSavedDataPlayer.GetMarriedToNpc == npcId)
			{
				// The time windows are: above 5 and below 12 is morning, 12 up to but not
				// including 18 is afternoon, and anything else is evening. So a time of exactly 5
				// or of 2 returns Married_Evening, and 12 returns Married_Afternoon.
				if (GetCurrentTime > 5 && GetCurrentTime < 12) 
				    return NpcInteractionResult.Married_Morning;
                
				if (GetCurrentTime >= 12 && GetCurrentTime < 18) 
				    return NpcInteractionResult.Married_Afternoon;
                
				return NpcInteractionResult.Married_Evening;
            }

			return GetSavedDataWorld.NpcCheckInteraction(npcId, updateData, IsMultiplayer);
		}

		public NpcLogicData NpcGetNpcLogicData(CharacterIds npcId)
		{
			return npcManager.NpcGetNpcLogicData(npcId);
		}

		public void NpcAddRelationshipPoints(CharacterIds npcId, int points)
		{
			GetSavedDataWorld.NpcAddRelationshipPoint(npcId, points);
		}
		#endregion

		#region Rebase

		/// <summary>
		/// Stores the prop that the next placement will move instead of create. Peers are told the
		/// prop is being moved, with true, so the same prop can be marked on their side.
		/// </summary>
		public void RebaseModeEnable(InteractionHandler propToMove)
		{
			_rebaseModeOn = true;
			_rebasePropScript = propToMove;
			
			if (IsMultiplayer && _rebasePropScript != null)
			{
				Online_PropRebase(_rebasePropScript.IsPlayerOwned, _rebasePropScript.GetOwnedIdOrSceneryId, true);
			}
		}

		/// <summary>
		/// Sends false before the reference is cleared, because the message needs the prop's
		/// ownership flag and id.
		/// </summary>
		private void RebaseModeCancel()
		{
			if (IsMultiplayer && _rebasePropScript != null)
			{
				Online_PropRebase(_rebasePropScript.IsPlayerOwned, _rebasePropScript.GetOwnedIdOrSceneryId, false);
			}

			_rebaseModeOn = false;
			_rebasePropScript = null;
		}
#endregion
        #region Creation System
		/// <summary>
		/// Updates creationRegion from the local player's position, and only on the player island
		/// in the Playing or creation states. The exterior box is tested first. Below the exterior
		/// floor the interior box is tested. Below both floors the region keeps its previous value.
		/// </summary>
		void HandleCreationBuildArea()
		{
			// Check for enabled build area!
			if (gameState != GameState.Playing &
				gameState != GameState.CreationBuild &
				gameState != GameState.CreationMode)
			{
				return;
			}

			if (lastWorldScenePoint != WorldScenesAndPoints.PlayerIsland)
			{
				return;
			}
				
			if(_localPlayerTransform == null)
			{
				return;
			}

			var playerPos = _localPlayerTransform.position;
			
			// Being at or above the exterior floor alone decides the band. A player outside the
			// exterior X/Z box at that height gets CantBuild, even if the interior box would
			// contain them.
			if (playerPos.y >= _buildExteriorLimitsMin.y)
			{
				if (playerPos.x >= _buildExteriorLimitsMin.x && playerPos.x <= _buildExteriorLimitsMax.x &
					playerPos.z >= _buildExteriorLimitsMin.z && playerPos.z <= _buildExteriorLimitsMax.z)
				{
					CreationModeCheckIfCanUse(CreationRegion.ExteriorEnabled);
				}
				else
				{
					CreationModeCheckIfCanUse(CreationRegion.CantBuild);
				}
			}
			else if (playerPos.y >= _buildInteriorLimitsMin.y)
			{
				// The interior band is used only when the player is below the exterior floor but
				// at or above the interior one.
				if (playerPos.x >= _buildInteriorLimitsMin.x && playerPos.x <= _buildInteriorLimitsMax.x &
					playerPos.z >= _buildInteriorLimitsMin.z && playerPos.z <= _buildInteriorLimitsMax.z)
				{
					CreationModeCheckIfCanUse(CreationRegion.InteriorEnabled);
				}
				else
				{
					CreationModeCheckIfCanUse(CreationRegion.CantBuild);
				}
			}
		}

		/// <summary>
		/// Runs each frame while in CreationBuild with both an item and a preview set. Each frame
		/// it handles cancel, rotation and the cursor, raycasts the cursor into the world to
		/// position the preview, and on confirm validates the height and then either moves the
		/// rebase prop or spawns a new one.
		/// </summary>
		void HandleCreationBuild()
		{
			if(gameState != GameState.CreationBuild)
				return;

			if(creationPreVizSelected == null || creationItemSelected == null)
				return;

			// Handle canceling
			if (KeyInputCancelUp | KeyInputCreation | KeyCameraRotateActivationUp)
			{
				// Cancelling is blocked while a client waits for a host-issued prop id, so the
				// pending spawn still has its selection when the answer arrives.
				if (IsMultiplayer && _multiplayerPropWaitingRequest)
				{
					Debug.Log("WARNING 1: still waiting a prop request to com from master client/host.");
					return;
				}
				
				CreationCancelBuild();
				return;
			}

			// Shows the rotate hint only for items that allow rotation, and refreshes it every
			// frame.
			playerHud.CreationRotateInstructionToggle(!creationItemSelected.IsRotateDisabled);

			// Handle Keys
			// prefab rotation
			if (KeyInputRotateBuilding && !creationItemSelected.IsRotateDisabled)
			{
				// to reset position
				creationPreVizSelected.gameObject.SetActive(false);
				creationPreVizSelected.rotation *= Quaternion.Euler(0f, 90f, 0f);
				creationPreVizSelected.gameObject.SetActive(true);
			}

			// Only the squared distance of the mouse position from the screen origin is compared.
			// The mouse takes over the cursor only when that value changes by more than the
			// tolerance, so a gamepad-moved cursor is not snapped back by a mouse that is standing
			// still.
			var sqrMagnitude = Input.mousePosition.sqrMagnitude;
			if (Math.Abs(sqrMagnitude - _lastMousePos) > _pixelScreenTolerance)
			{
				_lastMousePos = sqrMagnitude;
				_buildPosPixelCoord = Input.mousePosition;
			}

			// pixel position handler. mouse or gamepad
			if (IsGamePadActive)
			{
				// Speed scales with camera pixel width and unscaled delta time, so the cursor
				// crosses the screen in the same time at any resolution and even when timeScale is
				// 0.
				var moveSpeedCalculated = CameraController.Instance.GetMyCamera.pixelWidth * _pixelMoveSpeed * Time.unscaledDeltaTime;
				_buildPosPixelCoord += new Vector3(KeyInputHorizontalAxis, KeyInputVerticalAxis) * moveSpeedCalculated;
			}
			
			// Position To World
			creationRaycastResults = new RaycastHit[10];

			// Collects up to 10 hits within 100 units on the layers the item allows. Any hits
			// beyond that are dropped.
			var numberOfHits = Physics.RaycastNonAlloc(CameraController.Instance.GetMyCamera.ScreenPointToRay(_buildPosPixelCoord), creationRaycastResults, 100f , (int) creationItemSelected.GetPropLayersToBuild);

			// Starting at 0, the exterior rule never picks a hit at or below height 0.
			var highestPointReached = 0f;
			for (int i = 0; i < numberOfHits; i++)
			{
				var hit = creationRaycastResults[i];
				
				// Normal props are ignored, so the preview does not rest on existing furniture.
				if (hit.transform.CompareTag("PropNormal"))
				{
					continue;
				}
				
				// Snaps the preview onto a connection point only when the connection types match.
				// A mismatched connection hit leaves the position unchanged.
				if (hit.transform.CompareTag("BuildConnection") && creationItemSelected.GetConnectionTypeIfAny != BuildConnectionType.NoConnection && !creationItemSelected.BuildOnWater)
				{
					var connectionTag = hit.transform.GetComponent<CreationConnectionTag>();

					if (creationItemSelected.GetConnectionTypeIfAny == connectionTag.GetConnectionType)
					{
						creationPreVizSelected.position = hit.transform.position;
					}
				}
				else if (creationRegion == CreationRegion.ExteriorEnabled)
				{
					// Outdoors the preview takes the highest hit. With hits at y 1.2 and 3.5, it
					// lands on the 3.5 surface.
					if (highestPointReached < hit.point.y)
					{
						highestPointReached = hit.point.y;
						creationPreVizSelected.position = hit.point;
					}
				}
				else
				{
					// Indoors, or when building is disabled, each hit overwrites the position, so
					// the last one in the hit array wins.
					creationPreVizSelected.position = hit.point;
				}
			}

            // Creation
            if (KeyInputAttack || KeyInputInteraction)
            {
	            // Confirming is also blocked while a host id request is pending, so no second
	            // spawn can start on top of it.
	            if (IsMultiplayer && _multiplayerPropWaitingRequest)
	            {
				    Debug.Log("WARNING 2: still waiting for a prop request to come from master client/host.");
				    return;
	            }

	            // This flag is false from selection until CreationPositionToBuildToggle reports a
	            // valid spot.
	            if (!creationPositionOkToBuild)
				{
					playerHud.GetAudioItemCantUse.Play();
					return;
				}

				// Exterior Camp special case
				if (creationItemSelected.IsOutsidePropertyOnly)
				{
					// Outside-only items must stand above _creationHeightOutsideHome. Other land
					// items must lie within 0.3 of creationHeightAvg.
					if ( creationPreVizSelected.position.y <= _creationHeightOutsideHome)
					{
						Debug.Log("CANT build CAMP here, due to lower height!");
						playerHud.GetAudioItemCantUse.Play();
						return;
					}
				}
				else if (!creationItemSelected.BuildOnWater)
				{
					// Exterior
					if (creationPreVizSelected.position.y > creationHeightAvg + 0.3f)
					{
						Debug.Log("CANT build here, due to higher height!");
						playerHud.GetAudioItemCantUse.Play();
						return;
					}

					// With creationHeightAvg 2.0, land items are accepted for y above 1.7 and up
					// to 2.3. Indoors only the upper limit applies, so any lower y passes.
					if (creationPreVizSelected.position.y <= (creationHeightAvg - 0.3f) &
						creationRegion != CreationRegion.InteriorEnabled)
					{
						Debug.Log("CANT build here, due to lower height!");
						playerHud.GetAudioItemCantUse.Play();
						return;
					}
				}

				// In rebase mode the existing prop is moved to the preview pose and saved. No new
				// prop is created, and CreationFinishSpawnProcess skips the costs because
				// _rebaseModeOn is still true.
				if (_rebaseModeOn)
				{
					if (_rebasePropScript != null)
					{
						Debug.Log("Prop " + _rebasePropScript.gameObject.name + " moved to a new position");

						var trans = _rebasePropScript.transform;
						trans.position = creationPreVizSelected.position;
						trans.rotation = creationPreVizSelected.rotation;
						
						// The saved position and rotation come from the transform after it has
						// moved, so the save matches the pose shown on screen.
						_rebasePropScript.SaveReposition(trans.position, trans.rotation.eulerAngles, true);
						_rebasePropScript.CheckForUiRotation();

						CreationFinishSpawnProcess(true, false);
						return;
					}

					Debug.LogError("ERROR GameManager: no rebase prop script!");
					return;
				}

				Debug.Log("Built " + creationItemSelected.GetName);
				// The first-shop diary entry is added only for the three prop ids listed in this
				// check.
				if (creationItemSelected.GetMainTypeMenu == CreationMainType.Shops)
				{
					// store and house
					if (creationItemSelected.GetPropIdLinked == 149 | creationItemSelected.GetPropIdLinked == 169 | creationItemSelected.GetPropIdLinked == 170)
					{
						DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_firstShop, "");
					}
				}
				
				// handle Achievement
				AchievementsManager.Instance.BuildingsBuiltCheck(creationItemSelected.GetPropIdLinked);

				// A uniqueId of -1 asks CreationSpawnProp to assign a new id. localCast is true
				// because this player pays and gets the feedback.
				StartCoroutine(CreationSpawnProp(creationItemSelected.GetPropIdLinked, creationPreVizSelected.position, creationPreVizSelected.rotation, -1, true, false));
				
				Quest_CheckIfCanCompleteByBuild();
			}
		}
		
		/// <summary>
		/// Centres the cursor using the monitor resolution, then replaces that with the live mouse
		/// position unless a gamepad is active. The mouse baseline is always refreshed, so the
		/// tolerance check in HandleCreationBuild starts from the current mouse position.
		/// </summary>
		void ResetMousePixel()
		{
			//reset position usage and variables
			_buildPosPixelCoord = new Vector3(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2);
			_lastMousePos = Input.mousePosition.sqrMagnitude;

			if (IsGamePadActive)
			{
				return;
			}

			_buildPosPixelCoord = Input.mousePosition;
		}

		/// <summary>
		/// The single place where creationRegion changes, and it keeps the "build here" HUD
		/// indicator in step with it.
		/// </summary>
		void CreationModeCheckIfCanUse(CreationRegion toggle)
		{
			creationRegion = toggle;
			playerHud.BuildHereUiToggle(creationRegion != CreationRegion.CantBuild);
		}

		// -> GUI USAGE -<
		public void CreationModeToggle(bool toggle)
		{
			// Ignored while placing, so the menu cannot be toggled during a placement.
			if (gameState == GameState.CreationBuild)
				return;

			ResetMousePixel();

			if (toggle)
			{
				SetGameState(GameState.CreationMode);
				CursorToggle();
			}
			else
			{
				SetGameState(GameState.Playing);
			}

			playerHud.CreationMenuToggle(gameState == GameState.CreationMode);

			// Leaving to Playing clears the selection and cancels any rebase. That also sends the
			// online stop-moving notice if a rebase prop was set.
			if (gameState == GameState.Playing)
			{
				// Reset
				creationItemSelected = null;
				RebaseModeCancel();
				CreationCloseDetails();
			}
			
			Debug.Log("Calling CreationModeToggle: " + toggle);
			
			// hide cutscene stuff when menu is open
			WorldMapToggle();
		}

		/// <summary>
		/// Sends the chosen item down one of four paths. Animals and pets spawn at once. Vehicles
		/// spawn at a free garage. Everything else enters CreationBuild with the given preview,
		/// which starts unrotated and marked not yet placeable.
		/// </summary>
		public void CreationSelectItem(CreationData creationDetails, Transform preVizObject, bool isAnAnimal,
			bool isVehicle = false, bool isPet = false)
		{
			if (IsMultiplayer )
			{
				// Any pending host request blocks a new selection, because the spawn coroutines
				// read shared selection state and waiting flags.
				if (_multiplayerAnimalWaitingRequest || _multiplayerPropWaitingRequest || _multiplayerVehicleWaitingRequest)
				{
					Debug.Log("WARNING: still waiting for a request to com from master client/host.");
					return;
				}
			}

			creationItemSelected = creationDetails;

			if (isAnAnimal)
			{
				playerHud.CreationMenuToggle(false);
				StartCoroutine(CreationSpawnAnimal(-1, creationItemSelected.GetAnimalData, false, "", -1, true, Online_MyPlayerId));
				return;
			}

			if (isPet)
			{
				playerHud.CreationMenuToggle(false);
				StartCoroutine(CreationSpawnPet(-1, creationItemSelected.GetPetData, false, "", -1, true, Online_MyPlayerId));
				return;
			}

			if (isVehicle)
			{
				// -1 means no garage of this vehicle type is free. The lookup is then repeated
				// below to get the id that is actually used.
				if (Vehicle_GetAvailableGaragePropId(creationItemSelected.GetVehicleData.GetVehicleType) == -1)
				{
					playerHud.GetAudioItemCantUse.Play();
					return;
				}

				creationPreVizSelected = null;
				playerHud.CreationMenuToggle(false);

				var garageId = Vehicle_GetAvailableGaragePropId(creationItemSelected.GetVehicleData.GetVehicleType);
				var spawnPos = GetSavedDataWorld.GetPropByUniqueId(garageId).GetVehicleHomePosition();
				StartCoroutine(CreationSpawnLandVehicle(-1, creationItemSelected.GetVehicleData, spawnPos, garageId, true));

				DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_firstVehicle, "");

				VfxSystem.Instance.CallVFx(creationVfxId, spawnPos, Quaternion.identity, true);

				playerHud.CreationMenuToggle(true);
				return;	
			}

			SetGameState(GameState.CreationBuild);
			
			playerHud.CreationMenuToggle(false);

			// The preview stays unplaceable until the placement check reports a valid spot.
			creationPositionOkToBuild = false;
			creationPreVizSelected = preVizObject;
			creationPreVizSelected.rotation = Quaternion.identity;
			creationPreVizSelected.gameObject.SetActive(true);			
		}

		/// <summary>
		/// Returns to the creation menu and hides and clears the preview. The game state is set to
		/// CreationMode before any rebase handling, because CreationModeToggle ignores calls while
		/// the state is CreationBuild.
		/// </summary>
		void CreationCancelBuild()
		{
			playerHud.CreationMenuToggle(true);

			if(creationPreVizSelected != null)
			{
				creationPreVizSelected.gameObject.SetActive(false);
			}

			creationPreVizSelected = null;
			creationItemSelected = null;
			SetGameState(GameState.CreationMode);

			// A move is a one-shot action, so after it the whole creation mode is closed instead
			// of going back to the menu.
			if (_rebaseModeOn)
			{
				playerHud.CreationMenuToggle(false);
				CreationModeToggle(false);
				
				return;
			}
		}

		/// <summary>
		/// Clears the pending animal flag and the sync overlay, plays the failure sound, and leaves
		/// placement, so a rejected host request leaves nothing waiting.
		/// </summary>
		void CreationCantBuild()
		{
			_multiplayerAnimalWaitingRequest = false;
			_multiplayerUiSyncData.SetActive(false);
			playerHud.GetAudioItemCantUse.Play();
			CreationCancelBuild();
		}

		public void CreationPositionToBuildToggle(bool canBuild)
		{
			creationPositionOkToBuild = canBuild;
		}

		// -> GUI USAGE -<
		public void CreationShowDetails(CreationData creationDetails)
		{
			playerHud.CreationShowDetails(creationDetails);
		}

		// -> GUI USAGE -<
		public void CreationCloseDetails()
		{
			playerHud.CreationCloseDetails();
		}
		
		/// <summary>
		/// Coroutine that spawns prop prefab propOrderId at pos and rot. A client without an id
		/// first waits for one from the host. The owned-prop record is registered before costs are
		/// applied, effects are played, and the terrain is painted.
		/// </summary>
		public IEnumerator CreationSpawnProp(int propOrderId, Vector3 pos, Quaternion rot, int uniqueId, bool localCast, bool createdBySystem)
		{
			// propOrderId must be below the prefab array length. If it is not, the coroutine stops
			// before any id is requested or reserved.
			if (propsManager.GetListOfPropsPrefabs.Length <= propOrderId)
			{
				Debug.LogError("GameManager: ERROR: creation prop ID not found! Check PropManager!");
				yield break;
			}

			// Special case: if is on multi, and asking for a new Id
			if (IsMultiplayer & localCast && !IsMasterClient && uniqueId == -1)
			{
				// The host's reply is expected to fill _multiplayerPropRequestId, and the loop
				// below polls it once per fixed update until it is no longer -1.
				Online_PropRequestIdToCreate();

				while (_multiplayerPropRequestId == -1)
				{
					yield return new WaitForFixedUpdate();
				}
			}

			var idAssigned = uniqueId;
			
			// if is new, then
			if (idAssigned == -1)
			{
				// if multiplayer, get id from Master
				if (IsMultiplayer && !IsMasterClient)
				{
					idAssigned = _multiplayerPropRequestId;
				}
				// else, get id from Local
				else
				{
					idAssigned = GetSavedDataWorld.GetUniqueOwnedPropIdAndSetNext();
				}
			}
			
			// Resets the request state so the next client spawn waits for a fresh id instead of
			// reusing this one.
			_multiplayerPropRequestId = -1;
			_multiplayerPropWaitingRequest = false;
			_multiplayerUiSyncData.SetActive(false);

			// NORMAL PROCESS
			var newPropObject = CreateObjectProp(propOrderId, pos, rot, idAssigned, localCast);
			var propLogic = newPropObject.GetComponent<InteractionHandler>();

			// Only objects that have an InteractionHandler are recorded in the world save, so any
			// other prefab appears in the scene without a save entry.
			if (propLogic != null)
			{
				// add to list
				var ownedProperty = GetSavedDataWorld.AddNewCreatedProp(idAssigned, propLogic.GetPrefabInstanceId, GetCurrentDate,
					newPropObject.transform);

				// if animal prep for storing it
				if (propLogic.GetComponentAnimalProp != null)
				{
					// Home positions are captured at creation so that animals and pets can be
					// placed back at them later.
					ownedProperty.SetAnimalHomePosition(propLogic.GetComponentAnimalProp.GetPlaceToSleep.position);
				}

				// if pet house prep for storing it
				if (propLogic.GetPropComponentPetHouse != null)
				{
					ownedProperty.SetPetHomePosition(propLogic.GetPropComponentPetHouse.GetPlaceToSleep.position);
				}

				// register data inside
				propLogic.SetOwnedByPlayer(ownedProperty);
				
				// if not created by a system event
				if (!createdBySystem)
				{
					// The creation-mode hook and OnPropShopBuilt run only for player builds, not
					// for props placed by system events.
					propLogic.PropCreatedByCreationMode();
					OnPropShopBuilt?.Invoke();
				}
				
				CreationFinishSpawnProcess(localCast, createdBySystem);

				if (creationPreVizSelected != null & localCast)
				{
					VfxSystem.Instance.CallVFx(creationVfxId, creationPreVizSelected.position, Quaternion.identity, true);
				}
				
				// Terrain is painted for every spawn that has an InteractionHandler, local or
				// remote, using the prop's own paint ids and size.
				PaintTerrain(pos, propLogic.GetTerrainPaintIdIn, propLogic.GetTerrainPaintIdOut, propLogic.GetTerrainPaintSize);
			}
		}

		/// <summary>
		/// Charges the local builder, plays feedback, and grants XP, then decides whether placement
		/// can repeat. Payment applies when DebugFreeBuild is off and either the game is single
		/// player or this call is local, because | binds tighter than &amp;&amp;. System-created
		/// props skip everything.
		/// </summary>
		void CreationFinishSpawnProcess(bool wasLocalCall, bool createdBySystem = false)
		{
			// created by a system event ==> no cost
			if (createdBySystem)
			{
				return;
			}

			// take coins and items if not Debug OR is Multi and a local player calling
			if (!DebugFreeBuild && !IsMultiplayer | wasLocalCall)
			{
				// bank stuff
				if (creationItemSelected.GetCoinsRequired != 0 && _rebaseModeOn == false)
				{
					// local calling, client pay ==> remove coins
					PlayerAddOrRemoveCoins(creationItemSelected.GetCoinsRequired, FinanceTransaction.DebitMisc);
				}
			
				// remove items if its not rebasing, only build
				// PRO TIP: doesnt do that if having debug on
				if (_rebaseModeOn == false)
				{
					// item removal from inventory
					for (int i = 0; i < creationItemSelected.GetItemsRequired.Length; i++)
					{
						// Required items are matched by item data id across all inventory entries,
						// so a requirement can be paid from several stacks.
						ItemDataQuantity itemReq = creationItemSelected.GetItemsRequired[i];
						var itemInInventoryAll = playerCharacterData.GetItemsInventory.FindAll(itemInInventory => itemReq.TheItem.GetItemDataId == itemInInventory.GetItemDataId);

						var remaining = itemReq.Quantity;
						for (int j = 0; j < itemInInventoryAll.Count && remaining > 0; j++)
						{
							// The requirement is taken greedily, stack by stack. Needing 5 with
							// stacks of 3 and 4 takes 3 and then 2.
							var take = Math.Min(remaining, itemInInventoryAll[j].GetQuantity);
							InventoryDeleteItem(itemInInventoryAll[j], take);
							remaining -= take;
						}
					}
				}
			}

			// All good, clean up and finish ---
			// Audio stuff
			if (IsMultiplayer && !wasLocalCall)
			{
				var distFromPlayer = Online_GetDistanceFromRemotePlayer();

				// A remote player's build plays sound and camera shake only when it happens within
				// 20 units of this player.
				if (distFromPlayer < 20)
				{
					playerHud.GetAudioProPlaced.Play();
					CameraController.Instance.ShakeCamera(true);
				}
			}
			else
			{
				playerHud.GetAudioProPlaced.Play();
				CameraController.Instance.ShakeCamera(true);
			}

			// player XP stuff - only if not rebasing
			if (wasLocalCall & !_rebaseModeOn && creationItemSelected.GetSkillXpWhenBuilding.Skill != SkillType.NoSkill)
			{
				// XP is given only for a local, non-rebase build whose item names a skill.
				PlayerAddXpPoints(creationItemSelected.GetSkillXpWhenBuilding.XpToGain, creationItemSelected.GetSkillXpWhenBuilding.Skill);
			}
			
			// special case: if debug free, or not a local call, stop here
			if (DebugFreeBuild || !wasLocalCall)
			{
				// Remote builds and debug free builds keep the current selection without checking
				// affordability.
				return;
			}
			
			// ~ v0.1 the buildSelected thing is reset, so we need to redo it! 
			if (_rebaseModeOn)
			{
				// After a move the selection must not stay active, so placement is closed.
				CreationCancelBuild();
				return;
			}

			// If the player cannot afford another copy, placement ends. Otherwise the item stays
			// selected for repeated building.
			if (creationItemSelected.GetCoinsRequired > playerCharacterData.GetCoins)
			{
				CreationCancelBuild();
				return;
			}

			for (int i = 0; i < creationItemSelected.GetItemsRequired.Length; i++)
			{
				ItemDataQuantity itemReq = creationItemSelected.GetItemsRequired[i];

				// Placement continues only if, for each requirement, some single inventory entry
				// holds at least the required quantity.
				if (!GetPlayerCharacterData.GetItemsInventory.Any(itemInInventory => itemReq.TheItem.GetItemDataId == itemInInventory.GetItemDataId & !(itemReq.Quantity > itemInInventory.GetQuantity)))
				{
					CreationCancelBuild();
					return;
				}
			}
		}
		
		#endregion
		#region Craft

		/// <summary>
		/// Opens the crafting menu for this prop, resets the selection and amounts, and marks the
		/// prop busy for other players. CraftingClose clears it later.
		/// </summary>
		public void CraftingStartInteraction(InteractionHandler prop)
		{
			tempPropCraftingInteracted = prop;

			craftingItemSelected = null;
			craftingAmount = 0;
			craftingTotalOutput = 0;

			SetGameState(GameState.CraftingMode);
			playerHud.CraftingUpdateItemList(prop.GetComponentCrafting.GetCraftableItems, Language_GetCreationPropsName(prop.GetComponentCrafting.GetPropName));
			playerHud.CraftingMenuToggle(true);
			CursorToggle(true, false);

			// Online
			Online_PropIsBusy(prop.GetOwnedIdOrSceneryId, true);
			
			// hide cutscene stuff when menu is open
			WorldMapToggle();
		}

		/// <summary>
		/// Sends the not-busy notice only if the prop reference is still set, then clears all
		/// crafting state and returns to Playing.
		/// </summary>
		public void CraftingClose()
		{
			// Online
			if (IsMultiplayer)
			{
				if (tempPropCraftingInteracted != null)
				{
					Online_PropIsBusy(tempPropCraftingInteracted.GetOwnedIdOrSceneryId, false);
				}
				else
				{
					Debug.LogError("GameManager ERROR: cant cast online prop is busy");
				}
			}
			
			tempPropCraftingInteracted = null;

			craftingItemSelected = null;
			craftingAmount = 0;
			craftingTotalOutput = 0;

			playerHud.CraftingMenuToggle(false);
			SetGameState(GameState.Playing);
			CursorToggle(false, false);
		}
		
		public void CraftingCloseDetails()
		{
			playerHud.CraftingCloseDetails();
		}
		
		/// <summary>
		/// Selecting an item starts at 0 and then adds one. CraftingCheckItemsQty and
		/// CraftingUpdateOutput therefore run with an amount of 1.
		/// </summary>
		public void CraftingAddItemToCraft(ItemData item)
		{
			craftingItemSelected = item;

			craftingAmount = 0;

			playerHud.CraftingToggleWarningItemsReq(false);

			CraftingAddItem();
		}

		public void CraftingAddItem()
		{
			craftingAmount += 1;

			CraftingCheckItemsQty();
		}

		public void CraftingAdd10Items()
		{
			craftingAmount += 10;

			CraftingCheckItemsQty();
		}

		/// <summary>
		/// Lowers craftingAmount one step at a time while the HUD reports it cannot be paid (a
		/// result of 0), but never below 1. If it lowered anything, it shows the warning and plays
		/// the failure sound.
		/// </summary>
		void CraftingCheckItemsQty()
		{
			var removed = false;

			// An amount of 1 is never checked here, so the lower limit is 1 even when nothing can
			// be crafted.
			while (craftingAmount > 1)
			{
				if (playerHud.CraftingCheck_RequiredItems(craftingItemSelected, craftingAmount, true) == 0)
				{
					craftingAmount--;
					removed = true;
				}
				else
				{
					break;
				}
			}

			if (removed)
			{
				playerHud.CraftingToggleWarningItemsReq(true);
				playerHud.GetAudioItemCantUse.Play();
			}

			CraftingUpdateOutput();
		}

		/// <summary>
		/// Clamps at 1 and returns early, so the output is not recomputed at the lower limit.
		/// </summary>
		public void CraftingRemoveItem()
		{
			craftingAmount -= 1;

			if (craftingAmount < 1)
			{
				craftingAmount = 1;
				return;
			}

			playerHud.CraftingToggleWarningItemsReq(false);

			CraftingUpdateOutput();
		}

		/// <summary>
		/// Clamps at 1 like CraftingRemoveItem but always refreshes the output. From 4, it goes to
		/// -6 and is clamped to 1.
		/// </summary>
		public void CraftingRemove10Item()
		{
			craftingAmount -= 10;

			if (craftingAmount < 1)
			{
				craftingAmount = 1;
			}
			playerHud.CraftingToggleWarningItemsReq(false);

			CraftingUpdateOutput();
		}

		/// <summary>
		/// Setting the amount to 1 and removing one hits the clamp, so the amount stays 1. The
		/// explicit CraftingUpdateOutput call is what refreshes the display.
		/// </summary>
		public void CraftingResetItems()
		{
			craftingAmount = 1;

			CraftingRemoveItem();

			CraftingUpdateOutput();

			playerHud.CraftingToggleWarningItemsReq(false);
		}

		void CraftingUpdateOutput()
		{
			// Total output is batches times output per batch. For example, 3 crafts of a recipe
			// that yields 2 gives 6.
			craftingTotalOutput = craftingAmount * craftingItemSelected.GetRequirementsToCraft.CraftingOutput;
			playerHud.CraftingOutputSet(craftingItemSelected, craftingItemSelected.GetRequirementsToCraft.CraftingOutput, craftingAmount, craftingTotalOutput);
		}
        #endregion
    }
}
