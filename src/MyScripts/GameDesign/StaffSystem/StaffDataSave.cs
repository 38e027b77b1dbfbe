/*
 * Serializable record of one hired staff member as kept in the world save: unique id, name,
 * gender, job type, hair and beard ids, home prop and shop prop. Unity serializes the private
 * fields, and code reads them through Get properties and writes them through separate write-only
 * Set properties. StaffController matches GetUniqueId against event ids and uses GetPropHouseId to
 * find the NPC's home.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.StaffSystem
{
    [System.Serializable]
    public class StaffDataSave
    {
        [SerializeField] private int _uniqueId;
        [SerializeField] private string _staffName;
        [SerializeField] private int _gender;

        [SerializeField] private StaffType _staffType;
        [SerializeField] private int _hairId;
        [SerializeField] private int _beardId;

        [SerializeField] private int _propHouseId;
        [SerializeField] private int _shopPropId;

        /// <summary>
        /// Defaults for a new record: -1 marks an unassigned unique id, house prop and shop prop,
        /// and the type starts as Housekeeper.
        /// </summary>
        public StaffDataSave()
        {
            _uniqueId = -1;
            _staffName = "Staff";
            _staffType = StaffType.Housekeeper;
            _gender = 0;
            _hairId = 0;
            _beardId = 0;
            _propHouseId = -1;
            _shopPropId = -1;
        }

        // ========
        public int GetUniqueId { get => _uniqueId; }
        public string GetStaffName { get => _staffName; }
        public int GetGender { get => _gender; }
        public StaffType GetStaffType { get => _staffType; }
        public int GetHairId { get => _hairId; }
        public int GetBeardId { get => _beardId; }

        public int GetPropHouseId { get => _propHouseId; }
        public int GetShopPropId { get => _shopPropId; }

        /// <summary>
        /// Write-only setters paired with the getters above, so reads and writes go through
        /// differently named members.
        /// </summary>
        public int SetUniqueId { set => _uniqueId = value; }
        public string SetStaffName { set => _staffName = value;}
        public int SetGender { set => _gender = value; }
        public StaffType SetStaffType { set => _staffType = value; }
        public int SetHairId { set => _hairId = value;}
        public int SetBeardId { set => _beardId = value; }
        public int SetPropHouseId { set => _propHouseId = value; }
        public int SetShopPropId { set => _shopPropId = value; }
    }
}
