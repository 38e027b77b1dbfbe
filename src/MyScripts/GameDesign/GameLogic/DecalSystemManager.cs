/*
 * Singleton that pre-builds fixed-size pools of inactive decal objects, one pool for each sea
 * prefab and one for each water footstep prefab, all parented under _poolingParent. The GetDecal
 * methods hand out pool slots in round-robin order: each call moves and activates the current
 * slot, advances the slot index with wrap-around, and deactivates the slot now next in line. As a
 * result, a prefab never has all of its slots active at once, and each new request recycles the
 * oldest remaining decal.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class DecalSystemManager : JokerBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; later instances destroy their own GameObject
        /// before touching the pools.
        /// </summary>
        public static DecalSystemManager Instance { get; private set; }
        
        [Tooltip("Where all the pooling objects will go.")]
        [SerializeField] private Transform _poolingParent;

        [Header("======== SETUP")]
        [Tooltip("Number of objects to spawn per pool region.")]
        [SerializeField] private int _poolingDecalPoolSize = 30;

        [Header("======== SEA DECALS")] 
        [Tooltip("Prefabs for sea objects to spawn.")] [SerializeField]
        private GameObject[] _prefabsForSeaObjects;

        /// <summary>
        /// Index of the slot the next GetDecal_Sea call will use for each prefab; its length
        /// matches the prefab array.
        /// </summary>
        private int[] _seaLastPrefabOrder;
        /// <summary>
        /// Indexed as [prefab index, slot index], with a size of the prefab count times
        /// _poolingDecalPoolSize.
        /// </summary>
        private GameObject[,] _seaPoolingPrefabs;

        [Header("======== WATER FOOTSTEPS (not using)")] 
        [Tooltip("Prefabs for water vfx for any character and creatures.")] [SerializeField]
        private GameObject[] _prefabsForFootStepWater;

        private int[] _waterLastPrefabOrder;
        private GameObject[,] _waterPoolingPrefabs;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            // Pools exist only after this call, so the GetDecal methods cannot be used before this
            // object's Awake has run.
            SetupPoolingSystems();
        }

        private void SetupPoolingSystems()
        {
            // Sea system
            _seaPoolingPrefabs = new GameObject[_prefabsForSeaObjects.Length, _poolingDecalPoolSize];
            _seaLastPrefabOrder = new int[_prefabsForSeaObjects.Length];

            for (var i = 0; i < _prefabsForSeaObjects.Length; i++)
            {
                for (var j = 0; j < _poolingDecalPoolSize; j++)
                {
                    var thisObj = Instantiate(_prefabsForSeaObjects[i], _poolingParent);
                    thisObj.SetActive(false);
                    // Pooled objects wait inactive at the parent's origin until a GetDecal call
                    // moves them.
                    thisObj.transform.localPosition = Vector3.zero;

                    _seaPoolingPrefabs[i, j] = thisObj;
                }
            }

            // Water system
            _waterPoolingPrefabs = new GameObject[_prefabsForFootStepWater.Length, _poolingDecalPoolSize];
            _waterLastPrefabOrder = new int[_prefabsForFootStepWater.Length];

            for (var i = 0; i < _prefabsForFootStepWater.Length; i++)
            {
                for (var j = 0; j < _poolingDecalPoolSize; j++)
                {
                    var thisObj = Instantiate(_prefabsForFootStepWater[i], _poolingParent);
                    thisObj.SetActive(false);
                    thisObj.transform.localPosition = Vector3.zero;

                    _waterPoolingPrefabs[i, j] = thisObj;
                }
            }
        }

        /// <summary>
        /// objId must be a valid index into _prefabsForSeaObjects. The returned object stays active
        /// until later calls cycle back to its slot.
        /// </summary>
        public GameObject GetDecal_Sea(int objId, Vector3 pos, Quaternion rot)
        {
            _seaPoolingPrefabs[objId, _seaLastPrefabOrder[objId]].transform.position = pos;
            _seaPoolingPrefabs[objId, _seaLastPrefabOrder[objId]].transform.rotation = rot;
            _seaPoolingPrefabs[objId, _seaLastPrefabOrder[objId]].SetActive(true);

            var thisOne = _seaPoolingPrefabs[objId, _seaLastPrefabOrder[objId]];

            // With 30 slots: handing out slot 29 wraps the index to 0, and slot 0 is then
            // deactivated. This keeps at most 29 sea decals of one prefab visible.
            _seaLastPrefabOrder[objId]++;
            if (_seaLastPrefabOrder[objId] >= _poolingDecalPoolSize)
            {
                _seaLastPrefabOrder[objId] = 0;
            }

            _seaPoolingPrefabs[objId, _seaLastPrefabOrder[objId]].SetActive(false);

            return thisOne;
        }

        /// <summary>
        /// Same round-robin scheme as GetDecal_Sea, but over the water footstep pools; objId
        /// indexes _prefabsForFootStepWater.
        /// </summary>
        public GameObject GetDecal_WaterVfx(int objId, Vector3 pos, Quaternion rot)
        {
            _waterPoolingPrefabs[objId, _waterLastPrefabOrder[objId]].transform.position = pos;
            _waterPoolingPrefabs[objId, _waterLastPrefabOrder[objId]].transform.rotation = rot;
            _waterPoolingPrefabs[objId, _waterLastPrefabOrder[objId]].SetActive(true);

            var thisOne = _waterPoolingPrefabs[objId, _waterLastPrefabOrder[objId]];

            _waterLastPrefabOrder[objId]++;
            if (_waterLastPrefabOrder[objId] >= _poolingDecalPoolSize)
            {
                _waterLastPrefabOrder[objId] = 0;
            }

            _waterPoolingPrefabs[objId, _waterLastPrefabOrder[objId]].SetActive(false);

            return thisOne;
        }
    }
}
