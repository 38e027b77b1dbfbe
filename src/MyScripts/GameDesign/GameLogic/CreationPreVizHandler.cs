/*
 * Decides whether a build preview can be placed where it currently stands, and tints its meshes to
 * match. Start turns every child collider into a trigger and paints all materials with the
 * unavailable material. After that, OnTriggerEnter and OnTriggerExit keep collidedProps, the list
 * of overlapping colliders that block building, filtered differently in terrain-only, interior and
 * exterior mode. Check_NormalBuild combines three things: whether that list is empty, the
 * ground-trigger result from CheckBuildByTrigger, and, for aquatic traps, whether the preview
 * overlaps an aquatic trap position. It then repaints the preview and reports the result to the
 * parent GameManager.
 */
using System;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.Tutorial;
using MyScripts.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.GameLogic
{
    public class CreationPreVizHandler : JokerBehaviour
    {
        [Header("======== SETUP")] [SerializeField]
        private bool _enableDebug;

        [SerializeField] private Material buildAvailable;
        [SerializeField] private Material buildUnavailable;

        [Tooltip("Can only build on natural terrain.")] [SerializeField]
        private bool canOnlyBuildOnTerrain;

        [Header("======== PLAYER ISLAND")] 
        [ReadOnly] [SerializeField]
        private List<Collider> collidedProps;

        [ReadOnly] [SerializeField]
        private MeshRenderer[] renderers;

        [Header("======== USE TRIGGERS")]
        [Tooltip("Triggers will detect if all triggers are in a given layer.")]
        [SerializeField] private BuildingTouchingGround[] _triggersToCheck;

        /// <summary>
        /// Stays false until Check_NormalBuild finds no triggers configured or CheckBuildByTrigger
        /// finds every trigger touching. With triggers configured, the preview cannot be built
        /// until CheckBuildByTrigger has run.
        /// </summary>
        [Tooltip("Is all good with the triggers, in case it is using?")] [ReadOnly]
        [SerializeField] private bool _canBuildFromTrigger;
        [ReadOnly] [SerializeField] private bool _buildPossible;

        [Header("======== BUILDS NEAR WATER")]
        [SerializeField] private bool _isAquaticTrap;
        /// <summary>
        /// Set when the preview enters an object named AquaticTrap_Position and cleared when it
        /// leaves one; aquatic traps need it true to build.
        /// </summary>
        [ReadOnly] [SerializeField] private bool _collidedWithAquatic;

        private GameManager gameManager;

        [Header("======== BUG FIX")] 
        [Tooltip("Using this one to avoid collision conflicts with props that has colliders below ground, so it is " +
                 "conflicting with the water collider. Instead of changing all of it (some cannot be changed now, " +
                 "like fences), we will do this check!")] 
        [ReadOnly] [SerializeField] private float _terrainBaseHeight = 5.9f;

        /// <summary>
        /// _buildBlock and _touchGround are matched as substrings of collider names, while the
        /// water and aquatic trap names must match exactly.
        /// </summary>
        private const string _buildBlock = "BuildBlock";
        private const string _touchGround = "TouchGround";
        private const string _waterPropInScene = "Water_Lake";
        private const string _aquaticTrapPosition = "AquaticTrap_Position";

        private void OnEnable()
        {
            // Only resets the flag; the materials are not repainted until the next trigger event
            // or check.
            _buildPossible = true;
        }

        private void OnDisable()
        {
            // Clears blockers from the previous placement so the next enable starts with an empty
            // list.
            collidedProps = new List<Collider>();
        }

        private void Start()
        {
            // Add options to ignore colliders as tutorial...
            var trigger = GetComponentInChildren<TutorialSystemTrigger>();
            if (trigger != null)
            {
                Debug.Log("Found tutorial system trigger, destroying!");
                // Only the first TutorialSystemTrigger found among the children is removed,
                // together with its whole GameObject.
                Destroy(trigger.gameObject);
            }

            // Check_NormalBuild calls this without a null check, so the preview must sit under an
            // object that has a GameManager.
            gameManager = GetComponentInParent<GameManager>();

            renderers = GetComponentsInChildren<MeshRenderer>();
            var colliders = GetComponentsInChildren<Collider>();

            foreach (var thisCollider in colliders)
            {
                // Trigger colliders report overlaps through OnTriggerEnter and OnTriggerExit
                // instead of pushing against other physics bodies, which is what the blocker
                // tracking relies on.
                thisCollider.isTrigger = true;
            }

            _buildPossible = true;
            collidedProps = new List<Collider>();

            for (var k = 0; k < renderers.Length; k++)
            {
                if (renderers[k] == null)
                {
                    continue;
                }

                // Renderer.materials returns a new array, so the replacements below only take
                // effect once the array is assigned back.
                var materials = renderers[k].materials;
                for (var i = 0; i < materials.Length; i++)
                {
                    // The preview starts in the unavailable look until the first trigger event
                    // runs Check_NormalBuild.
                    materials[i] = buildUnavailable;
                }

                renderers[k].materials = materials;
            }
        }

        /// <summary>
        /// If a prop, exit.If self, exit.If region / ground, exit. If water, exit.
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerEnter(Collider other)
        {
            if (_enableDebug)
            {
                Debug.Log("========== ENTERING TRIGGER...");
            }

            // This should be out of the nots...
            if (other.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                if (_enableDebug)
                {
                    Debug.Log("EXITING, SAME INSTANCE ID...");
                }

                return;
            }

            // A collider already in the list skips all filtering, but the build state is still
            // re-evaluated at the end.
            if (!collidedProps.Contains(other))
            {
                if (_enableDebug)
                {
                    Debug.Log("New collision found..." + other.name);
                }

                // Terrain-only mode takes priority over the interior check, so such props use
                // these rules even when the current region is InteriorEnabled.
                if (canOnlyBuildOnTerrain)
                {
                    // WITH CHECKS for Terrain
                    if (!other.CompareTag("Poi") &&
                        !other.CompareTag("BuildConnection") &&
                        !other.CompareTag("SpawnPoint") &&
                        !other.CompareTag("Terrain") && !other.name.Contains(_buildBlock) &&
                        !other.name.Contains(_touchGround))
                    {
                        // This return skips Check_NormalBuild, so the preview keeps its previous
                        // state when the water collider enters.
                        if (transform.position.y >= _terrainBaseHeight && other.gameObject.name == _waterPropInScene)
                        {
                            if (_enableDebug)
                            {
                                Debug.Log("Collided with water, ignoring collision!");
                            }

                            return;
                        }

                        if (_enableDebug)
                        {
                            Debug.Log("Collided with a prop from terrain: " + other.name);
                        }

                        // For an aquatic trap the trap position marks a valid spot instead of a
                        // blocker. For other props in terrain mode it falls through below and is
                        // added as a blocker.
                        if (_isAquaticTrap && other.name == _aquaticTrapPosition)
                        {
                            if (_enableDebug)
                            {
                                Debug.Log("It is aquatic");
                            }

                            _collidedWithAquatic = true;

                            Check_NormalBuild();
                            return;
                        }

                        if (_enableDebug)
                        {
                            Debug.Log("Adding as normal collision...");
                        }

                        collidedProps.Add(other);
                    }
                }
                else if (GameManager.Instance.GetCreationRegion == CreationRegion.InteriorEnabled)
                {
                    // WITH CHECKS for Interior
                    if (!other.CompareTag("InteriorGround") &&
                        !other.CompareTag("Poi") &&
                        !other.CompareTag("BuildConnection") &&
                        !other.CompareTag("SpawnPoint") &&
                        !other.CompareTag("Terrain")
                       )
                    {
                        if (_enableDebug)
                        {
                            Debug.Log("Collided with a prop from interior: " + other.name);
                        }

                        collidedProps.Add(other);
                    }
                }
                else
                {
                    // NORMAL CHECKS
                    if (!other.CompareTag("PropGround") &&
                        !other.CompareTag("Poi") &&
                        !other.CompareTag("BuildConnection") &&
                        !other.CompareTag("SpawnPoint") &&
                        !other.CompareTag("Terrain")
                       )
                    {
                        if (transform.position.y >= _terrainBaseHeight && other.gameObject.name == _waterPropInScene)
                        {
                            if (_enableDebug)
                            {
                                Debug.Log("Collided with water, ignoring collision!");
                            }

                            return;
                        }

                        if (_enableDebug)
                        {
                            Debug.Log("Collided with a prop from exterior: " + other.name);
                        }

                        collidedProps.Add(other);
                    }
                }
            }

            // Runs for every entering collider other than the preview itself, including ignored
            // tags, unless one of the water or aquatic returns above was taken.
            Check_NormalBuild();
        }

        private void OnTriggerExit(Collider other)
        {
            if (_enableDebug)
            {
                Debug.Log("========== EXITING TRIGGER...");
            }

            // This needs to be out first!
            if (other.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                if (_enableDebug)
                {
                    Debug.Log("EXITING EXIT, SAME INSTANCE ID...");
                }

                return;
            }

            // Cleared by name alone, whether or not this prop is an aquatic trap.
            if (other.name == _aquaticTrapPosition)
            {
                _collidedWithAquatic = false;
            }

            if (_enableDebug)
            {
                Debug.Log("_collidedWithAquatic: " + _collidedWithAquatic);
            }

            // Colliders that were filtered out on entry are not in the list, so their exit only
            // triggers the re-evaluation below.
            if (collidedProps.Contains(other))
            {
                if (_enableDebug)
                {
                    Debug.Log("Removed collider...");
                }

                collidedProps.Remove(other);
            }

            Check_NormalBuild();
        }

        private void Check_NormalBuild()
        {
            // Check if can build based on triggers...
            if (_triggersToCheck.Length == 0)
            {
                if (_enableDebug)
                {
                    Debug.Log("_canBuildFromTrigger: OK");
                }
                _canBuildFromTrigger = true;
            }
            
            if (_enableDebug)
            {
                Debug.Log("collidedProps.Count: " + collidedProps.Count +
                          ", _canBuildFromTrigger: " + _canBuildFromTrigger +
                          ", _collidedWithAquatic: " + _collidedWithAquatic);
            }

            if (_isAquaticTrap)
            {
                // Example: an aquatic trap with no blockers and triggers satisfied, but not over
                // an AquaticTrap_Position, still evaluates to false.
                BuildPossibleToggle(collidedProps.Count <= 0 && _canBuildFromTrigger && _collidedWithAquatic);
            }
            else
            {
                BuildPossibleToggle(collidedProps.Count <= 0 && _canBuildFromTrigger);
            }

            // The GameManager is told the result on every evaluation, not only when it changes.
            gameManager.CreationPositionToBuildToggle(_buildPossible);
        }

        /// <summary>
        /// Stores the result and replaces every material slot of every cached renderer with either
        /// the available or the unavailable material; renderers destroyed since Start are skipped.
        /// </summary>
        private void BuildPossibleToggle(bool toggle)
        {
            _buildPossible = toggle;

            if (_enableDebug)
            {
                Debug.Log("_buildPossible: " + _buildPossible);
            }

            if (_buildPossible)
            {
                for (var i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null)
                    {
                        continue;
                    }

                    var materials = renderers[i].materials;
                    for (var j = 0; j < materials.Length; j++)
                    {
                        materials[j] = buildAvailable;
                    }

                    renderers[i].materials = materials;
                }
            }
            else
            {
                for (var i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null)
                    {
                        continue;
                    }

                    var materials = renderers[i].materials;
                    for (var j = 0; j < materials.Length; j++)
                    {
                        materials[j] = buildUnavailable;
                    }

                    renderers[i].materials = materials;
                }
            }
        }

        /// <summary>
        /// Recomputes the ground-trigger condition as an AND over all configured triggers, then
        /// re-runs the full evaluation. A single trigger that is not touching makes it false; an
        /// empty array leaves it true.
        /// </summary>
        public void CheckBuildByTrigger()
        {
            _canBuildFromTrigger = true;

            if (_enableDebug)
            {
                Debug.Log("_canBuildFromTrigger: " + _canBuildFromTrigger);
            }

            for (var i = 0; i < _triggersToCheck.Length; i++)
            {
                if (!_triggersToCheck[i].IsTouching)
                {
                    _canBuildFromTrigger = false;
                }
            }

            if (_enableDebug)
            {
                Debug.Log("After _triggersToCheck, _canBuildFromTrigger: " + _canBuildFromTrigger);
            }

            Check_NormalBuild();
        }
    }
}
