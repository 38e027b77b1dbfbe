/*
 * Keeps fixed-size pools of pre-instantiated effect objects, one row per prefab, and reuses their
 * slots round-robin. Awake keeps one instance reachable through Instance, and Start builds the
 * pools. Both CallVFx and CallByGroundType index arrays created in Start, so calling them earlier
 * fails. Each call moves and activates the current slot, advances that row's cursor with
 * wraparound, and deactivates the next slot. In a multiplayer match, a call with castOnline set is
 * also forwarded to the match, with a flag telling the other side which pool the index refers to.
 */
using MyScripts.GameCore;
using MyScripts.Multiplayer;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class VfxSystem : JokerBehaviour
    {
        public static VfxSystem Instance { get; private set; }
        
        [Tooltip("Where all the pooling objects will go.")]
        [SerializeField] private Transform poolingParent;
        
        [Header("======== Pooling Setup")]
        [SerializeField] private int poolingSize = 10;
        
        [Header("======== Types of VFX")]
        [Tooltip("Collecting items, spawning items, etc.")]
        [SerializeField] private GameObject[] vfxPrefabs;
        [Tooltip("Hit FX by ground types (check order on enum SceneGroundType.")]
        [SerializeField] private GameObject[] vfxGroundTypePrefabs;
        
        private int[] lastVfxPoolId;
        private int[] lastVfxGroundPoolId;

        [Header("======== MULTIPLAYER")]
        [Tooltip("Script for multiplayer match")]
        [SerializeField] private MultiplayerMatch _multiplayerMatch;
        
        private GameObject[,] poolingVfx;
        private GameObject[,] poolingGroundType;
        
        private void Awake()
        {
            // A second copy destroys its whole GameObject and returns, so the first instance stays
            // in Instance.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        private void Start()
        {
            SetupPoolingSystems();
        }

        private void SetupPoolingSystems()
        {
            // Rows follow prefab order and columns are slots, so vfxOrder in CallVFx is an index
            // into vfxPrefabs.
            poolingVfx = new GameObject[vfxPrefabs.Length, poolingSize];
            poolingGroundType = new GameObject[vfxGroundTypePrefabs.Length, poolingSize];
            // The cursor arrays start at zero, so the first call for a row uses slot 0.
            lastVfxPoolId = new int[vfxPrefabs.Length];
            lastVfxGroundPoolId = new int[vfxGroundTypePrefabs.Length];

            for (int i = 0; i < vfxPrefabs.Length; i++)
            {
                for (int j = 0; j < poolingSize; j++)
                {
                    // Every object is parented under poolingParent and starts inactive at that
                    // parent's origin until a call places it.
                    GameObject g = Instantiate(vfxPrefabs[i], poolingParent);
                    g.SetActive(false);
                    g.transform.localPosition = Vector3.zero;
                    poolingVfx[i, j] = g;
                }
            }
            
            for (int i = 0; i < vfxGroundTypePrefabs.Length; i++)
            {
                for (int j = 0; j < poolingSize; j++)
                {
                    GameObject g = Instantiate(vfxGroundTypePrefabs[i], poolingParent);
                    g.SetActive(false);
                    g.transform.localPosition = Vector3.zero;
                    poolingGroundType[i, j] = g;
                }
            }
        }

        /// <summary>
        /// This overload uses no rotation and never sends online, because castOnline keeps its
        /// false default.
        /// </summary>
        public void CallVFx(int vfxOrder, Vector3 pos) => CallVFx(vfxOrder, pos, Quaternion.identity);

        public void CallVFx(int vfxOrder, Vector3 pos, Quaternion rot, bool castOnline = false)
        {
            poolingVfx[vfxOrder, lastVfxPoolId[vfxOrder]].transform.position = pos;
            poolingVfx[vfxOrder, lastVfxPoolId[vfxOrder]].transform.rotation = rot;
            poolingVfx[vfxOrder, lastVfxPoolId[vfxOrder]].SetActive(true);
            
            // With poolingSize 10, the cursor goes from 9 to 10, is reset to 0, and the next call
            // reuses slot 0.
            lastVfxPoolId[vfxOrder]++;
            
            if (lastVfxPoolId[vfxOrder] >= poolingSize)
            {
                lastVfxPoolId[vfxOrder] = 0;
            }
            
            // Turning off the upcoming slot in advance means its next SetActive(true) re-enables
            // it and starts the effect again. It also cuts short that slot's effect if it is still
            // playing, so at most poolingSize - 1 effects per row stay visible.
            poolingVfx[vfxOrder, lastVfxPoolId[vfxOrder]].SetActive(false);

            if (IsMultiplayer)
            {
                if (castOnline)
                {
                    // The false flag marks vfxOrder as an index into the general prefab pool.
                    _multiplayerMatch.Send_CreateVfx(false, vfxOrder, pos, rot);
                }
            }
        }
        
        public void CallByGroundType(SceneGroundType vfxByGround, Vector3 pos, Quaternion rot, bool castOnline = false)
        {
            // The enum's integer value is used as the row index, so vfxGroundTypePrefabs must be
            // ordered to match SceneGroundType.
            int i = (int)vfxByGround;
            poolingGroundType[i, lastVfxGroundPoolId[i]].transform.position = pos;
            poolingGroundType[i, lastVfxGroundPoolId[i]].transform.rotation = rot;
            poolingGroundType[i, lastVfxGroundPoolId[i]].SetActive(true);
            
            lastVfxGroundPoolId[i]++;

            if (lastVfxGroundPoolId[i] >= poolingSize)
            {
                lastVfxGroundPoolId[i] = 0;
            }
            
            poolingGroundType[i, lastVfxGroundPoolId[i]].SetActive(false);
            
            if (IsMultiplayer)
            {
                if (castOnline)
                {
                    // The true flag marks the index as a ground-type row rather than a general
                    // effect.
                    _multiplayerMatch.Send_CreateVfx(true, i, pos, rot);
                }
            }
        }
    }
}
