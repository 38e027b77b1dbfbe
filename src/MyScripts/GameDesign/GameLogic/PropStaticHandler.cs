using UnityEngine;
using System.Collections;
using MyScripts.GameCore;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropStaticHandler : JokerBehaviour
    {
        [Header("======== PROP SETUP")]
        [SerializeField, Tooltip("The normal graphics.")] private GameObject[] normalGraphics;
        [SerializeField, Tooltip("Should I disable the entire PROP during winter (no visual)?")] 
        private bool disableDuringWinter;
        [SerializeField, Tooltip("In case it needs to change, this is season normal graphics for the prop, if it is not winter.")] 
        private GameObject changedNormalSeasonGraphics;
        [SerializeField, Tooltip("In case it needs to change, this is graphics when Winter comes?")] private GameObject changedWinterSeasonGraphics;
        [SerializeField, Tooltip("Colors for each season. Remember that there are 4 seasons. Mostly used by plants and nature.")]
        private Color[] propSeasonColors = new Color[4];
        [SerializeField, Tooltip("DO NOT edit, it will auto fill for props.")] [ReadOnly] private Material[] propMaterials;
        [SerializeField, Tooltip("Current season to change this prop effects.")] [ReadOnly] private Season currentSeason;
        
        private Collider myCollider;
        
        // Shaders
        private readonly int shaderColor = Shader.PropertyToID("_ColorTexture");
        private readonly int shaderHasSnow = Shader.PropertyToID("_HasSnow");
        
        [Header("======== LIGHTS ONLY")]
        [SerializeField] private bool _startLightsOnAnyway;
        [SerializeField, Tooltip("GameObject where the Light mesh is (for emission) and also the light component child.")] 
        private GameObject lampLights;
        [SerializeField, ColorUsage(true, true)] private Color lampEmissionColor;
        [SerializeField, Tooltip("DO NOT edit, it will auto fill for props.")] [ReadOnly] private Material[] lampMaterials;
        
        // Shaders
        private readonly int shaderEmissionColor = Shader.PropertyToID("_EmissionColor");
        
        // Other
        private GameObject[] lampLightComponents;
        private bool _startedCheck;
        
        private void Awake()
        {
            var allRends = GetComponentsInChildren<MeshRenderer>();
            var childCounter = 0;

            // Getting all MATERIALS from those child meshes
            for (var i = 0; i < allRends.Length; i++)
            {
                for (var j = 0; j < allRends[i].materials.Length; j++)
                {
                    childCounter++;
                }
            }

            // Now I have the size for the ARRAY
            propMaterials = new Material[childCounter];
            childCounter = 0;
            for (var i = 0; i < allRends.Length; i++)
            {
                for (var j = 0; j < allRends[i].materials.Length; j++)
                {
                    propMaterials[childCounter] = allRends[i].materials[j];
                    childCounter++;
                }
            }

            // Optional, for lights only
            if (lampLights != null)
            {
                // Lights
                var allLights = lampLights.GetComponentsInChildren<Light>();
                lampLightComponents = new GameObject[allLights.Length];
                for (var i = 0; i < allLights.Length; i++)
                {
                    lampLightComponents[i] = allLights[i].gameObject;
                    lampLightComponents[i].SetActive(_startLightsOnAnyway);
                }
                
                // Now lamp material (Emission)
                var allLightMeshRends = lampLights.GetComponentsInChildren<MeshRenderer>();
                var childCounter2 = 0;

                // Getting all MATERIALS from those child meshes
                for (var i = 0; i < allLightMeshRends.Length; i++)
                {
                    for (var j = 0; j < allLightMeshRends[i].materials.Length; j++)
                    {
                        childCounter2++;
                    }
                }

                // Now I have the size for the ARRAY
                lampMaterials = new Material[childCounter2];
                childCounter = 0;
                for (var i = 0; i < allLightMeshRends.Length; i++)
                {
                    for (var j = 0; j < allLightMeshRends[i].materials.Length; j++)
                    {
                        lampMaterials[childCounter] = allLightMeshRends[i].materials[j];
                        childCounter++;
                    }
                }
            }

            if (myCollider == null)
            {
                myCollider = GetComponentInChildren<Collider>();
            }
        }

        private void Start()
        {
            TimeWeatherManager.OnSeasonChanged += PropSeasonToggle;
            TimeWeatherManager.OnDayNightChange += DayNightToggle;

            _startedCheck = true;

            if (_startLightsOnAnyway)
            {
                DayNightToggle(true);
            }
        }

        private void OnDestroy()
        {
            TimeWeatherManager.OnSeasonChanged -= PropSeasonToggle;
            TimeWeatherManager.OnDayNightChange -= DayNightToggle;
        }

        private void OnEnable()
        {
            if (!_startedCheck)
                return;

            PropSeasonToggle(GameManager.Instance.GetCurrentSeason);
        }

        private void PropSeasonToggle(Season newSeason)
        {
            var currentGameObj = gameObject;
            if (!currentGameObj.activeInHierarchy || !currentGameObj.activeSelf) return;
            if (newSeason != currentSeason)
            {
                if (newSeason == Season.Winter)
                {
                    if (disableDuringWinter)
                    {
                        // This Prop should NOT be there at this season.
                        PropSetDisabled();
                    }
                    else
                    {
                        if (myCollider != null)
                        {
                            myCollider.enabled = true;
                        }
                        
                        // Set special meshes from normal graphics
                        if (changedWinterSeasonGraphics != null)
                        {
                            if (changedNormalSeasonGraphics != null)
                            {
                                changedNormalSeasonGraphics.SetActive(false);
                            }
                            changedWinterSeasonGraphics.SetActive(true);
                        }
                    }

                    StartCoroutine(PropSnowSetEnabled());
                }
                else
                {
                    if (changedWinterSeasonGraphics != null)
                    {
                        changedWinterSeasonGraphics.SetActive(false);
                    }
                    
                    if (changedNormalSeasonGraphics != null)
                    {
                        changedNormalSeasonGraphics.SetActive(true);
                    }
                    
                    for (var i = 0; i < normalGraphics.Length; i++)
                    {
                        if (normalGraphics[i] == null)
                        {
                            Debug.Log("PropStaticHandler ERROR: null normalGraphics in " + gameObject.name + ", array ID " + i);
                            continue;
                        }
                        normalGraphics[i].SetActive(true);
                    }
                    
                    if (myCollider != null)
                    {
                        myCollider.enabled = true;
                    }

                    if (currentSeason == Season.Winter)
                    {
                        StartCoroutine(PropSnowSetDisabled());
                    }
                }

                // Change tint only if has other than default season color
                if (propSeasonColors.Length != 0)
                {
                    for (var i = 0; i < propMaterials.Length; i++)
                    {
                        propMaterials[i].SetColor(shaderColor, propSeasonColors[(int)newSeason]);
                    }
                }

                currentSeason = newSeason;
            }
        }

        private IEnumerator PropSnowSetEnabled()
        {
            for (var i = 0; i < propMaterials.Length; i++)
            {
                propMaterials[i].SetFloat(shaderHasSnow, 1f);
            }
            yield return new WaitForFixedUpdate();
        }

        private IEnumerator PropSnowSetDisabled()
        {
            for (var i = 0; i < propMaterials.Length; i++)
            {
                propMaterials[i].SetFloat(shaderHasSnow, 0f);
            }
            yield return new WaitForFixedUpdate();
        }

        private void PropSetDisabled()
        {
            if (myCollider != null)
            {
                myCollider.enabled = false;
            }
            
            if (changedNormalSeasonGraphics != null)
            {
                changedNormalSeasonGraphics.SetActive(false);
            }
            if (changedWinterSeasonGraphics != null)
            {
                changedWinterSeasonGraphics.SetActive(false);
            }
            
            for (var i = 0; i < normalGraphics.Length; i++)
            {
                if (normalGraphics[i] == null)
                {
                    Debug.Log("PropStaticHandler ERROR 2: null normalGraphics array ID " + i);
                    continue;
                }
                normalGraphics[i].SetActive(false);
            }
        }

        private void DayNightToggle(bool isNight)
        {
            if (lampLights == null) return;
            for (var i = 0; i < lampMaterials.Length; i++)
            {
                lampMaterials[i].SetColor(shaderEmissionColor, isNight ? lampEmissionColor : Color.black);
            }
            for (var i = 0; i < lampLightComponents.Length; i++)
            {
                lampLightComponents[i].SetActive(isNight);
            }
        }
    }
}
