/*
 * A UI entry for one buildable creation that decides whether the player may pick it and, if so,
 * passes the choice to the GameManager. SetData fills the label, picture and hidden placeholder,
 * and OnEnable re-runs CheckIfItCanCreate each time the entry is shown, so the entry follows the
 * current coins, skills, inventory and region. That check stores its verdict in the shared
 * selectable flag and sets the button colours to match. SelectCreation reads the flag, then either
 * forwards the creation with its placeholder and kind flags, or plays the can't-use sound.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiCreationSelectHandler : JokerBehaviour
    {
        //variables api
        [Header("======== BASE DATA")]
        [SerializeField] private bool _enableLogs = false;
        [Header("======== BASE DATA")]
        [SerializeField] private Button itemButton;
        [SerializeField] private Image itemImg;
        [SerializeField] private TextMeshProUGUI itemName;
        /// <summary>
        /// Verdict of the last CheckIfItCanCreate run; SelectCreation reads it to choose between
        /// forwarding the creation and playing the can't-use sound.
        /// </summary>
        [SerializeField] [ReadOnly] private bool selectable;

        //variables gameplay
        private GameManager gameManager;
        PlayerHud playerHud;
        [Header("======== DETAILS")]
        [Tooltip("Prop or building for creation.")]
        [SerializeField] private CreationData propOrBuildToCreate;
        /// <summary>
        /// Hidden in SetData and passed both to the CreationData and to
        /// GameManager.CreationSelectItem.
        /// </summary>
        [Tooltip("The pre visualization prop to act as a place holder before creating. MUST be in the scene already.")]
        [SerializeField] private Transform objPreViz;
        [Header("======== ENABLED")]
        [SerializeField] private ColorBlock colorBlockEnabled;
        [Header("======== DISABLED")]
        [SerializeField] private ColorBlock colorBlockDisabled;
        [Header("======== DEMO VERSION")]
        [SerializeField] private GameObject uiImgNotAvailable;

        /// <summary>
        /// OnEnable can run before Start, so references are resolved here as well. The check needs
        /// propOrBuildToCreate already set, through the inspector or SetData.
        /// </summary>
        private void OnEnable()
        {
            if (gameManager == null)
            {
                gameManager = GetComponentInParent<GameManager>();
            }
            if (playerHud == null)
            {
                playerHud = GetComponentInParent<PlayerHud>();
            }
            CheckIfItCanCreate();
        }

        private void Start()
        {
            gameManager = GetComponentInParent<GameManager>();
            playerHud = GetComponentInParent<PlayerHud>();
        }

        public void SetData(CreationData iData, Transform preViz)
        {
            // Start only resolves the GameManager and PlayerHud from the parents, so calling it
            // early is enough to make them usable here.
            if (gameManager == null) //SetData may be called before Start
            {
                Start();
            }
            propOrBuildToCreate = iData;
            objPreViz = preViz;
            itemName.text = Language_GetCreationPropsName(propOrBuildToCreate.GetName);
            itemImg.sprite = propOrBuildToCreate.GetPicture;
            // The placeholder starts hidden and is given to the data; the GameManager receives it
            // on selection.
            objPreViz.gameObject.SetActive(false);
            propOrBuildToCreate.SetPreVizObj = objPreViz;

            // The overlay shows only when the game is a demo and the creation is flagged
            // unavailable for it.
            uiImgNotAvailable.SetActive(IsGameDemo && iData.IsDemoUnavailable);
        }

        private void CheckIfItCanCreate()
        {
            // Reset to enabled first so a disabled state from an earlier run does not stick. The
            // checks below run in order, and each failure disables the entry; most return at once.
            selectable = true;
            itemButton.colors = colorBlockEnabled;
            itemButton.interactable = true;
            // Free-build debug mode skips every check, including the demo lock, which
            // SelectCreation checks again for that reason.
            if (GameManager.Instance.DebugFreeBuild)
            {
                if (_enableLogs)
                {
                    Debug.Log("Debug is enabled, no need to check creation.");
                }
                return;
            }
            if (propOrBuildToCreate.IsDemoUnavailable && IsGameDemo)
            {
                selectable = false;
                itemButton.colors = colorBlockDisabled;
                if (_enableLogs)
                {
                    Debug.Log("Not available for demo.");
                }
                return;
            }
            // An exterior-only creation is blocked only while the current region is interior, and
            // the reverse. Any other pairing of values passes.
            if (propOrBuildToCreate.GetBuildRegion == CreationRegion.ExteriorEnabled)
            {
                if (gameManager.GetCreationRegion == CreationRegion.InteriorEnabled)
                {
                    selectable = false;
                    itemButton.colors = colorBlockDisabled;
                    if (_enableLogs)
                    {
                        Debug.Log("Region not available to build (INTERIOR).");
                    }
                    return;
                }
            }
            else if (propOrBuildToCreate.GetBuildRegion == CreationRegion.InteriorEnabled)
            {
                if (gameManager.GetCreationRegion == CreationRegion.ExteriorEnabled)
                {
                    selectable = false;
                    itemButton.colors = colorBlockDisabled;
                    if (_enableLogs)
                    {
                        Debug.Log("Region not available to build (EXTERIOR).");
                    }
                    return;
                }
            }
            // Equal amounts pass: 100 required with 100 coins is allowed, and 101 is not.
            if (propOrBuildToCreate.GetCoinsRequired > gameManager.GetPlayerCharacterData.GetCoins)
            {
                selectable = false;
                itemButton.colors = colorBlockDisabled;
                if (_enableLogs)
                {
                    Debug.Log("Not enough coins");
                }
                return;
            }
            foreach (CreationDataSkills item in propOrBuildToCreate.GetSkillsRequired)
            {
                // The skill level list is indexed by the skill enum's integer value. The first
                // requirement that is not met stops the loop, and the colours are applied after
                // it.
                if (gameManager.GetPlayerCharacterData.GetSkillListLevel[(int)item.Skill] < item.LevelReq)
                {
                    selectable = false;
                    if (_enableLogs)
                    {
                        Debug.Log("Skill not enough");
                    }
                    break;
                }
            }
            if (!selectable)
            {
                itemButton.colors = colorBlockDisabled;
                return;
            }
            foreach (ItemDataQuantity itemReq in propOrBuildToCreate.GetItemsRequired)
            {
                // Each requirement must be met by a single inventory entry with the same id.
                // Quantities are not summed, so a need of 5 against two entries of 3 fails.
                if (!gameManager.GetPlayerCharacterData.GetItemsInventory.Any(itemInInventory => itemReq.TheItem.GetItemDataId == itemInInventory.GetItemDataId
                    && itemReq.Quantity <= itemInInventory.GetQuantity))
                {
                    if (_enableLogs)
                    {
                        Debug.Log("Required item not found: " + itemReq.TheItem.GetLocalizationNameId);
                    }
                    selectable = false;
                    itemButton.colors = colorBlockDisabled;
                    // There is no return here, so control still reaches the linked-prop check
                    // below, but its early returns leave selectable false.
                    break;
                }
            }
            // With no linked prop id, the creation needs a free slot from the GameManager for its
            // animal, pet or vehicle. The first kind that reports an id other than -1 keeps the
            // current verdict.
            if (propOrBuildToCreate.GetPropIdLinked == -1)
            {
                if (propOrBuildToCreate.GetAnimalData != null && gameManager.Animal_GetAvailablePropId(propOrBuildToCreate.GetAnimalData.GetAnimalId) != -1)
                {
                    if (_enableLogs)
                    {
                        Debug.Log("Can build animal");
                    }
                    return;
                }
                if (propOrBuildToCreate.GetPetData != null && gameManager.Pet_GetAvailablePropId(propOrBuildToCreate.GetPetData.GetPetId) != -1)
                {
                    if (_enableLogs)
                    {
                        Debug.Log("Can build pet");
                    }
                    return;
                }
                if (propOrBuildToCreate.GetVehicleData != null && gameManager.Vehicle_GetAvailableGaragePropId(propOrBuildToCreate.GetVehicleData.GetVehicleType) != -1)
                {
                    if (_enableLogs)
                    {
                        Debug.Log("Can build vehicle");
                    }
                    return;
                }
                selectable = false;
                itemButton.colors = colorBlockDisabled;
                if (_enableLogs)
                {
                    Debug.Log("Can't build animal, vehicle or pet");
                }
            }
        }

        public void SelectCreation()
        {
            // Demo-locked entries always give the can't-use sound, even when free-build mode left
            // them selectable.
            if (propOrBuildToCreate.IsDemoUnavailable && IsGameDemo)
            {
                playerHud.GetAudioItemCantUse.Play();
                return;
            }
            if (selectable)
            {
                playerHud.GetAudioItemSelect.Play();
                // These use the same conditions as the linked-prop check. More than one flag can
                // be true if the data carries several kinds.
                bool animalProp = propOrBuildToCreate.GetPropIdLinked == -1 && propOrBuildToCreate.GetAnimalData != null;
                bool petProp = propOrBuildToCreate.GetPropIdLinked == -1 && propOrBuildToCreate.GetPetData != null;
                bool vehicleProp = propOrBuildToCreate.GetPropIdLinked == -1 && propOrBuildToCreate.GetVehicleData != null;
                gameManager.CreationSelectItem(propOrBuildToCreate, objPreViz, animalProp, vehicleProp, petProp);
                // Forwarding the choice also closes any open details panel.
                CloseDetails();
            }
            else
            {
                playerHud.GetAudioItemCantUse.Play();
            }
        }

        public void ShowDetails()
        {
            gameManager.CreationShowDetails(propOrBuildToCreate);
        }

        public void CloseDetails()
        {
            gameManager.CreationCloseDetails();
        }

        public void PlayHighlight()
        {
            playerHud.GetAudioHighlight.Play();
        }
    }
}
