using System.Collections;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.AI;

namespace MyScripts.GameDesign.GameLogic
{
    public class InteractionHandler : JokerBehaviour
    {
        [Header("======== MULTIPLAYER")]
        [Tooltip("Is someone else using this prop?")]
        [SerializeField, ReadOnly] private bool _anotherPlayerIsUsing;
        
        [Header("======== GREENHOUSE HELPER")]
        [Tooltip("If inside a greenhouse, players can plant any types of seed/trees from any season.")]
        [SerializeField] private bool _isInsideGreenhouse;

        [Header("======== PLAYER HOUSE")]
        [Tooltip("Special case - used to rebase player house..")]
        [SerializeField] private bool _special_isPlayerHouse;
        
        [Header("======== SETUP")]
        [Tooltip("SPECIAL CASE: it will drop items based on the event it is in.")]        
        [SerializeField] private bool _canDropItemsFromEvent;
        [Tooltip("If this prefab SHOULD NOT be instantiable by the player, mark this to true. This verification is for checking for errors ONLY.")]
        [SerializeField] private bool fixedInScene;
        [Tooltip("Prefab INSTANCE ID type, used to instantiate a new Prefab in PropsManager order array. \nShould be always higher than -1 and should be added manually to the PropsManager. \nYou can have several objects with this same ID IN THE SCENE, since it is a type ID. \nIf not instantiable by the player, leave it as '-1' and set fixedInScene to true.")]
        [SerializeField] private int prefabInstanceId = -1;
        [Tooltip("It will tell what happens when the player interact to this object.")]
        [SerializeField] private InteractionType interactionType;
        [Tooltip("UNIQUE ID for the scenery (to be identified in a scene). In a prefab, should be -1. \nThis will be automatically set by the GameCustomEditor and thus should change when in a scene. \nIf it is OWNED by player, this should be -1.")]
        [SerializeField] private int sceneryPropId = -1;
        [Tooltip("If set to true, player cannot destroy it when making damage. Set this true always if the props is from the scenery (not instantiable by player or one that was already there).")]
        [SerializeField] private bool indestructible;
        [Tooltip("If this is an environment item (not unique prop ID), it will never be respawned when player destroys it.")]
        [SerializeField] private bool _cantRespawn;

        [Tooltip("Used to check if the prop can be destroyed. Also, all life points are back when changing scenes.")]
        [SerializeField] private float maxLifePoints = 100f;

        [Tooltip("If there is any audio to play at any point, set it here.")]
        [SerializeField] private AudioSource propAudio;
        [Tooltip("DO NOT edit, it will auto fill for props.")]
        [ReadOnly, SerializeField] private Material[] propMaterials;
        [Tooltip("Main VFX destroy ID for this prop (to instantiate locally).")]
        [SerializeField] private int vfxDestroyId = (int)VfxId.ResourceDisappear;
        
        [Tooltip("If set to true, it will randomize the items to drop in propItemDropWhenDestroy and only one.")]
        [SerializeField] private bool _itemDropDestroyIsRandom;
        
        [Tooltip("Items to drop when this prop is destroyed, it is different from when it is interacted. \nAlso, influenced by the number of items dropped per skill (will make this one drop less).")]
        [SerializeField] private ItemDataQuantity[] _itemsToDropWhenDestroyed;

        
        [Tooltip("Items to drop when this prop is destroyed, according to skill. Chances are stacked up.")] 
        [SerializeField] private SkillBasedDropData[] propDropPerSkillWhenDestroy;

        [Tooltip("Random items to drop per season (array entry must be 4 length) - BY CHANCE (random) unless the _rndItemsPerSeasonAlwaysDrops is set to true.")] 
        [SerializeField] private ItemDataPerList[] _rndItemsToDropPerSeason;
        [Tooltip("If not set to true, it will NOT always drop those items per season, it will be by chance.")] 
        [SerializeField] private bool _rndItemsPerSeasonAlwaysDrops;

        [Tooltip("If this is a prop owned by the player, the data should be set and saved here to use as reference. It is independent of sceneryPropId and auto fill. It was created this way, so existing and non-destructible props from the scenery could change it's ID's freely during development (easier for testing saved games).")]
        [ReadOnly, SerializeField] private PropSaveData ownedSaveData;

        [Tooltip("Current season to change this prop effects.")]
        [ReadOnly, SerializeField] private Season currentSeason;

        [Tooltip("Colors for each season. Remember that there are 4 seasons. Mostly used by plants and nature.")]
        [SerializeField] private Color[] propSeasonColors = new Color[4];
        
        private readonly int _shaderHasSnow = Shader.PropertyToID("_HasSnow");
        private readonly int _shaderColor = Shader.PropertyToID("_ColorTexture");
        
        [Tooltip("Used to check if the prop can be destroyed. Also, all life points are back when changing scenes.")]
        [ReadOnly, SerializeField] private float currentLifePoints;

        [Tooltip("Means it was created by the player during Creation mode, it will not set when loading saved games. Created to be able to set as interacted without actually spawning anything.")]
        [ReadOnly, SerializeField] private bool propCreatedByCreation;
        
        [ReadOnly, SerializeField] private Collider[] myColliders;
        private Transform myTransform;

        private GroundType groundType;
        
        [Header("======== TERRAIN")]
        [Tooltip("If this requires to paint the terrain, assign an ID higher than -1.")]
        [SerializeField] private int terrainPaintIdLayerIn = -1;
        [Tooltip("If this requires to paint the terrain.")]
        [SerializeField] private int terrainPaintIdLayerOut;
        [Tooltip("If this requires to paint the terrain, size of the spot to paint.")]
        [SerializeField] private float terrainPaintSize = 0.5f;

        [Header("======== DESTROY OTHERS")]
        [Tooltip("Should this prop destroy other props when it get destroyed itself? Should add in Scene only (NOT  in prefabs). Also, this one calls the InteractionHandler only.")]
        [SerializeField] private InteractionHandler[] _destroyOthersWhenDestroyed;
        [Tooltip("Similar to the above one, but this one will disable the entire gameObject.")]
        [SerializeField] private GameObject[] _destroyGameObjectsWhenDestroyed;
        
        [Header("======== DAMAGE BY EXPLOSIONS")]
        [Tooltip("Can this prop receive damage by explosions?")]
        [SerializeField] private bool canReceiveDmgByExplosion;

        [Header("======== INTERACT-ABLE ONLY")]
        [Tooltip("Can I interact (by default) with this prop, if it is winter?")]
        [SerializeField] private bool propInteractableDuringWinter;
        [Tooltip("Should I disable the entire PROP during winter (no interacts, no visual)?")]
        [SerializeField] private bool propDisableDuringWinter;
        [Tooltip("Item to drop when the player interacts with it, if the player destroys it, it will drop too. The quantity is set in propItemGraphics below.")]
        [SerializeField] private ItemData _itemToDropWhenInteracted;
        [Tooltip("THIS WILL REPLACE the item drop ABOVE! Works same as above, but now pick one of these randomly.")]
        [SerializeField] private ItemData[] _itemToDropRandomWhenInteracted;
        [Tooltip("Quantity to drop (graphics to show the items to drop). Works with any item drop interacted.")]
        [SerializeField] private GameObject[] propItemGraphics;
        [Tooltip("If this is a fruit tree, fruits are not random each day. It will always be maximum.")]
        [SerializeField] private bool _propIsFruitTree;
        [Tooltip("Show graphic fruits/items and make it possible to drop it when interacts (i.e. shake trees).")]
        [ReadOnly, SerializeField] private bool propItemDropEnabled;
        [Tooltip("How many items of the SAME TYPE will drop when interacting.")]
        [ReadOnly, SerializeField] private int propInteractedItemQtyToDrop;
        [Tooltip("In case it needs to change, this is season normal graphics for the prop, if it is not winter.")]
        [SerializeField] private GameObject propSeasonNormalGraphic;
        [Tooltip("In case it needs to change, this is graphics when Winter comes?")]
        [SerializeField] private GameObject propSeasonWinterGraphic;
        [Tooltip("The normal graphics, it will disable when destroyed. Not need to set if indestructible.")]
        [SerializeField] private GameObject[] propMeshesWhenNormal;
        [Tooltip("The WINTER graphics, it will disable when destroyed.")]
        [SerializeField] private GameObject[] propMeshesWhenWinter;
        [Tooltip("In case it is not owned by player and the player destroys it, these graphics will appear.")]
        [SerializeField] private GameObject[] propMeshesWhenDestroyed;
        [Tooltip("Is the tree already chopped?")]
        [ReadOnly, SerializeField] private bool treeIsChopped;
        
        [Header("======== EXTERNAL COMPONENTS")]
        [Tooltip("If this prop should be a shop, add the script in the same game object.")]
        [SerializeField] private PropComponentShop componentShop;
        [Tooltip("If this prop should be a prop that creates an item forever, add the script in the same game object.")]
        [SerializeField] private PropComponentItemCreation componentItemCreation;
        [Tooltip("If this prop should be a milking stanchion, add the script in the same game object.")]
        [SerializeField] private PropComponentMilking componentMilkStanchion;
        [Tooltip("If this prop should be an animal prop/farm, add the script in the same game object.")]
        [SerializeField] private PropComponentAnimalFarm componentAnimalProp;
        [Tooltip("If this prop should have a crafting option, add the script in the same game object.")]
        [SerializeField] private PropComponentCrafting componentCrafting;
        [Tooltip("If this prop should be a storage (chest or refrigerator), add the script in the same game object.")]
        [SerializeField] private PropComponentStorage componentStorage;
        [Tooltip("If this prop should be a crop, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentCrop componentCrop;
        [Tooltip("If this prop should be a road, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentRoad componentRoad;
        [Tooltip("If this prop should be an item, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentItem componentItem;
        [Tooltip("If this prop should have lights, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentLights componentLights;
        [Tooltip("If this prop should be a bed, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentBed componentBed;
        [Tooltip("To set this prop as a power generator.")]
        [SerializeField] private PropComponentPowerGenerator componentPowerGenerator;
        [Tooltip("If this prop should be a garage, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentGarage componentGarage;
        [Tooltip("If this prop should be a fishing spot, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentFishSpot _propComponentFishSpot;
        [Tooltip("If this prop should be a treasure spot, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentTreasure _propComponentTreasure;
        [Tooltip("If this prop should be a pedestal spot, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentPedestal _propComponentPedestal;
        [Tooltip("If this prop should be a staff house, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentStaffHouse _propComponentStaffHouse;
        [Tooltip("If this prop should be a vacancy house, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentVacancyHouse _propComponentVacancyHouse;
        [Tooltip("If this prop should be a sprinkler, add the script here (needs to be in the same game object).")]
        [SerializeField] private PropComponentSprinkler _propComponentSprinkler;

        [SerializeField] private PropComponentWardrobe _propComponentWardrobe;
        [SerializeField] private PropComponentGreenhouse _propComponentGreenhouse;
        [SerializeField] private PropComponentBanking _propComponentBanking;
        [SerializeField] private PropComponentPetHouse _propComponentPetHouse;

        [Header("======== DOOR OR GATES ONLY")]
        [SerializeField] private bool doorOrGateIsOpen;
        [Tooltip("To animate for opening or closing.")]
        [SerializeField] private Animator doorOrGateAnimator;

        private readonly int animDoorOrGateIsOpen = Animator.StringToHash("IsOpen");
        
        [Header("======== BED TO SLEEP ONLY")]
        [Tooltip("The position where the character graphics will be set to sleep.")]
        [SerializeField] private Transform positionToSleep;
        
        [Header("======== CHAT and LETTERS")]
        [Tooltip("Requirements for showing chat texts on screen when the player interacts with it.It must be listed (ordered) from the last to the first quest.")]
        [SerializeField] private PropChatData chatDataList;
        
        [Header("======== BIRDS INTERACTION")]
        [Tooltip("Places for the birds to land, random destroy these so every play through is different")]
        [SerializeField] private GameObject[] birdsPlaceToLand;
        
        [Header("======== TUTORIAL ONLY")]
        [Tooltip("If there is a tutorial message to show after interaction, add here.")]
        [SerializeField] private string[] tutorialMsgIds;
        [Tooltip("What is the tutorial type to mark as completed?")]
        [SerializeField] private TutorialType tutorialType;
        
        [Header("======== WATER COLLECT")]
        [Tooltip("To animate water pump.")]            
        [SerializeField] private Animator _waterCollectAnimator;
        private readonly int animWaterPump = Animator.StringToHash("WaterPump");
        
        [Header("======== CUSTOM ACTION")]
        [Tooltip("Custom actions to do when interacted.")]
        [SerializeField] private InteractionCustom_Rotate[] _customActionsWhenInteracted;
        
        [Header("======== MOVE / REBASE")]
        [Tooltip("Can rebase this or move, if player wants to.")]
        [SerializeField] private bool _canRebaseOrMove;
        
        [Header("======== SHOPS ONLY")]
        [Tooltip("How far a decoration can affect the bonus around this shop? It can vary per shop size.")]
        [SerializeField] private float _shopDecorationRadius = 5f;
        [SerializeField] private LayerMask _shopDecorationLayers;
        
        private NavMeshObstacle _navMeshObstacle;
        private GameObject _mailBoxProp;
        private int _lastPlayerIdSynced = -1;
        private bool _startedCheck;
        
        #region GETTERS

        public PropComponentShop GetComponentShop => componentShop;
        
        public PropComponentItemCreation GetComponentItemCreation => componentItemCreation;
        
        public PropComponentMilking GetComponentMilkStanchion => componentMilkStanchion;
        
        public PropComponentAnimalFarm GetComponentAnimalProp => componentAnimalProp;

        public PropComponentCrafting GetComponentCrafting => componentCrafting;

        public PropComponentStorage GetComponentStorage => componentStorage;
        
        public PropComponentCrop GetComponentCrop => componentCrop;
        
        public PropComponentRoad GetComponentRoad => componentRoad;
        
        public PropComponentItem GetComponentItem => componentItem;
        
        public PropComponentLights GetComponentLights => componentLights;
        
        public PropComponentBed GetComponentBed => componentBed;
        
        public PropComponentPowerGenerator GetComponentPowerGenerator => componentPowerGenerator;
        
        public PropComponentGarage GetComponentGarage => componentGarage;
        
        public PropComponentFishSpot GetPropComponentFishSpot => _propComponentFishSpot;

        public PropComponentTreasure GetPropComponentTreasure => _propComponentTreasure;

        public PropComponentPedestal GetPropComponentPedestal => _propComponentPedestal;

        public PropComponentStaffHouse GetPropComponentStaffHouse => _propComponentStaffHouse;
        
        public PropComponentVacancyHouse GetPropComponentVacancyHouse => _propComponentVacancyHouse;
        
        public PropComponentSprinkler GetPropComponentSprinkler => _propComponentSprinkler;
        
        public PropComponentWardrobe GetPropComponentWardrobe => _propComponentWardrobe;
        
        public PropComponentGreenhouse GetPropComponentGreenhouse => _propComponentGreenhouse;
        
        public PropComponentBanking GetPropComponentBanking => _propComponentBanking;
        
        public PropComponentPetHouse GetPropComponentPetHouse => _propComponentPetHouse;

        public bool IsPlayerHouse => _special_isPlayerHouse;
        public bool IsInsideGreenhouse => _isInsideGreenhouse;

        public int GetPrefabInstanceId => prefabInstanceId;

        public InteractionType InteractionType => interactionType;
        
        public int GetSceneryPropId => sceneryPropId;
        
        public int GetOwnedIdByPlayer => ownedSaveData.GetOwnedId;
        
        public PropSaveData GetOwnedSaveData => ownedSaveData;

        public bool CanInteractDuringWinter => propInteractableDuringWinter;
        
        public ItemData GetItemToDropWhenInteracted => _itemToDropWhenInteracted;
        
        public float GetCurrentLifePoints => currentLifePoints;
        
        public Transform GetPositionToSleep => positionToSleep;
        
        public bool IsIndestructible => indestructible;

        public bool CantRespawn => _cantRespawn;

        public int GetTerrainPaintIdIn => terrainPaintIdLayerIn;
        public int GetTerrainPaintIdOut => terrainPaintIdLayerOut;
        public float GetTerrainPaintSize => terrainPaintSize;
        
        public string[] GetTutorialMsgIds => tutorialMsgIds;
        public TutorialType GetTutorialType => tutorialType;
        
        public bool GetIsTreeChopped => treeIsChopped;

        public bool GetPropItemDropEnabled => propItemDropEnabled;
        
        public bool CanRebaseOrMove => _canRebaseOrMove;
        
        public GroundType GetGroundType => groundType;
        
        #endregion  
        public static System.Action OnPlayerHouseMoved;
        
        public delegate void _OnPropForAnimalRepos(int propId, Vector3 repos);
        public static event _OnPropForAnimalRepos OnPropForAnimalRepos;

        public delegate void _OnPropForPetRepos(int propId, Vector3 repos);
        public static event _OnPropForPetRepos OnPropForPetRepos;

        //Initialisation============================================
        private void Awake()
        {
            if (componentItem == null)
            {
                var meshesOnChildren = GetComponentsInChildren<MeshRenderer>();
                var meshesOnChildrenArraySize = 0;
                var totalMaterials = 0;
                for (int i = 0; i < meshesOnChildren.Length; i++)
                {
                    for (int j = 0; j < meshesOnChildren[i].materials.Length; j++)
                    {
                        totalMaterials++;
                    }
                }

                propMaterials = new Material[totalMaterials];
                for (int i = 0; i < meshesOnChildren.Length; i++)
                {
                    for (int j = 0; j < meshesOnChildren[i].materials.Length; j++)
                    {
                        propMaterials[meshesOnChildrenArraySize] = meshesOnChildren[i].materials[j];
                        meshesOnChildrenArraySize++;
                    }
                }
            }
            
            groundType = GetComponent<GroundType>();
            
            GetReferences();
        }
        
        private void Start()
        {
            if (GameManager.Instance == null)
            {
                return;
            }

            //To prevent errors in scene
            if (componentItem == null && sceneryPropId == -1 && !IsPlayerOwned && !fixedInScene)
            {
                Debug.LogError($"ERROR: '{transform.name}' PROP ID should be bigger or equal to zero.");
                return;
            }

            if (componentItem == null && prefabInstanceId == -1 && !fixedInScene)
            {
                Debug.LogError($"ERROR: '{transform.name}' NO FIXED PREFABS should have ID higher than -1 and be added to PropsManager.");
                return;
            }
            
            if (componentItem == null && prefabInstanceId > -1 && fixedInScene)
            {
                Debug.LogError($"ERROR: '{transform.name}' FIXED PREFABS is marked as FIXED IN SCENE, but it has a prefab ID.");
                return;
            }

            for (int i = 0; i < propMeshesWhenNormal.Length; i++)
            {
                if (propMeshesWhenNormal[i] == null)
                {
                    Debug.LogError($"ERROR InteractionHandler: '{transform.name}' null propMeshesWhenNormal.");
                    return;
                }
            }
            
            if (interactionType == InteractionType.GetItemDirectly && !IsPlayerOwned && !_canDropItemsFromEvent)
            {
                Debug.LogError($"ERROR: '{transform.name}' PREFAB is marked to be destroyed by it does not have an ID owned by player.");
                return;
            }
            
            if (_itemToDropWhenInteracted == null && _itemToDropRandomWhenInteracted.Length == 0 && propItemGraphics.Length != 0 && _propComponentFishSpot == null)
            {
                Debug.LogError($"ERROR: '{transform.name}' _itemToDropWhenInteracted is DIF - propItemGraphics.");
                return;
            }

            if (_itemToDropWhenInteracted != null && propItemGraphics.Length == 0 && _propComponentFishSpot == null)
            {
                Debug.LogError($"ERROR: '{transform.name}' _itemToDropWhenInteracted is wrong compared to propItemGraphics.");
                return;
            }

            if (CompareTag("PropGround") && sceneryPropId > -1)
            {
                Debug.LogError($"ERROR: '{transform.name}' is a ROAD and should NOT have sceneryPropId.");
                return;
            }

            //Events
            GameManager.OnDayPassed += OnNewDayCheck;
            GameManager.OnPropHealthChange += OnPropReceivedHealthChange;
            GameManager.OnPropSetInteracted += OnPropReceivedSetInteracted;
            GameManager.OnPropDoorToggle += OnPropDoorToggle;
            GameManager.OnPropWaterPump += OnPropWaterPump;
            GameManager.OnPropWillRebase += OnPropWillRebase;
            GameManager.OnPropSetNewPosition += OnPropSetNewPosition;
            GameManager.OnGameReadyToPlay += CalculateDecorationBonus;
            TimeWeatherManager.OnSeasonChanged += PropSeasonToggle;

            if (componentShop != null)
            {
                GameManager.OnPropShopBuilt += CalculateDecorationBonus;
            }

            if (chatDataList.GetMessageDataRef != null)
            {
                OnPlayerHouseMoved +=FixMessageWhenMovingHouse;
            }
            
           
            _startedCheck = true;

            PropPrepare();
            
            for (var i = 0; i < birdsPlaceToLand.Length; i++)
            {
                birdsPlaceToLand[i].SetActive(Random.Range(0, 10) >= 5);
            }
        }

        private void OnEnable()
        {
            if (!_startedCheck)
            {
                return;
            }
          
            PropSeasonToggle(GameManager.Instance.GetCurrentSeason);
            OnNewDayCheck();
        }

        private void OnDestroy()
        {
            GameManager.OnDayPassed -= OnNewDayCheck;
            GameManager.OnPropHealthChange -= OnPropReceivedHealthChange;
            GameManager.OnPropSetInteracted -= OnPropReceivedSetInteracted;
            GameManager.OnPropDoorToggle -= OnPropDoorToggle;
            GameManager.OnPropWaterPump -= OnPropWaterPump;
            GameManager.OnPropWillRebase -= OnPropWillRebase;
            GameManager.OnPropSetNewPosition -= OnPropSetNewPosition;
            GameManager.OnGameReadyToPlay -= CalculateDecorationBonus;
            TimeWeatherManager.OnSeasonChanged -= PropSeasonToggle;

            if (componentShop != null)
            {
                GameManager.OnPropShopBuilt -= CalculateDecorationBonus;
            }

            if (chatDataList.GetMessageDataRef != null)
            {
                OnPlayerHouseMoved -= FixMessageWhenMovingHouse;
            }
        }

        private void OnNewDayCheck()
        {
            PropPrepareRegrow();
            PropPrepareFruitsAndSimilar();
        }

        private void OnPropReceivedHealthChange(int playerId, bool isPlayerOwned, int propId, float healthValue, bool cameFromExplosion)
        {
            if (propId == -1)
            {
                if (componentItem == null)
                {
                    Debug.LogError("ONLINE CALL ERROR: prop ID can't be -1.");
                }
                return;
            }

            if (!ComparePropId(isPlayerOwned, propId))
            {
                return;
            }

            GetReferences();
            _lastPlayerIdSynced = playerId;
            
            PropGotHit(cameFromExplosion, healthValue, false);
        }
        
        private void OnPropReceivedSetInteracted(bool isPlayerOwned, int propId)
        {
            if (propId == -1)
            {
                Debug.LogError("ONLINE CALL ERROR: prop ID can't be -1 as interacted");
                return;
            }
            
            if (!ComparePropId(isPlayerOwned, propId))
            {
                return;
            }
            
            GetReferences();
            PropSetAsInteracted(0, false);
            VfxSystem.Instance.CallVFx((int)VfxId.ResourceDisappear, myTransform.position, Quaternion.identity, false);
        }
        
        private void OnPropDoorToggle(bool isPlayerOwned, int propId)
        {
            if (!ComparePropId(isPlayerOwned, propId))
            {
                return;
            }

            DoorOrGateToggleInteraction(false);
        }
        
        private void OnPropWaterPump(bool isPlayerOwned, int propId)
        {
            if (!ComparePropId(isPlayerOwned, propId))
            {
                return;
            }

            WaterCollectAnimate();
        }

        private void OnPropWillRebase(bool isPlayerOwned, int propId, bool isUsing)
        {
            if (!ComparePropId(isPlayerOwned, propId))
            {
                return;
            }

            SetLocalPlayerUsing(isUsing);
        }

        private void OnPropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot)
        {
            if (!ComparePropId(playerOwned, propId))
            {
                return;
            }

            SaveReposition(newPos, newRot, false);
        }

        private void GetReferences()
        {
            if (myColliders.Length == 0)
            {
                myColliders = GetComponents<Collider>();
            }

            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }

            if (_navMeshObstacle == null)
            {
                _navMeshObstacle = GetComponent<NavMeshObstacle>();
            }
        }
        
        public int GetOwnedIdOrSceneryId
        {
            get
            {
                var finalId = sceneryPropId;
                if (IsPlayerOwned)
                {
                    finalId = GetOwnedIdByPlayer;
                }
                return finalId;
            }
        }
        
        private bool ComparePropId(bool isPlayerOwned, int propId)
        {
            if (isPlayerOwned)
            {
                return GetOwnedIdByPlayer == propId;
            }
            return sceneryPropId == propId;
        }

        private void CollisionsToggle(bool toggle)
        {
            for (var i = 0; i < myColliders.Length; i++)
            {
                myColliders[i].enabled = toggle;
            }

            if (_navMeshObstacle != null)
            {
                _navMeshObstacle.enabled = toggle;
            }
        }
        
        public void CheckForUiRotation()
        {
            LookOnStart uiToRotate = GetComponentInChildren<LookOnStart>();
            if (uiToRotate != null)
            {
                uiToRotate.SetRotationToLook();
            }
        }

        public bool IsSomeoneUsingProp()
        {
            if (!IsMultiplayer)
            {
                return false;
            }
            return _anotherPlayerIsUsing;
        }
        
        public void SetLocalPlayerUsing(bool toggle)
        {
            _anotherPlayerIsUsing = toggle;
        }

        public void SetOwnedByPlayer(PropSaveData propData)
        {
            ownedSaveData = propData;
        }

        public bool IsPlayerOwned => ownedSaveData.GetOwnedId >= 0;
        
        public void SaveReposition(Vector3 newPos, Vector3 newRot, bool castOnline)
        {
            transform.position = newPos;
            transform.rotation = Quaternion.Euler(newRot);
            
            if (_special_isPlayerHouse)
            {
                var savedData = GameManager.Instance.GetSavedDataWorld;
                savedData.SetHousePosition(newPos);
                savedData.SetHouseRotation(newRot);
                
                OnPlayerHouseMoved?.Invoke();
            }
            else
            {
                ownedSaveData.SetPosition(newPos);
                ownedSaveData.SetRotation(transform.rotation);

                //Helpers
                if (componentGarage != null)
                {
                    componentGarage.GarageMovedToAnotherPos();
                }
                
                if (componentAnimalProp != null)
                {
                    ownedSaveData.SetAnimalHomePosition(componentAnimalProp.GetPlaceToSleep.position);
                    if (IsPlayerOwned)
                    {
                        OnPropForAnimalRepos?.Invoke(ownedSaveData.GetOwnedId, componentAnimalProp.GetPlaceToSleep.position);
                    }
                }
                
                if (_propComponentPetHouse != null)
                {
                    ownedSaveData.SetPetHomePosition(_propComponentPetHouse.GetPlaceToSleep.position);
                    if (IsPlayerOwned)
                    {
                        OnPropForPetRepos?.Invoke(ownedSaveData.GetOwnedId, _propComponentPetHouse.GetPlaceToSleep.position);
                    }
                }
            }

            if (IsMultiplayer & castOnline)
            {
                GameManager.Instance.Online_PropSetNewPosition(IsPlayerOwned, GetOwnedIdOrSceneryId, newPos, newRot);
            }

            if (componentLights != null)
            {
                componentLights.CheckEnergy();
                componentLights.DayNightToggle(GameManager.Instance.GetIfItIsNight);
            }
        }
        
        public void SetPropUniqueId(int newId)
        {
            sceneryPropId = newId;
        }

        public void PropCreatedByCreationMode()
        {
            propCreatedByCreation = true;
            
            CalculateDecorationBonus();
        }
        
        void PropPrepare()
        {
            GetReferences();
            
            //just make sure that s.m.CheckCurrentSeason is ready otherwise it can bug it.
            if (GameManager.Instance == null)
            {
                return;
            }

            if (interactionType != InteractionType.GetItemDirectly && GameManager.Instance.PropSceneryCheckIfDestroyed(sceneryPropId) > 0)
            {
                PropSetGraphicsDestroyed(false);
                return;
            }

            currentLifePoints = maxLifePoints;
            ownedSaveData.SetIsBed(interactionType == InteractionType.BedToSleep);
            
            //Setup items drop graphics when interacts.
            PropDisableItemGraphics();
            if (propCreatedByCreation)
            {
                PropSetAsInteracted(0, false);
                propCreatedByCreation = false;
                return;
            }

            PropPrepareFruitsAndSimilar();

            Invoke("FixMessageWhenMovingHouse", 4f);
        }
        
        void PropPrepareRegrow()
        {
            if (interactionType != InteractionType.ResourceTree &&
                interactionType != InteractionType.ResourceStone &&
                interactionType != InteractionType.ResourcePlants &&
                interactionType != InteractionType.ResourceGrass)
            {
                return;
            }

            if (interactionType != InteractionType.GetItemDirectly)
            {
                if (currentLifePoints <= 0 && GameManager.Instance.PropSceneryCheckIfDestroyed(sceneryPropId) <= 0)
                {
                    //trees should only occur when it was chopped
                    if (interactionType != InteractionType.ResourceTree || treeIsChopped)
                    {
                        currentLifePoints = maxLifePoints;
                        treeIsChopped = false;

                        CollisionsToggle(true);

                        for (var i = 0; i < propMeshesWhenDestroyed.Length; i++)
                        {
                            propMeshesWhenDestroyed[i].SetActive(false);
                        }

                        if (GameManager.Instance.GetCurrentSeason == Season.Winter)
                        {
                            if (propDisableDuringWinter)
                            {
                                PropSetGraphicsDestroyed(false);
                                return;
                            }

                            if (propSeasonWinterGraphic != null)
                            {
                                if (propSeasonNormalGraphic != null)
                                {
                                    propSeasonNormalGraphic.SetActive(false);
                                }
                                propSeasonWinterGraphic.SetActive(true);
                                for (var i = 0; i < propMeshesWhenWinter.Length; i++)
                                {
                                    propMeshesWhenWinter[i].SetActive(true);
                                }
                            }
                            for (var i = 0; i < propMeshesWhenNormal.Length; i++)
                            {
                                propMeshesWhenNormal[i].SetActive(true);
                            }
                        }
                        else
                        {
                            if (propSeasonNormalGraphic != null)
                            {
                                propSeasonNormalGraphic.SetActive(true);
                            }
                            for (var i = 0; i < propMeshesWhenNormal.Length; i++)
                            {
                                propMeshesWhenNormal[i].SetActive(true);
                            }
                        }
                    }
                }
            }
        }

        void PropPrepareFruitsAndSimilar()
        {
            propInteractedItemQtyToDrop = 0;
            
            if (interactionType != InteractionType.ResourceTreasures && interactionType != InteractionType.ResourceTree 
                && interactionType != InteractionType.ResourcePlants 
                && interactionType != InteractionType.ResourceOrganic
                && interactionType != InteractionType.GetItemDirectly
                && interactionType != InteractionType.ResourceGrass
                && interactionType != InteractionType.FishingSpot)
            {
                return;
            }
            
            propItemDropEnabled = PropCheckIfItCanDropItems();

            //If is not active, deactivate all
            if (!propItemDropEnabled)
            {
                PropDisableItemGraphics();
                PropCustomActionsToggle(false);
                return;
            }
            
            if (_itemToDropWhenInteracted == null && interactionType != InteractionType.FishingSpot && _itemToDropRandomWhenInteracted.Length == 0)
            {
                PropDisableItemGraphics();
                PropCustomActionsToggle(false);
                return;
            }

            if (GameManager.Instance.GetCurrentSeason == Season.Winter && propDisableDuringWinter)
            {
                propItemDropEnabled = false;
                PropDisableItemGraphics();
                PropCustomActionsToggle(false);
                return;
            }

            if (currentLifePoints <= 0)
            {
                PropDisableItemGraphics();
                PropCustomActionsToggle(false);
                return;
            }

            PropDisableItemGraphics();
            if (interactionType == InteractionType.ResourceOrganic)
            {
                //player always neat to get some bonus from items
                propInteractedItemQtyToDrop = Random.Range(1, propItemGraphics.Length + 1);
            }
            else if (interactionType == InteractionType.ResourceTreasures)
            {
                propInteractedItemQtyToDrop = Random.Range(1, propItemGraphics.Length + 1);
            }
            else if (interactionType == InteractionType.GetItemDirectly)
            {
                propInteractedItemQtyToDrop = 1;
            }
            else if (interactionType == InteractionType.FishingSpot)
            {
                propInteractedItemQtyToDrop = 1;
            }
            else
            {
                propInteractedItemQtyToDrop = Random.Range(0, propItemGraphics.Length);
                if (_propIsFruitTree)
                {
                    if (_itemToDropWhenInteracted != null)
                    {
                        var currentSeason = GameManager.Instance.GetCurrentSeason;
                        if (_itemToDropWhenInteracted.IsValidSeason(currentSeason) || _isInsideGreenhouse)
                        {
                            //Special case, greenhouse, use maximum number of fruits
                            if (_isInsideGreenhouse)
                            {
                                propInteractedItemQtyToDrop = propItemGraphics.Length - 1;
                            }
                            else
                            {
                                //not valid season - winter
                                propInteractedItemQtyToDrop = currentSeason == Season.Winter
                                    ? 0
                                    : propItemGraphics.Length - 1;
                            }
                        }
                        else
                        {
                            propInteractedItemQtyToDrop = 0;
                        }
                    }
                    else
                    {
                        Debug.LogError("ERROR: item cannot be null for fruit tree!");
                        propInteractedItemQtyToDrop = 0;
                    }
                }
            }

            for (var i = 0; i < propInteractedItemQtyToDrop; i++)
            {
                if (propItemGraphics.Length <= i)
                {
                    break;
                }
                
                if (propItemGraphics[i] != null)
                {
                    propItemGraphics[i].SetActive(true);
                }
            }

            PropCustomActionsToggle(propInteractedItemQtyToDrop > 0);
        }
        
        void PropDisableItemGraphics()
        {
            for (var i = 0; i < propItemGraphics.Length; i++)
            {
                propItemGraphics[i].SetActive(false);
            }
        }
        
        void PropCustomActionsToggle(bool toggle)
        {
            for (var i = 0; i < _customActionsWhenInteracted.Length; i++)
            {
                _customActionsWhenInteracted[i].ExecuteAction(toggle);
            }
        }
        
        void PropSeasonToggle(Season newSeason)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (newSeason == currentSeason)
            {
                return;
            }

            //Fix CreatePropsInsideWater PropsIds = invalid props
            if (IsPlayerOwned && myTransform.position.y < 0)
            {
                return;
            }

            if (newSeason == Season.Winter)
            {
                if (propDisableDuringWinter)
                {
                    PropSetGraphicsDestroyed(false);
                }
                else
                {
                    if (propSeasonWinterGraphic != null)
                    {
                        if (propSeasonNormalGraphic != null)
                        {
                            propSeasonNormalGraphic.SetActive(false);
                        }

                        if (currentLifePoints > 0)
                        {
                            CollisionsToggle(true);

                            for (var i = 0; i < propMeshesWhenDestroyed.Length; i++)
                            {
                                propMeshesWhenDestroyed[i].SetActive(false);
                            }

                            propSeasonWinterGraphic.SetActive(true);
                            for (var i = 0; i < propMeshesWhenWinter.Length; i++)
                            {
                                propMeshesWhenWinter[i].SetActive(true);
                            }
                        }
                        else
                        {
                            PropSetGraphicsDestroyed(false);
                        }
                    }
                }

                //Snow
                for (var i = 0; i < propMaterials.Length; i++)
                {
                    propMaterials[i].SetFloat(_shaderHasSnow, 1f);
                }
            }
            else
            {
                if (propSeasonWinterGraphic != null)
                {
                    propSeasonWinterGraphic.SetActive(false);
                }

                if (currentLifePoints <= 0)
                {
                    PropSetGraphicsDestroyed(false);
                }
                else
                {
                    if (propSeasonNormalGraphic != null)
                    {
                        propSeasonNormalGraphic.SetActive(true);
                    }

                    for (var i = 0; i < propMeshesWhenNormal.Length; i++)
                    {
                        propMeshesWhenNormal[i].SetActive(true);
                    }

                    for (var i = 0; i < propMeshesWhenDestroyed.Length; i++)
                    {
                        propMeshesWhenDestroyed[i].SetActive(false);
                    }

                    CollisionsToggle(true);

                    if (propItemDropEnabled)
                    {
                        PropDisableItemGraphics();
                        for (var i = 0; i < propInteractedItemQtyToDrop; i++)
                        {
                            if (propItemGraphics.Length <= i)
                            {
                                break;
                            }
                            
                            propItemGraphics[i].SetActive(true);
                        }
                    }
                }

                if (currentSeason == Season.Winter)
                {
                    //No snow
                    for (var i = 0; i < propMaterials.Length; i++)
                    {
                        propMaterials[i].SetFloat(_shaderHasSnow, 0f);
                    }
                }
            }

            if (propSeasonColors.Length != 0)
            {
                for (var i = 0; i < propMaterials.Length; i++)
                {
                    propMaterials[i].SetColor(_shaderColor, propSeasonColors[(int)newSeason]);
                }
            }
                
            currentSeason = newSeason;
        }
        
        public void PropSetAsInteracted(float timerToInstantiate, bool castOnline)
        {
            if (currentLifePoints <= 0)
            {
                return;
            }
            
            if (!IsMultiplayer)
            {
                castOnline = true;
            }
            
            if (propInteractedItemQtyToDrop > 0 && !propCreatedByCreation)
            {
                if (interactionType == InteractionType.GetItemDirectly)
                {
                    if (castOnline)
                    {
                        if (_canDropItemsFromEvent)
                        {
                            var itemToDrop = _itemToDropWhenInteracted;
                            if (_itemToDropRandomWhenInteracted.Length != 0)
                            {
                                itemToDrop = _itemToDropRandomWhenInteracted[Random.Range(0, _itemToDropRandomWhenInteracted.Length)];
                            }
                            GameManager.Instance.CreateItemInScene(itemToDrop, myTransform.position, Random.Range(3, 9), true, itemToDrop.GetBaseResistance, false);
                        }
                        else
                        {
                            GameManager.Instance.InventoryAddItem(_itemToDropWhenInteracted, 1, _itemToDropWhenInteracted.GetBaseResistance, true);
                            GameManager.Instance.RemoveOwnedPropFromScene(GetOwnedIdByPlayer, true);
                            GameManager.Instance.Online_PropInteracted(IsPlayerOwned, GetOwnedIdOrSceneryId);
                        }

                        PropDisableItemGraphics();
                        VfxSystem.Instance.CallVFx((int)VfxId.ItemPickup, myTransform.position, Quaternion.identity, true);
                    }

                    gameObject.SetActive(false);
                    return;
                }

                if (castOnline && !_canDropItemsFromEvent)
                {
                    GameManager.Instance.Online_PropInteracted(IsPlayerOwned, GetOwnedIdOrSceneryId);
                }

                StartCoroutine(PropCreateInteractedItem(castOnline, timerToInstantiate));
            }
            
            //Reset the items the player can pickup
            PropCustomActionsToggle(false);
            propItemDropEnabled = false;
            GameManager.Instance.PropAddAsInteracted(sceneryPropId, GetOwnedIdByPlayer);
        }

        private IEnumerator PropCreateInteractedItem(bool castOnline, float initialWait = 0)
        {
            if (initialWait > 0)
            {
                yield return new WaitForSeconds(initialWait);
            }

            if (castOnline)
            {
                if (_propComponentFishSpot != null)
                {
                    GameManager.Instance.CreateItemInScene(_propComponentFishSpot.GetFishFromSeason, 
                    GameManager.Instance.GetLocalPlayerController.MyPosition, 
                    1, false, _propComponentFishSpot.GetFishFromSeason.GetBaseResistance, false);
                    yield return GameManager.Instance.CoroutineShortWait;
                }
                else
                {
                    if (_itemToDropWhenInteracted != null || _itemToDropRandomWhenInteracted.Length != 0)
                    {
                        var itemToDrop = _itemToDropWhenInteracted;
                        if (_itemToDropRandomWhenInteracted.Length != 0)
                        {
                            itemToDrop = _itemToDropRandomWhenInteracted[Random.Range(0, _itemToDropRandomWhenInteracted.Length)];
                        }

                        if (itemToDrop != null)
                        {
                            GameManager.Instance.CreateItemInScene(itemToDrop, myTransform.position + new Vector3(0f, 0.5f, 0f),
                                propInteractedItemQtyToDrop, true, itemToDrop.GetBaseResistance, false);
                        }
                        else
                        {
                            Debug.LogError("WARNING: item is null to drop when interacted!");
                        }
                        
                        yield return new WaitForFixedUpdate();
                    }
                }
            }

            PropDisableItemGraphics();
        }

        private bool PropCheckIfItCanDropItems()
        {
            if (GameManager.Instance == null)
            {
                return false;
            }
            return GameManager.Instance.PropCheckInteractedDaysLeft(sceneryPropId, GetOwnedIdByPlayer) <= 0;
        }

        public void PropGotHit(bool cameFromExplosion, float damage, bool castOnline)
        {
            if (currentLifePoints <= 0)
            {
                return;
            }

            if (_anotherPlayerIsUsing)
            {
                return;
            }
            
            if (indestructible)
            {
                VfxSystem.Instance.CallVFx((int)VfxId.Hitbox, myTransform.position, Quaternion.identity, true);
                return;
            }

            if (_propComponentStaffHouse != null)
            {
                if (ownedSaveData.IsStaffLivingIn)
                {
                    VfxSystem.Instance.CallVFx((int)VfxId.Hitbox, myTransform.position, Quaternion.identity, true);
                    return;
                }
            }
            
            if (componentStorage != null)
            {
                if (ownedSaveData.IsTreasureChest && !ownedSaveData.IsTreasureChestUnlocked)
                {
                    VfxSystem.Instance.CallVFx((int)VfxId.Hitbox, myTransform.position, Quaternion.identity, true);
                    return;
                }
            }

            if (componentMilkStanchion != null)
            {
                if (componentMilkStanchion.IsAnimalInside)
                {
                    VfxSystem.Instance.CallVFx((int)VfxId.Hitbox, myTransform.position, Quaternion.identity, true);
                    return;
                }
            }
            
            if (GameManager.Instance.GetCurrentSeason == Season.Winter)
            {
                if (propDisableDuringWinter)
                {
                    return;
                }
            }
            
            if (componentShop != null)
            {
                componentShop.ShopOpenToggle(false, true);
            }

            currentLifePoints -= damage;

            if (castOnline)
            {
                _lastPlayerIdSynced = GameManager.Instance.Online_MyPlayerId;
            }
            
            if (castOnline)
            {
                GameManager.Instance.Online_PropHealthChange(IsPlayerOwned, GetOwnedIdOrSceneryId, damage, cameFromExplosion);
                GameManager.Instance.PropShowLifePoints(currentLifePoints, maxLifePoints, myTransform.position);
            }

            if (currentLifePoints <= 0)
            {
                GameManager.Instance.PropHideLifePoints();
                
                //When destroyed, just drop the item-only the host!
                if (propInteractedItemQtyToDrop > 0 && propItemDropEnabled && currentSeason != Season.Winter)
                {
                    StartCoroutine(PropCreateInteractedItem(castOnline));
                }
                
                StartCoroutine(PropCreateItemWhenDestroyed(cameFromExplosion, false));
            }
        }
        
        private IEnumerator PropCreateItemWhenDestroyed(bool cameFromExplosion, bool forceDestroyOnMultiplayer)
        {
            //Fancy effect
            VfxSystem.Instance.CallVFx(vfxDestroyId, myTransform.position, Quaternion.identity, false);
            
            //All must call this
            PropSetGraphicsDestroyed(true);

            if (!IsMultiplayer || _lastPlayerIdSynced == GameManager.Instance.Online_MyPlayerId || forceDestroyOnMultiplayer)
            {
                bool dropFromCreationData = false;
                
                //if creation data has a drop settings
                var creationData = GameManager.Instance.GetCreationDataByPropId(prefabInstanceId);
                if (creationData != null && creationData.DropResourcesIfBroken)
                {
                    int creationDataDrop = creationData.GetItemsRequired.Length;
                    if (creationDataDrop > 0)
                    {
                        dropFromCreationData = true;
                        for (var i = 0; i < creationDataDrop; i++)
                        {
                            var itemToDrop = creationData.GetItemsRequired[i].TheItem;
                            var qty = creationData.GetItemsRequired[i].Quantity;

                            GameManager.Instance.CreateItemInScene(itemToDrop,
                                myTransform.position + new Vector3(0f, (i / 3f) * 0.5f, 0f), qty,
                                true, itemToDrop.GetBaseResistance, cameFromExplosion);
                            yield return new WaitForFixedUpdate();
                        }
                    }
                }
            
                if (!dropFromCreationData)
                {
                    //Random items only based on skill (for wood cutter, etc)
                    for (var i = 0; i < propDropPerSkillWhenDestroy.Length; i++)
                    {
                        var skillLevel = GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[(int)propDropPerSkillWhenDestroy[i].SkillRequired];
                        var chance = propDropPerSkillWhenDestroy[i].BaseChanceToDrop * (skillLevel > 0 ? skillLevel : 1);//If something is weird, prevent items not to drop
                        if (Random.Range(0, 100) <= chance)
                        {
                            var quantityToDrop = Random.Range(propDropPerSkillWhenDestroy[i].QuantityMin, propDropPerSkillWhenDestroy[i].QuantityMax);
                            
                            GameManager.Instance.CreateItemInScene(propDropPerSkillWhenDestroy[i].ItemToDrop,
                                myTransform.position + new Vector3(0f, (i / 3f) * 0.5f, 0f), quantityToDrop, 
                                true, propDropPerSkillWhenDestroy[i].ItemToDrop.GetBaseResistance, cameFromExplosion);
                            yield return new WaitForFixedUpdate();
                        }
                    }
                    
                    //Always items
                    int itemDrop = _itemsToDropWhenDestroyed.Length;
                    if (itemDrop > 0)
                    {
                        //This works for Wood Cutter DLC/skill
                        float extraQty = 1f;
                        if (GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[(int)SkillType.Foraging] >= GameManager.Instance.GetLocalPlayerController.GetSkillBasedData.DropWoodLvlMin)
                        {
                            extraQty *= GameManager.Instance.GetLocalPlayerController.GetSkillBasedData.DropWoodLvlMinValue;
                        }
                        extraQty = Mathf.RoundToInt(extraQty);

                        for (var i = 0; i < itemDrop; i++)
                        {
                            var quantityToDrop = Mathf.RoundToInt((_itemDropDestroyIsRandom ? Random.Range(0, _itemsToDropWhenDestroyed[i].Quantity) : _itemsToDropWhenDestroyed[i].Quantity) + extraQty);
                            
                            GameManager.Instance.CreateItemInScene(_itemsToDropWhenDestroyed[i].TheItem,
                                myTransform.position + new Vector3(0f, (i / 3f) * 0.5f, 0f), quantityToDrop, 
                                true, _itemsToDropWhenDestroyed[i].TheItem.GetBaseResistance, cameFromExplosion);
                            yield return new WaitForFixedUpdate();
                            
                            //If randomize, quit the for and save the processing
                            if (_itemDropDestroyIsRandom)
                            {
                                break;
                            }
                        }
                    }
                    
                    //Random items per season
                    int seasonItemDrop = _rndItemsToDropPerSeason.Length;
                    if (seasonItemDrop > 0 && seasonItemDrop == 4)
                    {
                        for (var i = 0; i < seasonItemDrop; i++)
                        {
                            if ((int) GameManager.Instance.GetCurrentSeason != i)
                            {
                                continue;
                            }
                            
                            if (_rndItemsPerSeasonAlwaysDrops || Random.Range(0, 10) >= 4)
                            {
                                var pickedItem = _rndItemsToDropPerSeason[i].ItemsList[Random.Range(0, _rndItemsToDropPerSeason[i].ItemsList.Length)];
                                
                                GameManager.Instance.CreateItemInScene(pickedItem.TheItem,
                                    myTransform.position + new Vector3(0f, 0.5f, 0f), pickedItem.Quantity, 
                                    true, pickedItem.TheItem.GetBaseResistance, cameFromExplosion);
                            }
                        }
                    }
                }
               
                //STORAGE
                if (componentStorage != null && ownedSaveData.GetStorageItemList.Count > 0)
                {
                    for (var i = 0; i < ownedSaveData.GetStorageItemList.Count; i++)
                    {
                        var itemDataFromList =
                            ItemManager.Instance.GetItemDataById(ownedSaveData.GetStorageItemList[i].GetItemDataId);
                        GameManager.Instance.CreateItemInScene(itemDataFromList,
                            myTransform.position + new Vector3(0f, (float) i / 3, 0f),
                            ownedSaveData.GetStorageItemList[i].GetQuantity, true,
                            ownedSaveData.GetStorageItemList[i].GetResistanceLeft, cameFromExplosion);
                        yield return new WaitForFixedUpdate();
                    }
                }
                
                //SHOPS
                if (componentShop != null)
                {
                    for (var i = 0; i < ownedSaveData.GetShopItemList.Count; i++)
                    {
                        var itemSaved = ownedSaveData.GetShopItemList[i];
                        var itemDataFromList = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
                        GameManager.Instance.CreateItemInScene(itemDataFromList,
                            myTransform.position + new Vector3(0, i / 3f, 0), itemSaved.GetQuantity, true,
                            itemSaved.GetResistanceLeft, cameFromExplosion);
                        yield return new WaitForFixedUpdate();
                    }
                }
            }

            var synd = !IsMultiplayer || _lastPlayerIdSynced == GameManager.Instance.Online_MyPlayerId;
            if (IsPlayerOwned)
            {
                //Make sure it is out of the way as soon as possible
                GameManager.Instance.RemoveOwnedPropFromScene(GetOwnedIdByPlayer, synd);
            }
            
            PropSetDestroyed();
        }
        
        void PropSetGraphicsDestroyed(bool addToDestroyedList)
        {
            CollisionsToggle(false);

            //Disable all graphics first
            if (propSeasonNormalGraphic != null)
            {
                propSeasonNormalGraphic.SetActive(false);
            }

            for (var i = 0; i < propMeshesWhenNormal.Length; i++)
            {
                propMeshesWhenNormal[i].SetActive(false);
            }
            
            if (propSeasonWinterGraphic != null)
            {
                propSeasonWinterGraphic.SetActive(false);
            }

            for (var i = 0; i < propMeshesWhenWinter.Length; i++)
            {
                propMeshesWhenWinter[i].SetActive(false);
            }

            //Setup items drop graphics when interacts.
            PropDisableItemGraphics();

            for (var i = 0; i < propMeshesWhenDestroyed.Length; i++)
            {
                propMeshesWhenDestroyed[i].SetActive(false);
            }
            
            //Destroy any additional game objects if possible
            PropDestroyOtherProps(addToDestroyedList, false);

            if (addToDestroyedList && !IsPlayerOwned)
            {
                //Update for all 
                GameManager.Instance.PropSceneryAddAsDestroyed(sceneryPropId, _cantRespawn);
            }
            
            //In case it is not destroyed, it can show meshes graphics - only natural drop/debris
            if (!IsPlayerOwned && propMeshesWhenDestroyed.Length != 0)
            {                
                if (interactionType == InteractionType.ResourceTree)
                {
                    treeIsChopped = true;
                }
                
                for (var i = 0; i < propMeshesWhenDestroyed.Length; i++)
                {
                    propMeshesWhenDestroyed[i].SetActive(true);
                }
                
                CollisionsToggle(true);
            }
        }
        
        void PropSetDestroyed()
        {
            currentLifePoints = 0f;
            if (IsPlayerOwned)
            {
                if (componentShop != null || _propComponentStaffHouse != null)
                {
                    GameManager.Instance.StaffUpdateAllJobActions();
                }
                Destroy(gameObject);
            }
        }
        
        private void PropDestroyOtherProps(bool shouldSpawnItems, bool dragToPlayer)
        {
            if (_destroyOthersWhenDestroyed != null & shouldSpawnItems)
            {
                for (var i = 0; i < _destroyOthersWhenDestroyed.Length; i++)
                {
                    Debug.Log($"Destroying other gameObject: {_destroyOthersWhenDestroyed[i].name}");
                    if (_destroyOthersWhenDestroyed[i].GetCurrentLifePoints > 0)
                    {
                        StartCoroutine(_destroyOthersWhenDestroyed[i].PropCreateItemWhenDestroyed(dragToPlayer, true));
                    }
                    else
                    {
                        Debug.Log("Other obj to destroy canceled, obj was already disabled!");
                    }
                }
                _destroyOthersWhenDestroyed = null;
            }

            //Simple disable
            for (var i = 0; i < _destroyGameObjectsWhenDestroyed.Length; i++)
            {
                _destroyGameObjectsWhenDestroyed[i].SetActive(false);
            }
        }

        public void TakeExplosionDamage(float amount)
        {
            if (!canReceiveDmgByExplosion)
            {
                return;
            }
            PropGotHit(true, amount, true);
        }
        
        public PropChatData GetChatDataFromProp()
        {
            return chatDataList;
        }
        
        // For props which can be opened
        public void DoorOrGateToggleInteraction(bool castOnline)
        {
            doorOrGateIsOpen = !doorOrGateIsOpen;
            
            doorOrGateAnimator.SetBool(animDoorOrGateIsOpen, doorOrGateIsOpen);
            //play audio
            propAudio.Play();
                
            if (castOnline)
            {
                GameManager.Instance.Online_PropOpenDoorToggle(IsPlayerOwned, GetOwnedIdOrSceneryId);
            }
        }

        public void WaterCollectAnimate()
        {
            _waterCollectAnimator.SetTrigger(animWaterPump);
        }

        private void CalculateDecorationBonus()
        {
            if (componentShop == null)
            {
                return;
            }
            
            var collidersResult = new Collider[30];
            var collidersCount = Physics.OverlapSphereNonAlloc(myTransform.position, _shopDecorationRadius, collidersResult, _shopDecorationLayers);

            var decorationValue = 0f;
            for (var j = 0; j < collidersCount; j++)
            {
                var decoration = collidersResult[j].transform.GetComponent<PropComponentDecoration>();
                if (decoration != null)
                {
                    decorationValue += decoration.GetDecorationBonus;
                }
            }

            componentShop.UpdateDecorationBonus(decorationValue);
        }
        
        public void SetInsideGreenhouse(bool toggle)
        {
            _isInsideGreenhouse = toggle;
        }
        
        void FixMessageWhenMovingHouse()
        {
            if (chatDataList.GetMessageDataRef == null)
            {
                return;
            }
            
            Debug.Log("Moving message letter prop to another player since player house moved!");
            
            if (_mailBoxProp != null)
            {
                myTransform.position = _mailBoxProp.transform.position;
            }
            else
            {
                var mailBoxName = "PropStatic_MailboxPlayer";
                _mailBoxProp = GameObject.Find(mailBoxName);

                if (_mailBoxProp != null)
                {
                    myTransform.position = _mailBoxProp.transform.position;
                }
            }
        }
    }
}
