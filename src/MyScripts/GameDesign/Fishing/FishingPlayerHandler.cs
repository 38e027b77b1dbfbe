/*
 * Runs the fishing minigame each frame as a flag-driven state machine. StartFishing resets the
 * state and, after a short delay, throws the bait chosen by the rod. When the bait's
 * FishingBaitHandler touches water it calls TouchWaterSuccess, which freezes the bait and collects
 * fish spots with a sphere cast. Update then counts down to a bite and, if any spot was found,
 * starts a fight: timed presses raise a bar that drains by the fish's difficulty. The fish is
 * caught at 100 and lost at 0. Success and failure both call PlayerController.FishingEnds, and
 * EndsFishing clears the state and hides the baits.
 */
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Fishing
{
    public class FishingPlayerHandler : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private PlayerController _playerController;
        [Tooltip("XP points when a player gets a fish")]
        [SerializeField] private int _xpPointsToFish = 5;
        [Tooltip("Min time to wait for a fish to bite the line.")]
        [SerializeField] private float _minWaitingToFish = 3f;
        [Tooltip("Max time to wait for a fish to bite the line.")]
        [SerializeField] private float _maxWaitingToFish = 8f;
        [Tooltip("Where the bait needs to spawn from?")]
        [SerializeField] private Transform _baitPositionToSpawn;
        [Tooltip("Fishing baits for the fishing rods (the player will throw this).")]
        [SerializeField] private Transform[] _fishingBaitsTypes;
        [Tooltip("Force of the throw")]
        [SerializeField] private float _baitThrowForce = 250f;
        [Tooltip("Direction to make it more fun, consider using higher Y")]
        [SerializeField] private Vector3 _throwExtraDirection;
        [Tooltip("Timer to actually spawn the bait.")]
        [SerializeField] private float _throwDelayTime = .3f;
        [SerializeField] private AudioSource _audioWhenThrow;
        [SerializeField] private AudioSource _audioFishBite;
        [SerializeField] private AudioSource _audioWhenPullBack;

        [Header("======== FISHING SPOT SETUP")]
        [SerializeField] private Transform _fishSpotPosition;
        [SerializeField] private LayerMask _fishSpotLayer;
        [SerializeField] private float _fishSpotSize = 3f;
        [SerializeField] private float _fishSpotDistance = 1f;
        [SerializeField] private float _minTimerToWaitToPress = 2f;
        [SerializeField] private float _maxTimerToWaitToPress = 5f;
        /// <summary>
        /// How long, in seconds, the hit button stays open during a fight.
        /// </summary>
        [SerializeField] private float _pressInterval = 1f;
        
        [Header("======== RUN TIME - FIGHTING FISH")]
        [Tooltip("Player fighting the fish, trying to get it.")]
        [SerializeField] [ReadOnly] private bool _fightingFish;
        [Tooltip("How long does it take for the player to lose the fish?")]
        [SerializeField] [ReadOnly] private float _barLosingFish;
        [Tooltip("The timer to wait to activate the player press")]
        [SerializeField] [ReadOnly] private float _fishingTimerToWaitToPress;
        [Tooltip("Timer required for the player to press.")]
        [SerializeField] [ReadOnly] private float _fishingPressTimer;
        
        [Header("======== RUN TIME - SETUP")]
        [Tooltip("If fishing is enabled, inputs will work for the fishing mechanics.")]
        [SerializeField] [ReadOnly] private bool _fishingEnabled;
        [Tooltip("Set when the bait touches a valid water.")]
        [SerializeField] [ReadOnly] private bool _baitInWater;
        [Tooltip("What is the item as fishing rod been used?")]
        [SerializeField] [ReadOnly] private ItemData _itemAsFishingRod;
        [Tooltip("Timer to wait for fish before it bites and players start to fight.")]
        [SerializeField] [ReadOnly] private float _timerToWaitForFish;
        [Tooltip("The fish that the player is supposed to catch when it baits.")]
        [SerializeField] [ReadOnly] private ItemData _fishItem;
    
        private Transform _myTransform;
        private Vector3 _fishingDirection;
        private PlayerHud _playerHud;
        private GameManager _gameManager;
        /// <summary>
        /// Built in the same order as _fishingBaitsTypes, so each rod's bait id indexes all three
        /// arrays.
        /// </summary>
        private Rigidbody[] _baitRigidbodies;
        private FishingBaitHandler[] _baitHandlers;
        /// <summary>
        /// Filled in SearchFishingSpots and cleared in EndsFishing. Only entry 0 is used for the
        /// catch.
        /// </summary>
        private List<PropComponentFishSpot> _propComponentFishSpots;
        private float _throwTimer;
        
        public List<PropComponentFishSpot> GetPropComponentFishSpots => _propComponentFishSpots;

        private void OnEnable()
        {
            GameManager.OnGameReadyToPlay += GameReady;
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= GameReady;
        }

        private void Start()
        {
            _myTransform = GetComponent<Transform>();

            var amountOfBaits = _fishingBaitsTypes.Length;
            _baitRigidbodies = new Rigidbody[amountOfBaits];
            _baitHandlers = new FishingBaitHandler[amountOfBaits];
            for (int i = 0; i < amountOfBaits; i++)
            {
                // Detaching the baits from the player lets them fly and rest on their own.
                _fishingBaitsTypes[i].SetParent(null);
                _fishingBaitsTypes[i].gameObject.SetActive(false);
                _baitRigidbodies[i] = _fishingBaitsTypes[i].GetComponent<Rigidbody>();
                _baitHandlers[i] = _fishingBaitsTypes[i].GetComponent<FishingBaitHandler>();
            }

            _propComponentFishSpots = new();
            // Called here as well as from the event, so _playerHud and _gameManager are set even
            // when OnGameReadyToPlay was raised before this component subscribed.
            GameReady();
        }

        private void Update()
        {
            HandleFishing();
        }

        private void GameReady()
        {
            _playerHud = GameManager.Instance.GetPlayerHud;
            _gameManager = GameManager.Instance;
        }

        private void HandleFishing()
        {
            // Nothing runs until StartFishing sets this flag.
            if (!_fishingEnabled) return;

            // The player is throwing the bait, waiting to touch the water
            if (!_baitInWater)
            {
                // _throwTimer starts at 3 seconds, which includes the throw delay. If the bait has
                // not reached water by then, the attempt ends.
                _throwTimer -= Time.deltaTime;
                if (_throwTimer <= 0f)
                {
                    _playerController.FishingEnds();
                }
                
                return;
            }

            // Is player fighting fish?
            if (_fightingFish)
            {
                // Reduce the pull back bar
                _barLosingFish -= Time.deltaTime * _fishItem.GetFishDifficulty;

                // Handling pressing
                if (_fishingPressTimer > 0)
                {
                    // The hit window is open. When it runs out, the button is hidden and the wait
                    // for the next window begins.
                    _fishingPressTimer -= Time.deltaTime;
                    if (_fishingPressTimer <= 0f)
                    {
                        _playerHud.FishingShowHitButton(false);
                    }
                }
                else
                {
                    // Between windows. With the defaults the button stays hidden for a random 2 to
                    // 5 seconds and is then shown for 1 second.
                    _fishingTimerToWaitToPress -= Time.deltaTime;
                    if (_fishingTimerToWaitToPress <= 0f)
                    {
                        _fishingTimerToWaitToPress = Random.Range(_minTimerToWaitToPress, _maxTimerToWaitToPress);
                        _fishingPressTimer = _pressInterval;
                        _playerHud.FishingShowHitButton(true);
                    }
                }
                
                // Reading player input - pull back or finish fishing?
                if (KeyInputAttack)
                {
                    // A hit inside the window adds the rod's base power. A press outside it
                    // removes deltaTime × 500, about 8.3 points at 60 fps.
                    if (_fishingPressTimer > 0f)
                    {
                        _barLosingFish += _itemAsFishingRod.GetBasePower;
                        _playerHud.GetAudioProPlaced.Play();
                    }
                    else
                    {
                        _barLosingFish -= Time.deltaTime * 500f;
                        _playerHud.GetAudioItemCantUse.Play();
                    }
                }

                // The bar drains by the fish's difficulty in points per second. With difficulty 10
                // and no hits, the starting value of 50 empties in 5 seconds.
                _playerHud.FishingUpdateBar(_barLosingFish);
                
                // Check if the fish is about to escape
                if (_barLosingFish <= 0)
                {
                    _playerController.FishingEnds();
                }

                // Checking the win condition
                if (_barLosingFish >= 100)
                {
                    FishingSuccess();
                }
                
                return;
            }
            
            // The bait touched the water, wait some time for the fish to bite it
            _timerToWaitForFish -= Time.deltaTime;
            // Bite delay is a random value between 3 and 8 seconds with the defaults, counted from
            // StartFishing.
            if (_timerToWaitForFish <= 0f)
            {
                // An empty list means the sphere cast found no spot with fish available.
                if (GetPropComponentFishSpots.Count > 0)
                {
                    FishBiteTheLine();
                }
                else
                {
                    // Spot lost, return
                    _playerController.FishingEnds();
                }
            }
        }

        private void DisableAllBaits()
        {
            for (int i = 0; i < _fishingBaitsTypes.Length; i++)
            {
                // Zeroing both velocities makes the next throw start from rest.
                _baitRigidbodies[i].velocity = Vector3.zero;
                _baitRigidbodies[i].angularVelocity = Vector3.zero;
                _fishingBaitsTypes[i].gameObject.SetActive(false);
                // Clears the sent flag, so the bait ignores triggers, and hides its fight effect.
                _baitHandlers[i].BaitSentToggle(false);
            }
        }
        
        public void StartFishing(ItemData item, Vector3 direction)
        {
            Debug.Log("Player is trying to fish...");
            _baitInWater = false;
            _itemAsFishingRod = item;
            _fishingDirection = direction;
            _fishingEnabled = true;
            _throwTimer = 3f;
            _timerToWaitForFish = Random.Range(_minWaitingToFish, _maxWaitingToFish);
            
            DisableAllBaits();
            _audioWhenThrow.Play();
            // The bait launches _throwDelayTime seconds later, 0.3 by default, after the throw
            // sound.
            Invoke(nameof(ThrowBait), _throwDelayTime);
        }

        private void ThrowBait()
        {
            // The rod's bait id picks which bait to throw and must be below the number of bait
            // types.
            var baitId = _itemAsFishingRod.GetFishingBaitId;
            var positionToSpawn = _baitPositionToSpawn.position;
            VfxSystem.Instance.CallVFx(VfxId.VFx_FishStarBubbles, positionToSpawn, Quaternion.identity);

            // Set position, rotation and handling new configuration
            _fishingBaitsTypes[baitId].gameObject.SetActive(true);
            _fishingBaitsTypes[baitId].position = positionToSpawn;
            _fishingBaitsTypes[baitId].rotation = _myTransform.rotation;
            // The body is made non-kinematic so the impulse acts on it. The impulse is (direction
            // + extra direction) × _baitThrowForce, 250 by default.
            _baitRigidbodies[baitId].isKinematic = false;
            
            // Apply force
            _baitRigidbodies[baitId].AddForce((_fishingDirection + _throwExtraDirection) * _baitThrowForce, 
                ForceMode.Impulse);
            
            // Set bait bool for handler scripts
            _baitHandlers[baitId].BaitSentToggle(true);
        }
        
        public void TouchWaterSuccess()
        {
            _baitInWater = true;
            // Going kinematic holds the bait still where it touched the water.
            _baitRigidbodies[_itemAsFishingRod.GetFishingBaitId].isKinematic = true;
            SearchFishingSpots();
        }

        private void SearchFishingSpots()
        {
            // SphereCastNonAlloc fills at most this buffer, so only 20 hits are read.
            RaycastHit[] fishSpotsArr = new RaycastHit[20];
            // Sweeps a sphere of radius _fishSpotSize from the fish-spot point along the throw
            // direction for _fishSpotDistance, hitting only the fish-spot layer.
            int amountOfSpotsHit = Physics.SphereCastNonAlloc(_fishSpotPosition.position, _fishSpotSize, 
                _fishingDirection, fishSpotsArr, _fishSpotDistance, _fishSpotLayer);

            for (int i = 0; i < amountOfSpotsHit; i++)
            {
                var interactionHandler = fishSpotsArr[i].transform.GetComponent<InteractionHandler>();
                // Skip if there is no fish
                if (interactionHandler.GetPropComponentFishSpot == null) continue;
                if (interactionHandler.GetPropComponentFishSpot.IsThereFishAvailable)
                {
                    // Only spots that currently have fish are added.
                    _propComponentFishSpots.Add(interactionHandler.GetPropComponentFishSpot);
                    Debug.Log("Fish spot hit: " + fishSpotsArr[i].collider.name);
                }
            }
        }

        private void FishBiteTheLine()
        {
            // The first hit window opens after a random wait.
            _fishingTimerToWaitToPress = Random.Range(_minTimerToWaitToPress, _maxTimerToWaitToPress);
            // The first spot gives the fish for the current season; its difficulty sets how fast
            // the bar drains.
            _fishItem = _propComponentFishSpots[0].GetFishFromSeason;
            // Starting at 50 puts the bar halfway between losing the fish (0) and catching it
            // (100).
            _barLosingFish = 50;
            _fightingFish = true;
            _playerHud.FishingWindowsToggle(true);
            _audioFishBite.Play();
            _baitHandlers[_itemAsFishingRod.GetFishingBaitId].FishBite();
            _playerController.FishingBiteTheLine();
        }

        private void FishingSuccess()
        {
            Debug.Log("Got a fish...");
            // The first spot, the one the fish came from, is marked as interacted.
            _propComponentFishSpots[0].SetAsInteracted();
            _playerController.FishingEnds();
            // Awards _xpPointsToFish, 5 by default, to the Fishing skill and adds one to the
            // fish-caught stat.
            _gameManager.PlayerAddXpPoints(_xpPointsToFish, SkillType.Fishing);
            _gameManager.PlayerAddNewStats(PlayerStat.FishCaught, 1);
        }
        
        public void EndsFishing()
        {
            Debug.Log("Fishing ended...");
            _fishingEnabled = false;
            _baitInWater = false;
            _fightingFish = false;
            _playerHud.FishingWindowsToggle(false);
            _audioWhenPullBack.Play();
            _fishItem = null;
            // Clearing the spots makes the next cast search from scratch.
            _propComponentFishSpots.Clear();
            DisableAllBaits();
        }
    }
}
