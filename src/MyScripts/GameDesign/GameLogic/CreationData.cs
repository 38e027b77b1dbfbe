/*
 * Asset that holds the design data for one buildable creation: name, picture, availability flags,
 * prop link, build rules, cost, skills, storage and optional animal, vehicle or pet data. Almost
 * every member is a read-only getter over a serialized field. The only writers are SetPreVizObj
 * and SetPicture, which let runtime code attach a preview transform and replace the picture. Two
 * small serializable helpers sit alongside it: one pairs a quantity with an item, the other pairs
 * a skill with a level requirement and an XP amount.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Vehicles;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public class CreationData : ScriptableObject
    {
        [Header("======== RUNTIME")]
        [Tooltip("This will be set during runtime.")]
        [SerializeField] private Transform _preVizObj;
        
        [Header("======== FOR the DEMO")]
        [Tooltip("Mark this to unable for the next build (considered demo version).")]
        [SerializeField] private bool demoUnavailable;
        
        [Header("======== EARLY ACCESS")]
        [Tooltip("Set item or prop invalid to build.")] [SerializeField] private bool _notAvailableYet;

        [Header("======== KICKSTARTER")] 
        [Tooltip("Pledge level.")] [SerializeField]
        private KickStarterPledge _kickStarterPledge;
        
        [Header("======== SETUP DATA")] 
        [Tooltip("Name ID to be used for localization and as unique ID in editor.")] [SerializeField]
        private string nameId = "";

        [Tooltip("Picture to be used in-game.")] [SerializeField]
        private Sprite picture;

        [Tooltip("It will be used to create the UI menu automatically.")] [SerializeField]
        private CreationMainType mainTypeMenu;
        
        [Tooltip("This will ignore main type menu and player can only build outside property.")] [SerializeField]
        private bool _isOutsidePropertyOnly;
        
        [Tooltip("Drop same resources that you used to build if you break this item.")] [SerializeField]
        private bool _dropResourcesIfBroken;

        [Tooltip("Set for specific places to build.")] [SerializeField]
        private bool _buildOnWater;

        [Header("======== PROP DATA")] 
        [Tooltip("The PROP ID that you will create when possible here. Should be the same ID from PropManager.")] 
        [SerializeField] private int propIdLinked = -1;
        
        [Tooltip("What layers can this prop stick to? Where you can build it?")] [SerializeField]
        private LayerMask propLayersToBuild;
        
        [Tooltip("If this creation can connect to something, what it can connect?")] [SerializeField]
        private BuildConnectionType connectionTypeIfAny;

        /// <summary>
        /// Only filled for work stations; the getter returns this array as is, and it can be null
        /// or empty for other props.
        /// </summary>
        [Tooltip("If this prop is a work station that can craft items, list all items here.")]
        [SerializeField] private ItemData[] craftableItems;

        [Tooltip("By default, you can rotate any props to build. Some can be disabled if set this to true.")]
        [SerializeField] private bool rotateDisabled;
        
        [Tooltip("Where the player can build this?")] [SerializeField]
        private CreationRegion buildRegion;

        [Header("======== REQ ITEMS")]
        [Tooltip("If it needs in game money to build.")]
        [SerializeField] private int coinsRequired;

        [Tooltip("Items required to build this object in game.")]
        [SerializeField] private ItemDataQuantity[] _itemsRequired;

        [Header("======== SKILLS")]
        [SerializeField] private CreationDataSkills[] skillsRequired;

        [Tooltip("XP when the player builds this creation.")] [SerializeField]
        private CreationDataSkills skillXpWhenBuilding;

        [Tooltip("XP when the player crafts something out of this creation.")] [SerializeField]
        private CreationDataSkills skillXpWhenCrafting;

        [Header("======== STORAGE only")]
        [Tooltip("If there is storage space, show it here.")]
        [SerializeField] private int _storageSpace;
        
        [Header("======== ANIMALS ONLY")]
        [Tooltip("The data for the animal in game.")]
        [SerializeField]
        private AnimalData animalData;

        [Header("======== VEHICLES ONLY")]
        [Tooltip("The data for the vehicle in game.")] [SerializeField]
        private VehicleData vehicleData;

        [Header("======== PETS ONLY")]
        [Tooltip("The data for the pet in game.")] [SerializeField]
        private PetData _petData;

        [Tooltip("How long does this prop takes (in seconds) to finish to craft 1 item?")]
        [SerializeField] private float timerPerItemToCraft = 5;

        /// <summary>
        /// True only when nameId is neither null nor empty; an all-whitespace name still counts as
        /// present.
        /// </summary>
        public bool HasLocalizationName => !String.IsNullOrEmpty(nameId);

        /// <summary>
        /// Write-only property; the value is read back through GetPreVizObj.
        /// </summary>
        public Transform SetPreVizObj
        {
            set => _preVizObj = value;
        }

        /// <summary>
        /// Write-only property that replaces the serialized picture; GetPicture returns the new
        /// sprite afterwards.
        /// </summary>
        public Sprite SetPicture
        {
            set => picture = value;
        }

        public Transform GetPreVizObj => _preVizObj;

        public bool IsDemoUnavailable => demoUnavailable;
        
        public bool IsNotAvailableYet => _notAvailableYet;

        /// <summary>
        /// True for every pledge value except KickStarterPledge.None.
        /// </summary>
        public bool IsKickStarterPledge => _kickStarterPledge != KickStarterPledge.None;
        
        public KickStarterPledge GetKickStarterPledge => _kickStarterPledge;

        public string GetName => nameId;

        public Sprite GetPicture => picture;

        public int GetCoinsRequired => coinsRequired;

        public CreationMainType GetMainTypeMenu => mainTypeMenu;

        public bool IsOutsidePropertyOnly => _isOutsidePropertyOnly;

        public bool DropResourcesIfBroken => _dropResourcesIfBroken;

        public bool BuildOnWater => _buildOnWater;

        public ItemDataQuantity[] GetItemsRequired => _itemsRequired;

        /// <summary>
        /// Each entry pairs a skill with a minimum level; an empty array means no skill
        /// requirement.
        /// </summary>
        public CreationDataSkills[] GetSkillsRequired => skillsRequired;

        public CreationDataSkills GetSkillXpWhenBuilding => skillXpWhenBuilding;

        public CreationDataSkills GetSkillXpWhenCrafting => skillXpWhenCrafting;

        public float GetTimerPerItemToCraft => timerPerItemToCraft;

        public int GetPropIdLinked => propIdLinked;

        public LayerMask GetPropLayersToBuild => propLayersToBuild;

        public BuildConnectionType GetConnectionTypeIfAny => connectionTypeIfAny;

        public ItemData[] GetCraftableItems => craftableItems;

        public bool IsRotateDisabled => rotateDisabled;

        public CreationRegion GetBuildRegion => buildRegion;

        public int GetStorageSpace => _storageSpace;

        public AnimalData GetAnimalData => animalData;

        public VehicleData GetVehicleData => vehicleData;

        public PetData GetPetData => _petData;
    }

    /// <summary>
    /// One required item together with how many of it are needed.
    /// </summary>
    [Serializable]
    public class CreationDataReqItems
    {
        public int Quantity;
        public ItemData Item;

        /// <summary>
        /// Sets Quantity to 1, so a newly created entry asks for one item rather than zero.
        /// </summary>
        public CreationDataReqItems()
        {
            Quantity = 1;
        }
    }

    /// <summary>
    /// Pairs a skill with a required level and an XP reward; LevelReq and XpToGain start at 0 and
    /// Skill starts at NoSkill, so a blank entry names no skill.
    /// </summary>
    [Serializable]
    public class CreationDataSkills
    {
        public int LevelReq;
        public int XpToGain;
        public SkillType Skill = SkillType.NoSkill;
    }
}
