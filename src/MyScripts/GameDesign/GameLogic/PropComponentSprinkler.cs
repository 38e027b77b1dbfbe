/*
 * Marks the prop's owned save data as able to water crops within waterDistance and records whether
 * it needs energy, then runs a repeating two-step cycle: WaterSequence reads the energy state,
 * shows or hides the missing-energy UI and turns the spray and rotation off, and one second later
 * WaterCrops turns them back on only when energized. The prop can also show a watering-radius
 * effect for a few seconds on request.
 */
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentSprinkler : JokerBehaviour
    {
        // VARIABLES
        #region VARIABLES 
        
        // Serialized private
        [Header("======== SETUP")]
        [SerializeField] private float waterTimerCheck = 5f;
        /// <summary>
        /// Copied into save data at Start, so later changes here don't reach it.
        /// </summary>
        [SerializeField] private float waterDistance = 3f;
        [SerializeField] private GameObject vfxSprinkler;
        [SerializeField] private RotateTarget rotationPart;
        [SerializeField] private GameObject _waterRadiusVfx;

        [Header("======== ENERGY?")]
        [Tooltip("Does this prop requires energy to function? This is a special case for this script.")]
        [SerializeField] private bool requiresEnergy;
        [SerializeField] [ReadOnly] private bool energized;
        [Tooltip("UI to show if it needs energy or not")]
        [SerializeField] private GameObject uiMissingEnergy;
        
        // Local
        private InteractionHandler propScript;
        
        #endregion
        
        // Unity's methods
        #region UNITY'S METHODS ==============================
        
        private void Start()
        {
            vfxSprinkler.SetActive(false);
            
            // The first call comes 3 seconds after Start, so propScript, assigned just below, is
            // already set when WaterSequence runs.
            InvokeRepeating("WaterSequence", 3f, waterTimerCheck);

            propScript = GetComponent<InteractionHandler>();
            
            propScript.GetOwnedSaveData.SetCanWaterCrops();
            propScript.GetOwnedSaveData.SetWaterCropDistance(waterDistance);
            
            propScript.GetOwnedSaveData.SetRequiresEnergy(requiresEnergy);
        }

        #endregion
        
        // Methods NON VIRTUAL
        #region NON VIRTUALS ==============================

        private void WaterSequence()
        {
            // Check energy state here
            energized = propScript.GetOwnedSaveData.IsEnergized;
            
            // Reset, so VFX can re-run again.
            vfxSprinkler.SetActive(false);
            // Switching the effect and rotation off before turning them on again restarts the
            // effect on each cycle.
            rotationPart.enabled = false;

            // UI to show missing energy
            uiMissingEnergy.SetActive(!energized);
            
            // The one-second gap means the spray is off for about a second in every cycle.
            Invoke("WaterCrops", 1f);
        }

        private void WaterCrops()
        {
            // Reads the flag stored by WaterSequence one second earlier, not the live save data.
            if (!energized)
                return;
            
            vfxSprinkler.SetActive(true);
            rotationPart.enabled = true;
        }

        public void VfxShowToggle(bool toggle)
        {
            if (_waterRadiusVfx == null)
                return;
            
            // A prop that can't water crops never shows the radius.
            if (!propScript.GetOwnedSaveData.CanWaterCrops)
            {
                _waterRadiusVfx.SetActive(false);
                return;
            }

            // Passing false does nothing; the radius closes only through the 3-second timer.
            if (toggle)
            {
                CancelInvoke("VfxClose");
                Invoke("VfxClose", 3f);
                _waterRadiusVfx.SetActive(true);
            }
        }

        private void VfxClose()
        {
            _waterRadiusVfx.SetActive(false);
        }
        
        #endregion
    }
}
