/*
 * Runs a fuel-based power generator prop whose fuel level lives in the owned save data of the
 * InteractionHandler on the same object. While fuel is above zero, the prop shows the percentage,
 * plays the working animation and enables the energy point that other props look for; at zero, all
 * of these are turned off. UpdateStatus starts a coroutine that re-reads the fuel each second
 * until it runs out. Solar panels also add one unit per second during daytime. Received fuel
 * events for this prop are applied without broadcasting them again.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Facepunch.Steamworks;
using MyScripts.GameCore;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentPowerGenerator : JokerBehaviour
    {
        [Header("======== SOLAR PANEL?")]
        [Tooltip("Solar panels will generate energy during the day and only consume during the night.")]
        [SerializeField] private bool _isSolarPanel;
        
        [Header("======== ENERGY POINT")]
        [Tooltip("Energy points are required for props that needs energy, they will look for this. The gameObject set here must be in the correct Layer.")]
        [SerializeField] private GameObject energyPoint;
        
        [Header("======== FUN GRAPHICS")]
        [Tooltip("To animate or not when it is working.")]
        [SerializeField] private Animator propWorkingAnimation;
        private static readonly int animWorking = Animator.StringToHash("Working");
        [Tooltip("To show when the prop is working.")]
        [SerializeField] private GameObject propWorkingObjects;
        
        [Header("======== UI SETUP")]
        [Tooltip("UI canvas, to disable or enable (performance).")]
        [SerializeField] private GameObject uiCanvas;
        [Tooltip("UI to show how much real time there will be energy..")]
        [SerializeField] private TextMeshProUGUI uiEnergyTimeLeft;

        [SerializeField] private GameObject _energyRadiusVfx;
        
        /// <summary>
        /// propSystemReady becomes true once Start has set things up. calculatingStatus is true
        /// while the refresh coroutine runs, so only one loop runs at a time.
        /// </summary>
        bool propSystemReady, calculatingStatus;
        private InteractionHandler propScript;
        
        public bool IsSolarPanel => _isSolarPanel;

        void OnEnable()
        {
            // On the first activation, OnEnable runs before Start, while propScript is still
            // unset, so it waits for Start.
            if (!propSystemReady)
                return;

            // Deactivating the object stops its coroutines without clearing this flag, so the flag
            // is reset here to let UpdateStatus start a new loop.
            calculatingStatus = false;
            UpdateStatus();
        }

        private void OnDestroy()
        {
            GameManager.OnPropAddFuelToPowerGenerator -= OnAddFuel;
        }

        void Start()
        {
            GameManager.OnPropAddFuelToPowerGenerator += OnAddFuel;
            
            propScript = GetComponent<InteractionHandler>();
            uiCanvas.SetActive(false);
            
            propSystemReady = true;
            
            WorkingAnimationToggle(false);
            UpdateStatus();

            if (_isSolarPanel)
                InvokeRepeating(nameof(HandleSolarPanel), 1f, 1f);
        }
        
        private void OnAddFuel(int propOwnedId, float amount)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
            
            AddFuel(amount, false);
        }

        void UpdateStatus()
        {
            // At zero or below, everything tied to running is shut off, including the radius
            // effect, and no loop is started.
            if (propScript.GetOwnedSaveData.GetEnergyFuelLeft <= 0)
            {
                uiEnergyTimeLeft.text = "0 %";
                uiCanvas.SetActive(false);
                
                WorkingAnimationToggle(false);
                energyPoint.SetActive(false);
                _energyRadiusVfx.SetActive(false);
                return;
            }

            var uiText = propScript.GetOwnedSaveData.GetEnergyFuelLeft.ToString("f0") + " %";
            uiEnergyTimeLeft.text = uiText;
            
            // The canvas is switched on again on every refresh while fuel remains.
            uiCanvas.SetActive(true);
            
            WorkingAnimationToggle(true);
            
            energyPoint.SetActive(true);

            if (!calculatingStatus && propScript.GetOwnedSaveData.GetEnergyFuelLeft > 0)
                StartCoroutine(StatusCalculate());
        }

        private IEnumerator StatusCalculate()
        {
            // This loop only re-reads the saved fuel each second and does not lower it. The last
            // pass at zero hides the working state before the flag clears.
            calculatingStatus = true;

            do
            {
                yield return new WaitForSeconds(1);

                UpdateStatus();
            } while (propScript.GetOwnedSaveData.GetEnergyFuelLeft > 0);
            
            calculatingStatus = false;
        }
        
        void WorkingAnimationToggle(bool toggle)
        {
            if (propWorkingObjects != null)
                propWorkingObjects.SetActive(toggle);

            if (propWorkingAnimation != null)
                propWorkingAnimation.SetBool(animWorking, toggle);
        }

        public void AddFuel(float amount, bool castOnline)
        {
            propScript.GetOwnedSaveData.PowerGeneratorAddFuel(amount);
            UpdateStatus();

            // Broadcasts only in multiplayer and only when asked; received events call this with
            // false.
            if (IsMultiplayer & castOnline)
                GameManager.Instance.Online_PropAddFuelToPowerGenerator(propScript.GetOwnedIdByPlayer, amount);
        }

        void HandleSolarPanel()
        {
            var timeNow = GameManager.Instance.GetCurrentTime;
            // Between 6 and 18 inclusive, each one-second tick adds 1 fuel, so 13 adds 1 and 19
            // adds nothing. These additions are not broadcast.
            if (timeNow >= 6 && timeNow <= 18)
                AddFuel(1, false);
        }

        public void VfxShowToggle(bool toggle)
        {
            if (_energyRadiusVfx == null)
                return;
            
            // no fuel, no vfx
            if ((propScript.GetOwnedSaveData.GetEnergyFuelLeft) <= 0)
            {
                _energyRadiusVfx.SetActive(false);
                return;
            }
            
            // with fuel, can show vfx
            if (toggle)
            {
                // Only true shows the effect. False leaves hiding to the three-second timer, which
                // restarts each time the effect is shown.
                CancelInvoke(nameof(VfxClose));
                Invoke(nameof(VfxClose), 3f); // to prevent VFX sticking around
                _energyRadiusVfx.SetActive(true);
            }
        }

        private void VfxClose()
        {
            _energyRadiusVfx.SetActive(false);
        }
    }
}
