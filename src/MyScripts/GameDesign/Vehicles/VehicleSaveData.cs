/*
 * Stores one vehicle's persistent state as serializable fields: identity, type, name, position,
 * fuel, resistance and its home prop id. Position is kept as three floats and rebuilt into a
 * Vector3 when read. SetFuelAndResistance sets current and maximum values together. The Change
 * methods keep current values between 0 and those maximums, and the land vehicle controller treats
 * resistance reaching 0 as destruction.
 */
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Vehicles
{
    /// <summary>
    /// The vehicle data for saving information, stats, and such.
    /// </summary>
    [System.Serializable]
    public class VehicleSaveData
    {
        [Tooltip("The unique ID when a vehicle is created and saved.")]
        [SerializeField] [ReadOnly] private int uniqueId;
        [Tooltip("The ID from the boat data array. USED FOR BOATS ONLY.")]
        [SerializeField] [ReadOnly] private int boatArrayId;
        [SerializeField] private VehicleType vehicleType;
        [SerializeField] private string vehicleName;
        [SerializeField] private float posX;
        [SerializeField] private float posY;
        [SerializeField] private float posZ;
        [SerializeField] private float fuelLeft;
        [SerializeField] private float fuelCapacity;
        [SerializeField] private float resistanceLeft;
        [SerializeField] private float maxResistance;
        [SerializeField] private int propHomeId;

        public int GetUniqueId => uniqueId;
        public int GetBoatArrayId => boatArrayId;
        public VehicleType GetVehicleType => vehicleType;
        public string GetVehicleName => vehicleName;
        public Vector3 GetPosition => new Vector3(posX, posY, posZ);
        public float GetFuelLeft => fuelLeft;
        public float GetFuelCapacity => fuelCapacity;
        public float GetResistanceLeft => resistanceLeft;
        public float GetMaxResistance => maxResistance;
        public int GetPropHomeId => propHomeId;

        /// <summary>
        /// Capacity and maximum resistance are still 0 at this point, so both current values start
        /// at 0 until SetFuelAndResistance runs.
        /// </summary>
        public VehicleSaveData()
        {
            vehicleName = "";
            fuelLeft = fuelCapacity;
            resistanceLeft = maxResistance;
        }
        
        public void SetUniqueId(int setValue) => uniqueId= setValue;
        
        public void SetBoatArrayId(int setValue) => boatArrayId = setValue;

        public void SetType(VehicleType setValue) => vehicleType = setValue;
        
        public void SetName(string setValue) => vehicleName = setValue;

        public void SetVehiclePosition(Vector3 pos)
        {
            posX = pos.x;
            posY = pos.y;
            posZ = pos.z;
        }
        
        /// <summary>
        /// Sets current equal to maximum, so the vehicle starts full; for example, (50, 20) gives
        /// 50 of 50 fuel and 20 of 20 resistance.
        /// </summary>
        public void SetFuelAndResistance(float fuel, float res)
        {
            fuelLeft = fuel;
            fuelCapacity = fuel;
            resistanceLeft = res;
            maxResistance = res;
        }

        public void SetHomeId(int propId)
        {
            propHomeId = propId;
        }

        /// <summary>
        /// Remove fuel and resistance from the vehicle stats.
        /// </summary>
        /// <param name="fuel">The fuel amount to remove.</param>
        /// <param name="res">The resistance amount to remove.</param>
        public void RemoveFuelAndResistance(float fuel, float res)
        {
            // Subtracts and floors each value at 0; removing 30 from 20 leaves 0.
            fuelLeft -= fuel;
            if (fuelLeft < 0)
            {
                fuelLeft = 0;
            }

            resistanceLeft -= res;
            if (resistanceLeft < 0)
            {
                resistanceLeft = 0;
            }
        }

        /// <summary>
        /// Use this for adding or removing fuel.
        /// </summary>
        /// <param name="fuel">The fuel amount to add or remove.</param>
        public void ChangeFuel(float fuel)
        {
            // Clamps to the range 0 through fuelCapacity: 90 of 100 plus 20 gives 100, and 10
            // minus 25 gives 0.
            fuelLeft += fuel;
            if (fuelLeft < 0)
            {
                fuelLeft = 0;
            }

            if (fuelLeft > fuelCapacity)
            {
                fuelLeft = fuelCapacity;
            }
        }

        /// <summary>
        /// Use this for adding or removing resistance (Repairing).
        /// </summary>
        /// <param name="res">The resistance amount to add or remove.</param>
        public void ChangeResistance(float res)
        {
            // Applies the same clamp to resistance, between 0 and maxResistance; the land
            // vehicle's HealthChange treats the 0 floor as destroyed.
            resistanceLeft += res;
            if (resistanceLeft < 0)
            {
                resistanceLeft = 0;
            }

            if (resistanceLeft > maxResistance)
            {
                resistanceLeft = maxResistance;
            }
        }

        /// <summary>
        /// Refuel the vehicle.
        /// </summary>
        public void RefuelVehicle()
        {
            // Refills fuel to capacity without touching resistance.
            fuelLeft = fuelCapacity;
        }
        
        /// <summary>
        /// Repair the vehicle.
        /// </summary>
        public void RepairVehicle()
        {
            resistanceLeft = maxResistance;
        }
    }
}
