/*
 * Holds one vehicle's settings as an asset edited in the Inspector. Each field is read only
 * through its getter, so game code reads these values but can't change them.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Vehicles
{
    /// <summary>
    /// A vehicle that can be bought or built: its type, name, stats, price, picture and prefab.
    /// </summary>
    public class VehicleData : ScriptableObject
    {
        [Header("======== SETUP")]
        [SerializeField] private VehicleType _vehicleType;
        /// <summary>
        /// For other vehicle types this value is not meant to be used.
        /// </summary>
        [Tooltip("The ID in the boat data array. USED FOR BOATS ONLY.")]
        [SerializeField] private int _boatArrayId;
        [Tooltip("Localization id of the vehicle name.")]
        [SerializeField] private string _localizationName;
        [SerializeField] private Sprite _picture;
        [SerializeField] private GameObject _vehiclePrefab;

        [Header("======== STATS")]
        [Tooltip("Liters of fuel it holds. 0 if it doesn't use fuel.")]
        [SerializeField] private float _fuelCapacity;
        /// <summary>
        /// The default is 100 unless it is set otherwise on the asset.
        /// </summary>
        [SerializeField] private float _maxResistance = 100f;
        [Tooltip("Coins it costs.")]
        [SerializeField] private int _worthValue;

        public VehicleType GetVehicleType => _vehicleType;
        public int GetBoatArrayId => _boatArrayId;
        public string GetLocalizationName => _localizationName;
        public Sprite GetPicture => _picture;
        public GameObject GetVehiclePrefab => _vehiclePrefab;
        public float GetFuelCapacity => _fuelCapacity;
        public float GetMaxResistance => _maxResistance;
        public int GetWorthValue => _worthValue;
    }
}
