/*
 * Syncs a dropped item over Photon. On spawn, Start reads the photonView instantiation data to set
 * the item's resistance, data and drop state on its PropComponentItem. After that the owner
 * streams the position while sync is on, and other clients ease toward it every frame. The class
 * also holds a collect-available flag that other code reads and writes through two properties.
 */
using Photon.Pun;
using UnityEngine;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;

namespace MyScripts.Multiplayer
{
    public class MultiplayerHelperItem : MultiplayerHelperBase, IPunObservable
    {
        [Header("======== SETTINGS")]
        [Tooltip("Component for this helper class.")]
        [SerializeField] private PropComponentItem _propComponentItem;
        
        [Tooltip("Tells the game this item is ready to get collected, we need to wait the online to sync.")]  
        [SerializeField] [Utilities.ReadOnly]
        private bool _collectAvailable;
        
        [Tooltip("Is sync enabled?")]  
        [SerializeField] [Utilities.ReadOnly]
        private bool _syncEnabled;
        
        private Transform _myTransform;
        private Vector3 _syncPosition;

        private void Start()
        {
            _myTransform = GetComponent<Transform>();
            if (!IsOnline)
                return;
            
            GetReferences();
            GetInstanceData();
            // Seeded with the current position so that, until the first packet arrives, the lerp
            // keeps the item where it is instead of pulling it toward the origin.
            _syncPosition = transform.position;
        }
        
        private void Update()
        {
            FixLagPosition();
        }

        void GetReferences()
        {
            if(_propComponentItem == null)
                _propComponentItem = GetComponent<PropComponentItem>();
        }

        void GetInstanceData()
        {
            // Expected layout: [0] item id (int), [1] resistance (float), [2] int, [3] bool, [4]
            // Vector3. The last three go to DropItem in the order 2, 4, 3. A value of the wrong
            // type throws InvalidCastException at its cast.
            object[] instanceData = photonView.InstantiationData;
            ItemData iData = ItemManager.Instance.GetItemDataById((int)instanceData[0]);
            
            // Resistance and item data are set before DropItem runs.
            _propComponentItem.SetResistanceLeft((float)instanceData[1]);
            _propComponentItem.SetItemData(iData);
            _propComponentItem.DropItem((int)instanceData[2], (Vector3)instanceData[4], (bool)instanceData[3]);
        }

        public bool GetCollectAvailable => _collectAvailable;
        public bool SetCollectAvailable { set => _collectAvailable = value; }

        private void FixLagPosition()
        {
            if (!IsOnline) return;
            if (IsMine) return;
            _myTransform.position = Vector3.Lerp(_myTransform.position, _syncPosition, Time.deltaTime * 10f);
        }
        public void SyncEnabled(bool sync) { _syncEnabled = sync; }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Only the writer checks _syncEnabled; readers always take the position.
            if (stream.IsWriting)
            {
                if (!_syncEnabled) return;
                stream.SendNext(_myTransform.position);
            }
            else if (stream.IsReading)
            {
                _syncPosition = (Vector3)stream.ReceiveNext();
            }
        }
    }
}
