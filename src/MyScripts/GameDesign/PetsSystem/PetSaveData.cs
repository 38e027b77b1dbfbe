/*
 * A serializable record of one pet's persistent state. It holds identity (unique id, name, type),
 * health, the date added, and position, rotation and home position split into separate floats. It
 * also holds the values PetsManager updates on each tick: happiness, age, growth, food and water
 * timers, and the id of the home prop. Vectors are rebuilt from their floats on read, and rotation
 * is stored as Euler angles. Happiness is clamped to 0–100 and growth is capped at 100; all other
 * setters store values as given.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.PetsSystem
{
    // AUXILIAR - no MonoBehaviour
    [System.Serializable]
    public class PetSaveData
    {
        [Header("======== SETUP")]
        [Tooltip("Unique id by player.")]
        [SerializeField] private int _petUniqueId = -1;
        [SerializeField] private string _petName = "Animal";
        [Tooltip("Not unique animal ID, but works with the array to create.")]
        [SerializeField] private PetId _petTypeId; // not unique animal ID, but works with my array to create.
        [SerializeField] private float health = 100f;
        [Tooltip("Date that this PROP data was added to the save list.")]
        [SerializeField] private DateData dateAdded = new DateData();

        // position
        [SerializeField] private float posX;
        [SerializeField] private float posY;
        [SerializeField] private float posZ;
        
        // rotation
        [SerializeField] private float rotX;
        [SerializeField] private float rotY;
        [SerializeField] private float rotZ;
        
        // home position
        [SerializeField] private float homeX;
        [SerializeField] private float homeY;
        [SerializeField] private float homeZ;
        
        [Header("======== DATA")]
        [Tooltip("Is this animal adult?")]
        [ReadOnly][SerializeField] private bool _adultPet = false;
        /// <summary>
        /// Starts at 80, above PetsManager's default minimum of 40, so with default settings a new
        /// pet can grow from the first tick.
        /// </summary>
        [ReadOnly][SerializeField] private float _happiness = 80;
        [ReadOnly][SerializeField] private int _age = 0;
        [Tooltip("Goes from 0 to 100%, if 100% it is adult and can drop items.")]
        [ReadOnly][SerializeField] private float _growthLevel = 0f;
        [Tooltip("Timer to decrease for the animal to look for food.")]
        [ReadOnly][SerializeField] private float _foodTimer = 3f;
        [Tooltip("Timer to decrease for the animal to look for water.")]
        [ReadOnly][SerializeField] private float _waterTimer = 3f;
        [Tooltip("Unique owned PROP ID where the home is (it means the prop created by the player).")]
        [ReadOnly][SerializeField] private int _homePropId = -1;

        public int GetPetUniqueId => _petUniqueId;
        public string GetPetName => _petName;
        public PetId GetPetTypeId => _petTypeId;

        public void SetPetUniqueId(int newId)
        {
            _petUniqueId = newId;
        }

        public void SetPetName(string setValue)
        {
            _petName = setValue;
        }
        public void SetPetTypeId(PetId setValue)
        {
            _petTypeId = setValue;
        }

        public float GetHealth => health;

        public void SetHealth(float setValue)
        {
            health = setValue;
        }

        public void SetDateAdded(DateData newDate)
        {
            // Copies each field, including hour and minute, so later edits to newDate do not reach
            // this record.
            dateAdded.year = newDate.year;
            dateAdded.month = newDate.month;
            dateAdded.day = newDate.day;
            dateAdded.hour = newDate.hour;
            dateAdded.minute = newDate.minute;
        }
        
        public Vector3 GetPosition()
        {
            return new Vector3(posX, posY, posZ);
        }

        public Quaternion GetRotation()
        {
            return Quaternion.Euler(rotX, rotY, rotZ);
        }
        
        public Vector3 GetHomePosition()
        {
            return new Vector3(homeX, homeY, homeZ);
        }

        public void SetPosition(float x, float y, float z)
        {
            posX = x;
            posY = y;
            posZ = z;
        }

        public void SetPosition(Vector3 fullPos)
        {
            posX = fullPos.x;
            posY = fullPos.y;
            posZ = fullPos.z;
        }
        
        public void SetRotation(float x, float y, float z)
        {
            rotX = x;
            rotY = y;
            rotZ = z;
        }

        public void SetRotation(Quaternion fullRot)
        {
            // eulerAngles gives degrees in 0–360, so the stored angles can differ from the ones
            // passed to the float overload while describing the same orientation through
            // GetRotation.
            rotX = fullRot.eulerAngles.x;
            rotY = fullRot.eulerAngles.y;
            rotZ = fullRot.eulerAngles.z;
        }
        
        public void SetHomePosition(Vector3 fullPos)
        {
            homeX = fullPos.x;
            homeY = fullPos.y;
            homeZ = fullPos.z;
        }

        public bool IsAdultPet => _adultPet;
        
        public void SetAdultPet(bool setValue)
        {
            _adultPet = setValue;
        }

        public float GetHappiness => _happiness;

        public void ChangeHappiness(float changeValue)
        {
            // Clamped after adding. Example: 95 + 10 = 105 is stored as 100, and 3 − 5 = −2 is
            // stored as 0.
            _happiness += changeValue;

            if (_happiness < 0f)
            {
                _happiness = 0f;
            }
            else if (_happiness > 100f)
            {
                _happiness = 100f;
            }
        }

        public int GetAge => _age;
        public void AddAge()
        {
            _age += 1;
        }
        
        public float GetGrowthLevel => _growthLevel;

        public void AddGrowthLevel(float changeValue)
        {
            // Only the top is capped. Example: 97 + 5 is stored as 100. The value is not checked
            // against a lower bound.
            _growthLevel += changeValue;
            if (_growthLevel > 100f)
            {
                _growthLevel = 100f;
            }
        }

        public float GetFoodTimer => _foodTimer;

        public void SetFoodTimer(float setValue)
        {
            _foodTimer = setValue;
        }

        public void DecreaseFoodTimer()
        {
            // Subtracts one whole unit per call, independent of frame time.
            _foodTimer -= 1;
        }
        
        public float GetWaterTimer => _waterTimer;

        public void SetWaterTimer(float setValue)
        {
            _waterTimer = setValue;
        }

        public void DecreaseWaterTimer()
        {
            // Same one-unit step as the food timer, used by the water check on each tick.
            _waterTimer -= 1;
        }
        
        public int GetHomePropId => _homePropId;

        public void SetHomePropId(int setValue)
        {
            _homePropId = setValue;
        }
    }
}
