/*
 * Plays footstep and landing sounds matched to the surface under the character. Update runs
 * HandleCheckGround, which counts down the spawn and repeat-guard timers. When currentCheckTimer
 * is not positive, it raycasts 2 units down on groundLayersToStep to record the GroundType hit.
 * With simulateSfx on, it also fires PlayFootstep on its own timer. PlayFootstep and PlayLanding
 * turn the recorded ground into an index into groundAudio, reading the terrain texture through
 * TerrainGetTexturePos on terrain. They then play the clip at a random pitch between 0.8 and 1.2.
 */
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.Characters
{
    /*
     * Handle step sound and groud detection.
     * It's possible to read the terrain textures directly, that's why TerrainGetTexturePos script need to be attached.
     */
    public class CharacterFootSteps : JokerBehaviour
    {
        [Header("======== SIMULATE")]
        [Tooltip("Simulate without the real steps (it will not sync with steps)")]
        [SerializeField] private bool simulateSfx;
        
        [Tooltip("How fast should play step sfx?")]
        [SerializeField] private float stepTimerSimulation = 0.5f;
        
        [Header("======== DATA")]
        [Tooltip("What is considered a ground layer?")]
        [SerializeField] private LayerMask groundLayersToStep = 0;
        
        [Tooltip("Check where the character is stepping (do not use lower than 0.5f cause of performance).")]
        [SerializeField] private float checkTimer = 0.5f;
        
        /// <summary>
        /// Indexed both by SceneGroundType values and by terrain ids from TerrainGetTexturePos,
        /// including the winter snow id, so it must cover every index those can produce.
        /// </summary>
        [Tooltip("Get the order for the clips on enum SceneGroundType, from GameConstants script.")]
        [SerializeField] private GroundTypeAudio[] groundAudio = null;
        
        /// <summary>
        /// While this guard runs, non-simulated footstep calls are dropped.
        /// </summary>
        [Tooltip("This is needed because animation events can play twice if using Blend Tree animations calls.")]
        [SerializeField] private float minimalTimerForNextSfx = 0.3f;
        [SerializeField] private AudioSource footstepAudioSource = null;
        [SerializeField] private AudioSource jumpLandAudioSource = null;
        [SerializeField] private CharacterHandler characterSystem = null;
        [SerializeField] private TerrainGetTexturePos terrainData = null;
        
        [Header("======== DEBUG")]
        [SerializeField, ReadOnly] private float currentCheckTimer;
        [SerializeField, ReadOnly] private GroundType lastGroundRecorded;
        [SerializeField, ReadOnly] private float currentMinTimerForSfx;
        [SerializeField, ReadOnly] private int lastStepId;
        
        
        /// <summary>
        /// Counted down only in HandleCheckGround, so it does not decrease while the character is
        /// driving.
        /// </summary>
        private float waitSpawnTimer = 1; //[C] wait timer to avoid issues when character just spawn in the scene
        private Transform myTransform;
        private GameManager _gameManager;
        private float simulateStepTimer;

        private void Start()
        {
            _gameManager = GameManager.Instance;
            myTransform = GetComponent<Transform>();
        }

        private void Update()
        {
            HandleCheckGround();
        }

        private void HandleCheckGround()
        {
            // While driving, no timers advance and the ground is not refreshed.
            if (characterSystem.IsDriving)
            {
                return;
            }
            if (waitSpawnTimer > 0)
            {
                waitSpawnTimer -= Time.deltaTime;
            }
            if (currentMinTimerForSfx > 0)
            {
                currentMinTimerForSfx -= Time.deltaTime;
            }
            // While this is positive, the frame only counts it down, refilling it from checkTimer
            // when it runs out. It then returns before the raycast and the simulated steps.
            if (currentCheckTimer > 0)
            {
                currentCheckTimer -= Time.deltaTime;
                if (currentCheckTimer <= 0)
                {
                    currentCheckTimer = checkTimer;
                }
                return;
            }
            // Multiplying up by -1 points the ray straight down. Ground more than 2 units below is
            // not detected, and lastGroundRecorded keeps its previous value.
            if (Physics.Raycast(myTransform.position, Vector3.up * -1, out RaycastHit hit, 2f, groundLayersToStep))
            {
                Debug.DrawRay(myTransform.position, -1 * hit.distance * Vector3.up, Color.green);
                // A hit object without a GroundType records null, which makes both play methods
                // return early.
                lastGroundRecorded = hit.transform.GetComponent<GroundType>();
            }
            if (simulateSfx && characterSystem.IsMoving && !characterSystem.IsFalling)
            {
                simulateStepTimer -= Time.deltaTime;
                if (simulateStepTimer <= 0)
                {
                    // Running halves the interval, so the default 0.5 s becomes 0.25 s between
                    // steps.
                    simulateStepTimer = characterSystem.IsRunning ? stepTimerSimulation / 2 : stepTimerSimulation;
                    PlayFootstep();
                }
            }
        }

        /// <summary>
        /// Public so outside callers such as animation events can trigger a step. In simulated
        /// mode, the repeat guard and spawn wait are bypassed, but the character must be moving and
        /// standing on recorded ground.
        /// </summary>
        public void PlayFootstep()
        {
            if (!simulateSfx)
            {
                if (currentMinTimerForSfx > 0 || waitSpawnTimer > 0)
                {
                    return;
                }
            }
            
            if (!characterSystem.IsMoving || lastGroundRecorded == null)
            {
                return;
            }
            // Restarts the repeat guard so a second event within minimalTimerForNextSfx is
            // ignored.
            currentMinTimerForSfx = minimalTimerForNextSfx;

            if (lastGroundRecorded.GetGroundType == SceneGroundType.Terrain)
            {
                lastStepId = terrainData.GetTerrainAtPosition(myTransform.position);
                if (_gameManager != null)
                {
                    // In winter, beach, path and grass terrain play the snow step instead.
                    if (GameManager.Instance.GetCurrentSeason == Season.Winter)
                    {
                        if (lastStepId == (int)SceneTerrainType.Beach ||
                            lastStepId == (int)SceneTerrainType.Path ||
                            lastStepId == (int)SceneTerrainType.NormalGrass ||
                            lastStepId == (int)SceneTerrainType.TallGrass)
                        {
                            lastStepId = (int)SceneTerrainType.Snow;
                        }
                    }
                }
            }
            else
            {
                // Non-terrain ground uses its own ground type value directly as the groundAudio
                // index.
                lastStepId = (int)lastGroundRecorded.groundType;
            }
            footstepAudioSource.clip = groundAudio[lastStepId].footStep;

            //randomize the pitch (optional)
            footstepAudioSource.pitch = Random.Range(0.8f, 1.2f);

            //play the clip
            footstepAudioSource.Play();
        }

        /// <summary>
        /// Unlike PlayFootstep, this plays whether or not the character is moving, ignores the
        /// repeat guard and applies no winter substitution.
        /// </summary>
        public void PlayLanding()
        {
            if (lastGroundRecorded == null || waitSpawnTimer > 0)
            {
                return;
            }
            if (lastGroundRecorded.GetGroundType == SceneGroundType.Terrain)
            {
                lastStepId = terrainData.GetTerrainAtPosition(myTransform.position);
            }
            else
            {
                lastStepId = (int)lastGroundRecorded.groundType;
            }
            jumpLandAudioSource.clip = groundAudio[lastStepId].fallLand;
            jumpLandAudioSource.pitch = Random.Range(0.8f, 1.2f);
            jumpLandAudioSource.Play();
        }
    }
}
