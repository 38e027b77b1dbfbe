/*
 * Holds one animal's persistent state as Unity-serializable fields: identity, health, placement,
 * home, and the needs, growth, item and milk values that change over time. The constructor fills
 * starting values. Callers then set identity and placement through the setters and advance state
 * through the Add, Change, Increase and Decrease methods. Position, rotation and home are kept as
 * separate float components and rebuilt into Vector3 or Quaternion when read. Progress values are
 * clamped by their mutators, and SetMilkProgress is the only setter that clamps.
 */
namespace MyScripts.GameDesign.Creatures
{
    using GameCore;
    using UnityEngine;
    using GameLogic;
    using MyScripts.Utilities;

    [System.Serializable]
    public class AnimalSaveData
    {
        [Header("======== SETUP")]
        [Tooltip("Unique ANIMAL id by player.")]
        [SerializeField] private int animalUniqueId;
        [SerializeField] private string animalName;

        [Tooltip("Not unique animal ID, but works with the array to create.")]
        [SerializeField] private AnimalIds animalId;
        [SerializeField] private float health;
        [Tooltip("Date that this PROP data was added to the save list.")]
        [SerializeField] private DateData dateAdded;
        /// <summary>
        /// Position, rotation and home are stored as plain floats. Rotation is held as Euler angles
        /// in degrees, as written by SetRotation and read back through Quaternion.Euler.
        /// </summary>
        [SerializeField] private float posX;
        [SerializeField] private float posY;
        [SerializeField] private float posZ;
        [SerializeField] private float rotX;
        [SerializeField] private float rotY;
        [SerializeField] private float rotZ;
        [SerializeField] private float homeX;
        [SerializeField] private float homeY;
        [SerializeField] private float homeZ;
        
        [Header("======== DATA")]
        [Tooltip("Is this animal adult?")]
        [SerializeField] [ReadOnly] private bool adultAnimal;
        [SerializeField] [ReadOnly] private float animalHappiness;
        [SerializeField] [ReadOnly] private int age;
        [Tooltip("Goes from 0 to 100%, if 100% it is adult and can drop items.")]
        [SerializeField] [ReadOnly] private float animalGrowthLevel;
        [Tooltip("Timer to decrease for the animal to look for food.")]
        [SerializeField] [ReadOnly] private float animalFoodTimer;
        [Tooltip("Timer to decrease for the animal to look for water.")]
        [SerializeField] [ReadOnly] private float animalWaterTimer;
        [Tooltip("Unique owned PROP ID where the home is (it means the prop created by the player).")]
        [SerializeField] [ReadOnly] private int animalHomePropId;
        [Tooltip("Timer to increase to generate the next item, when it reaches 100%, it will create in the prop that this animal is living in.")]
        [SerializeField] [ReadOnly] private float animalItemProgress;
        [Header("======== COWS ONLY")]
        [Tooltip("Timer to increase to generate milk, when it reaches 100% the player can extra from stanchion.")]
        [SerializeField] [ReadOnly] private float milkProgress;

        public AnimalSaveData()
        {
            // The -1 here and for animalHomePropId stays until SetAnimalUniqueId and
            // SetAnimalHomePropId assign real ids. animalId and milkProgress are not set here, so
            // they keep their type defaults.
            animalUniqueId = -1;
            animalName = "Animal";
            
            health = 100;
            dateAdded = new DateData();
            adultAnimal = false;
            animalHappiness = 80f;
            age = 0;
            animalGrowthLevel = 0f;
            animalFoodTimer = 3f;
            animalWaterTimer = 3f;
            animalHomePropId = -1;
            animalItemProgress = 0f;
        }
        
        public int GetAnimalUniqueId => animalUniqueId;
        public string GetAnimalName => animalName;
        public AnimalIds GetAnimalId => animalId;

        public void SetAnimalUniqueId(int newId)
        {
            animalUniqueId = newId;
        }
        
        public void SetAnimalName(string setValue)
        {
            animalName = setValue;
        }
        
        public void SetAnimalId(AnimalIds setValue)
        {
            animalId = setValue;
        }

        public float GetHealth => health;
        public void SetHealth(float setValue)
        {
            health = setValue;
        }
        
        /// <summary>
        /// Copies the five date parts into the dateAdded instance made by the constructor instead
        /// of keeping newDate itself, so later changes to newDate do not reach the saved date.
        /// </summary>
        public void SetDateAdded(DateData newDate)
        { 
            dateAdded.year = newDate.year;
            dateAdded.month = newDate.month;
            dateAdded.day = newDate.day;
            dateAdded.hour = newDate.hour;
            dateAdded.minute = newDate.minute;
        }
        
        /// <summary>
        /// Each getter builds a new Vector3 or Quaternion from the stored floats, so changing the
        /// returned value leaves the save data unchanged.
        /// </summary>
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
        
        /// <summary>
        /// eulerAngles gives degrees in the 0–360 range, so a rotation of -90 about Y is stored as
        /// 270, and GetRotation rebuilds the same orientation from it.
        /// </summary>
        public void SetRotation(Quaternion fullRot)
        {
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

        public bool IsAdultAnimal => adultAnimal;
        public void SetAdultAnimal(bool setValue)
        {
            adultAnimal = setValue;
        }

        public float GetAnimalHappiness => animalHappiness;
        /// <summary>
        /// Adds a signed change, then clamps the result to 0–100. The early return skips the upper
        /// check, since a value just set to 0 cannot exceed 100. Example: 80 + 30 gives 110, stored
        /// as 100; 80 - 90 gives -10, stored as 0.
        /// </summary>
        public void ChangeHappiness(float changeValue)
        {
            animalHappiness += changeValue;
            if (animalHappiness < 0)
            {
                animalHappiness = 0f;
                return;
            }
            if (animalHappiness > 100)
            {
                animalHappiness = 100;
            }
        }

        public int GetAge => age;
        public void AddAge()
        {
            age++;
        }
        
        public float GetAnimalGrowthLevel => animalGrowthLevel;
        /// <summary>
        /// Only the upper bound is enforced, so 95 + 10 ends at 100, while a negative change has no
        /// floor. Reaching 100 does not set adultAnimal here; that flag changes only through
        /// SetAdultAnimal.
        /// </summary>
        public void AddGrowthLevel(float changeValue)
        {
            animalGrowthLevel += changeValue;
            if (animalGrowthLevel > 100)
            {
                animalGrowthLevel = 100f;
            }
        }
        
        public float GetAnimalFoodTimer => animalFoodTimer;
        public void SetAnimalFoodTimer(float setValue)
        {
            animalFoodTimer = setValue;
        }
        /// <summary>
        /// Each call subtracts exactly one with no floor. From the constructor's 3, three calls
        /// reach 0 and a fourth gives -1, so callers decide when to reset through
        /// SetAnimalFoodTimer. The water timer below works the same way.
        /// </summary>
        public void DecreaseAnimalFoodTimer()
        {
            animalFoodTimer--;
        }
        
        public float GetAnimalWaterTimer => animalWaterTimer;
        public void SetAnimalWaterTimer(float setValue)
        {
            animalWaterTimer = setValue;
        }
        public void DecreaseAnimalWaterTimer()
        {
            animalWaterTimer--;
        }
        
        public int GetAnimalHomePropId => animalHomePropId;
        public void SetAnimalHomePropId(int setValue)
        {
            animalHomePropId = setValue;
        }
        
        public float GetAnimalItemProgress => animalItemProgress;
        /// <summary>
        /// Capped at 100, so 90 + 25 ends at 100. SetAnimalItemProgress below stores any value
        /// without this cap.
        /// </summary>
        public void IncreaseAnimalItemProgress(float amountToIncrease)
        {
            animalItemProgress += amountToIncrease;
            if (animalItemProgress > 100)
            {
                animalItemProgress = 100f;
            }
        }
        public void SetAnimalItemProgress(float setValue)
        {
            animalItemProgress = setValue;
        }

        public float GetMilkProgress => milkProgress;
        /// <summary>
        /// Clamps to both ends, so a negative amount can drain progress without dropping below
        /// zero. For example, 20 - 50 ends at 0 and 95 + 10 ends at 100.
        /// </summary>
        public void AddMilkProgress(float amount)
        {
            milkProgress += amount;
            if (milkProgress > 100f)
            {
                milkProgress = 100f;
            }
            if (milkProgress < 0f)
            {
                milkProgress = 0f;
            }
        }
        /// <summary>
        /// Applies the same 0–100 clamp as AddMilkProgress to an absolute value, so
        /// SetMilkProgress(150) stores 100.
        /// </summary>
        public void SetMilkProgress(float amount)
        {
            milkProgress = amount;
            if (milkProgress > 100f)
            {
                milkProgress = 100f;
            }
            if (milkProgress < 0f)
            {
                milkProgress = 0f;
            }
        }
    }
}
