/*
 * Scatters pooled sea decals inside this object's volume when the player's current world scene
 * point matches this region. Spawning runs on every sub-map load, and also on Start when the debug
 * flag is set. Each decal comes from DecalSystemManager and is then dropped onto the first surface
 * below it in the chosen layers.
 */
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class DecalRegionHandler : JokerBehaviour
    {
        [Header("======== DEBUG")]
        [Tooltip("Spawn on start (for debug only or main menu).")]
        [SerializeField] private bool _spawnOnStart;

        [Tooltip("Is the player inside this region?")]
        [SerializeField] private WorldScenesAndPoints _decalRegion;

        [Tooltip("Check the amount and type of decals in the number of prefabs at DecalRegionHandler.")]
        [SerializeField] private int[] _typesOfDecalsToSpawn;

        [Header("======== SETUP")] 
        [Tooltip("Max quantity of objects to spawn.")] [SerializeField] private int _maxQtyToSpawn = 2;
        
        [Tooltip("Layers to send the objects when they spawn/move.")]
        [SerializeField] private LayerMask _layersToSendObjsTo;

        [Tooltip("Is the player inside the range?")] [ReadOnly] [SerializeField]
        private bool isTrackingPlayer;

        private void Start()
        {
            // Without the debug flag, spawning waits for the sub-map load event.
            if (!_spawnOnStart)
            {
                return;
            }
            
            OnMapLoadCheckRegions();
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so a disabled handler does not react to
            // map loads.
            GameManager.OnSubMapLoaded += OnMapLoadCheckRegions;
        }

        private void OnDisable()
        {
            GameManager.OnSubMapLoaded -= OnMapLoadCheckRegions;
        }

        private void OnMapLoadCheckRegions()
        {
            // If it is not debug, we will just like normal..
            if (!_spawnOnStart)
            {
                // Tracks the player only when the last world scene point reported by GameManager
                // equals this region.
                isTrackingPlayer = _decalRegion == GameManager.Instance.GetLastWorldScenePoint;
            }
            else // If it is debug, we will just spawn decals!
            {
                isTrackingPlayer = true;
            }


            // Check to see if the player is here...
            if (isTrackingPlayer)
            {
                // Spawn a random amount of each decal...
                for (var i = 0; i < _typesOfDecalsToSpawn.Length; i++)
                {
                    // Requests _maxQtyToSpawn decals per listed type, so 3 types with the default
                    // of 2 make 6 requests.
                    for (var j = 0; j < _maxQtyToSpawn; j++)
                    {
                        // Generates the random region position...
                        var randomPosition =
                            new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                        // Components drawn in [-1, 1] and halved give [-0.5, 0.5] in local space:
                        // a point inside the unit cube around this transform, scaled by its scale.
                        randomPosition = transform.TransformPoint(randomPosition * 0.5f);

                        // Each entry in _typesOfDecalsToSpawn is used as an index into
                        // DecalSystemManager's sea prefab array.
                        var thisObject = DecalSystemManager.Instance.GetDecal_Sea(_typesOfDecalsToSpawn[i],
                            randomPosition, Quaternion.Euler(0, Random.Range(0, 360), 0));
                        // The decal is only turned around Y, so its negated up axis points
                        // straight down. With no hit it stays at the random point.
                        if (Physics.Raycast(randomPosition, thisObject.transform.TransformDirection(Vector3.up) * -1,
                            out RaycastHit hit, Mathf.Infinity, _layersToSendObjsTo))
                        {
                            Debug.DrawRay(randomPosition,
                                thisObject.transform.TransformDirection(Vector3.forward) * hit.distance, Color.yellow);
                            thisObject.transform.position = hit.point;
                        }
                    }
                }
            }
        }
    }
}
