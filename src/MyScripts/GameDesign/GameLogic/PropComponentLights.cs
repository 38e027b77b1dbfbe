using MyScripts.Utilities;
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentLights : JokerBehaviour
    {
        #region INSPECTOR
        private readonly int shaderEmissionColor = Shader.PropertyToID("_EmissionColor");

        [Header("======== ENERGY?")]
        [Tooltip("Does this prop requires energy to function? This is a special case for this script.")]
        [SerializeField] private bool requiresEnergy = true;

        [Header("======== LAMP LIGHTS ONLY")]
        [Tooltip("If you dont need material emission, set it to true.")]
        [SerializeField] bool _noNeedEmission;

        [Tooltip("GameObject where the Light mesh is (for emission) and also the light component child.")]
        [SerializeField] private GameObject lampLights;
        [SerializeField] [ColorUsage(true, true)] private Color lampEmissionColor;
        [Tooltip("DO NOT edit, it will auto fill for props.")]
        [SerializeField] [ReadOnly] private Material[] lampMaterials;

        private GameObject[] lampLightComponents;

        [SerializeField][ReadOnly] private bool energized;

        [Tooltip("UI to show if it needs energy or not")]
        [SerializeField] private GameObject uiMissingEnergy;

        private InteractionHandler propScript;

        bool firstCheck = true;
        private bool lastLightCheck;
        #endregion

        #region CORE
        private void Start()
        {
            //finding all lights and cache them (light component for parenting)
            var lampLightComponents_ = lampLights.GetComponentsInChildren<Light>();
            lampLightComponents = new GameObject[lampLightComponents_.Length];

            for (int i = 0; i < lampLightComponents_.Length; i++)
            {
                lampLightComponents[i] = lampLightComponents_[i].gameObject;
                lampLightComponents[i].SetActive(false);
            }

            //find all children Light objects to set the emission color
            if (!_noNeedEmission)
            {
                var lampMeshes = lampLights.GetComponentsInChildren<MeshRenderer>();
                lampMaterials = new Material[lampMeshes.Length];

                for (int i = 0; i < lampMeshes.Length; i++)
                {
                    lampMaterials[i] = lampMeshes[i].material;
                }
            }

            propScript = GetComponent<InteractionHandler>();
            propScript.GetOwnedSaveData.SetRequiresEnergy(requiresEnergy);

            InvokeRepeating(nameof(CheckEnergy), 3, 3);
            
            TimeWeatherManager.OnDayNightChange += DayNightToggle;
        }

        private void OnDestroy()
        {
            TimeWeatherManager.OnDayNightChange -= DayNightToggle;
        }
        #endregion

        #region CUSTOM METHODS

        public void DayNightToggle(bool lightOn)
        {
            if (lampLights == null) return;

            if (!energized && requiresEnergy) lightOn = false;

            foreach (var light in lampMaterials)
            {
                light.SetColor(shaderEmissionColor, lightOn ? lampEmissionColor : Color.black);
            }

            foreach (var light in lampLightComponents)
            {
                light.SetActive(lightOn);
            }

            // needs to be at DayNightToggle because it is the "clean" way to make both methods work together (checkEnergy + dayNightToggle AND only dayNight)
            if (requiresEnergy && uiMissingEnergy != null)
            {
                uiMissingEnergy.SetActive(!energized);
            }
        }

        public void CheckEnergy()
        {
            // if it doesnt require energy, there is no "energized = true"
            if (!requiresEnergy) //extra clean safe - in case this class is copy pasted and the value is false here, how can it call checkenergy??
            {
                DayNightToggle(true);
                return;
            }

            bool wasEnergized = energized;
            energized = propScript.GetOwnedSaveData.IsEnergized;

            if (lastLightCheck != GameManager.Instance.GetIfItIsNight || wasEnergized != energized || firstCheck)
            {
                lastLightCheck = GameManager.Instance.GetIfItIsNight;
                if (!energized)
                {
                    DayNightToggle(false);
                    return;
                }

                DayNightToggle(lastLightCheck);
                firstCheck = false;
            }

            if (requiresEnergy && uiMissingEnergy != null)
            {
                uiMissingEnergy.SetActive(!energized);
            }
        }
        #endregion
    }
}
