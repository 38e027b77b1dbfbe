/*
 * Handles one weapon's hit trigger while the game state is Playing. Each collider it touches goes
 * first to the dig-spot check and the prop handler, which filter for themselves. It then goes to
 * one of the creature, insect or vehicle handlers, chosen by tag and gated by the inspector flags.
 * In multiplayer the prop, insect and vehicle handlers act only on the owning client; the creature
 * handler skips only when online and not owned, and the dig check has no ownership test. Prop
 * handling depends on the capabilities of the item in the player's hands, which decide whether the
 * prop is affected and which ground-type VFX plays. Start caches the transform and the multiplayer
 * helper that every handler uses.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.TreasureSystem;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Multiplayer;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class AttackWeaponCollider : JokerBehaviour
	{
		#region INSPECTOR
		[Header("======== ONLINE")]
		[SerializeField] MultiplayerHelperPlayer _multiplayerHelperPlayer;
		
		[Header("======== SETTINGS")]
		[SerializeField] bool _enableDebugLogs;
		[SerializeField] PlayerController playerController;
		[Tooltip("Set here if it can hit - give damage - to creatures.")]
		[SerializeField] bool canHitCreatures;
		[Tooltip("Set here if it can hit - give damage - to land vehicles.")]
		[SerializeField] bool canHitLandVehicles;
		[Tooltip("Set here to avoid hitting anything.")]
		[SerializeField] bool _cannotHitProps;
		[Tooltip("Set here to make it catch insects when swinging")]
		[SerializeField] bool _canCatchInsects;
		[Tooltip("Used to scare birds or animals.")]
		[SerializeField] LayerMask _areaLayers;
		[Header("======== AREA ATTENTION")]
		[Tooltip("Used to scare birds or animals.")]
		[SerializeField] float _areaAttentionRadius=10f;
		#endregion

		#region MEMBERS
		Transform myTransform;
		#endregion
		
		#region SETUP
		void Start()
		{
			myTransform = GetComponent<Transform>();

			if(IsMultiplayer)
			{
				// In multiplayer the helper is looked up on the parents, replacing any inspector
				// value; the handlers below read IsMine from it.
				_multiplayerHelperPlayer = GetComponentInParent<MultiplayerHelperPlayer>();
				if(_multiplayerHelperPlayer==null)
				{
					Debug.LogError("ERROR: no _multiplayerHelper in AttackWeaponCollider");
				}
			}
		}
		#endregion

		#region ATTACK DAMAGE
		void OnTriggerEnter(Collider collidedObj)
		{
			// Hits in any other game state are ignored entirely.
			if(GameManager.Instance.GetGameState != GameState.Playing)
				return;
			
			// These two run for every collider whatever its tag, because each checks its own
			// conditions.
			CheckTreasurePlace(collidedObj);
			ApplyPropDamage(collidedObj);

			// A collider has one tag, so at most one of these three handlers runs per hit, and
			// only if its flag is also set.
			if(canHitCreatures && collidedObj.CompareTag("Enemy"))
				ApplyCreatureDamage(collidedObj.transform);

			if(_canCatchInsects && collidedObj.CompareTag("EnvAnimal"))
				TryCatchInsect(collidedObj.transform);

			if(canHitLandVehicles && collidedObj.CompareTag("Vehicle"))
				ApplyVehicleDamage(collidedObj.transform);
		}
		#endregion

		#region TREASURE
		void CheckTreasurePlace(Component hitTarget)
		{
			// Only a held item that can shovel ground counts as a dig hit on an active dig place.
			if(playerController.GetItemOnHandsInUse == null)
				return;

			if(!playerController.GetItemOnHandsInUse.CanShovelGround)
				return;

			var treasureHandler = hitTarget.GetComponent<TreasureHandler>();
			if(treasureHandler != null && treasureHandler.IsDigPlaceActive)
				treasureHandler.DigHit(true);
		}
		#endregion

		#region PROP DAMAGES
		void ApplyPropDamage(Component hitTarget)
		{
			if(_cannotHitProps)
				return;

			if(hitTarget == null)
			{
				Debug.Log("AttackWeaponCollider WARNING: target to hit is null in ApplyPropDamage");
				return;
			}

			// Only the owning client applies prop effects, so a hit is not applied once per
			// client.
			if(IsMultiplayer && !_multiplayerHelperPlayer.IsMine)
				return;

			// Any other tag falls through with no effect.
			if(hitTarget.CompareTag("PropNormal") || hitTarget.CompareTag("PropGround"))
			{
				if(_enableDebugLogs)
					Debug.Log("Hit prop: " + hitTarget.name);
				
				if(playerController.GetItemOnHandsInUse == null)
					return;

				// The VFX sits halfway between prop and weapon, lifted 0.3 units; for example,
				// prop (0,0,0) and weapon (2,1,0) give (1,0.8,0).
				var vfxPos = (hitTarget.transform.position+myTransform.position)/2 + new Vector3(0,.3f,0);
				// can water plants?
				if(!playerController.GetItemOnHandsInUse.CanWaterPlants)
				{
					// Any hit with an item that can't water plants alerts nearby birds, even if
					// the prop is not affected.
					CallHitAreaAttention();
				}

				var interactionHandler = hitTarget.GetComponent<InteractionHandler>();
				// make sure weapon can deal with ground and plants
				if(playerController.GetItemOnHandsInUse.GetItemType == ItemType.Weapon && interactionHandler.InteractionType!=InteractionType.PropAsEnemy)
				{
					// A weapon hitting anything except a prop-as-enemy can only cut plants or
					// grass (VFX 1 plus AttackHitProp); every other prop type returns here
					// unchanged.
					if(interactionHandler.InteractionType==InteractionType.ResourcePlants || interactionHandler.InteractionType==InteractionType.ResourceGrass)
					{
						VfxSystem.Instance.CallVFx(1, vfxPos, Quaternion.identity);
						playerController.AttackHitProp(interactionHandler);
					}
					return;
				}
				// weapon should not break road.
				if(interactionHandler.GetComponentRoad != null && !playerController.GetItemOnHandsInUse.CanShovelGround)
					return;
				
				// Wood is the fallback, so crop hits play the wood effect.
				SceneGroundType resourceGround = SceneGroundType.Wood;
				// make sure it can destroy this prop type
				if(interactionHandler.InteractionType==InteractionType.ResourceTree)
				{
					if(!playerController.GetItemOnHandsInUse.CanChopWood)
					{
						return;
					}
					resourceGround = SceneGroundType.Wood;
				}
				else if(interactionHandler.InteractionType==InteractionType.ResourceStone)
				{
					if(!playerController.GetItemOnHandsInUse.CanMineStones)
					{
						return;
					}
					resourceGround = SceneGroundType.Stone;
				}
				else if(interactionHandler.InteractionType == InteractionType.CropInteraction)
				{
					// Crops respond only to shovelling or watering items.
					if(!playerController.GetItemOnHandsInUse.CanShovelGround && !playerController.GetItemOnHandsInUse.CanWaterPlants)
					{
						return;
					}
				}
				else
				{
					// For other props, water-carrying items do nothing; otherwise the VFX follows
					// the prop's own ground type.
					if(playerController.GetItemOnHandsInUse.CanWaterPlants || 
						playerController.GetItemOnHandsInUse.IsAnimalWater || 
						playerController.GetItemOnHandsInUse.CanStoreWaterToDrink)
					{
						return;
					}
					resourceGround = interactionHandler.GetGroundType.GetGroundType;
				}

				// The ground VFX plays only when AttackHitProp reports success and the item is not
				// a watering item.
				if(playerController.AttackHitProp(interactionHandler))
				{
					if(!playerController.GetItemOnHandsInUse.CanWaterPlants)
					{
						VfxSystem.Instance.CallByGroundType(resourceGround, vfxPos, Quaternion.identity);
					}
				}
			}
		}
		#endregion

		#region CREATURE DAMAGE
		void ApplyCreatureDamage(Component hitTarget)
		{
			if(hitTarget == null)
			{
				Debug.Log("AttackWeaponCollider WARNING: target to hit is null in ApplyCreatureDamage");
				return;
			}

			// Unlike the other handlers this also requires IsOnline, so a multiplayer session that
			// is not online applies creature damage locally.
			if(IsMultiplayer && _multiplayerHelperPlayer.IsOnline && !_multiplayerHelperPlayer.IsMine)
				return;

			if(_enableDebugLogs)
				Debug.Log("Hit creature: " + hitTarget.name);
			var dam = GameManager.Instance.GetPlayerDamage();
			// Damage comes from the GameManager, the source position is the player's, and the
			// player id is 0 outside multiplayer.
			hitTarget.GetComponent<CreatureController>().TakeDamage(dam, playerController.transform.position, 
				IsMultiplayer?_multiplayerHelperPlayer.GetPlayerId:0);
		}
		#endregion

		#region VEHICLE DAMAGE
		void ApplyVehicleDamage(Component hitTarget)
		{
			if(hitTarget == null)
			{
				Debug.Log("AttackWeaponCollider WARNING: target to hit is null in ApplyVehicleDamage");
				return;
			}

			if(IsMultiplayer && !_multiplayerHelperPlayer.IsMine)
				return;

			var vehicle = hitTarget.GetComponent<VehicleLandController>();
			playerController.AttackHitVehicle(vehicle);
		}
		#endregion

		#region AREA ATTENTION
		void CallHitAreaAttention()
		{
			// A radius of zero or less turns the bird alert off.
			if(_areaAttentionRadius <= 0)
				return;

			// The buffer holds 10 colliders, and OverlapSphereNonAlloc reports no more than that,
			// so animals beyond the tenth in range are not alerted.
			var hitcolliders = new Collider[10];
			var numCollidersHit = Physics.OverlapSphereNonAlloc(myTransform.position, _areaAttentionRadius, hitcolliders, _areaLayers);
			for(int i = 0; i < numCollidersHit; i++)
			{
				if(hitcolliders[i].CompareTag("EnvAnimal"))
				{
					var envAnimal = hitcolliders[i].GetComponent<EnvAnimalController>();
					// Only birds that are flying and due to land are sent away.
					if(envAnimal.GetIfItIsFlying && envAnimal.GetBirdWillLand)
					{
						envAnimal.BirdsFlyAway();
					}
				}
			}
		}
		#endregion

		#region INSECTS
		void TryCatchInsect(Component hitTarget)
		{
			if(hitTarget == null)
			{
				Debug.Log("AttackWeaponCollider WARNING: target to hit is null in TryCatchInsect");
				return;
			}

			if(IsMultiplayer && !_multiplayerHelperPlayer.IsMine)
				return;

			if(_enableDebugLogs)
				Debug.Log("Hit insect: " + hitTarget.name);

			var envAnimal = hitTarget.GetComponent<EnvAnimalController>();
			var animalId = (int)envAnimal.GetAnimalId;

			// just insects
			if(animalId >= 3 && animalId <= 15)
			{
				// The insect is disabled and replaced by a scene item spawned at its position from
				// its item data, with that item's base resistance.
				envAnimal.DisableMyself();
				VfxSystem.Instance.CallVFx(0, myTransform.position, Quaternion.identity);

				var itemData = envAnimal.GetInsectAsItem;
				GameManager.Instance.CreateItemInScene(itemData, hitTarget.transform.position, 1, true, 
					itemData.GetBaseResistance, false);
			}
		}
		#endregion
	}
}
