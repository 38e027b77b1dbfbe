using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class BuildingHandler : JokerBehaviour
	{
		#region INSPECTOR
		[Tooltip("This will be automatically set by the GameCustomEditor. If it is -1, it is not SET yet.")]
		[SerializeField] int buildingId=-1;
		[Tooltip("Current season to change this building effects.")]
		[SerializeField] Season currentSeason;
		[Tooltip("If there is someone inside, the nights at night may turn on.")]
		[SerializeField] bool isThereSomeoneInside;
		[Tooltip("The emission color of window lights when it gets dark (if there is someone inside).")]
		[SerializeField, ColorUsage(true, true)] Color windowsLightAtNight;
		[Tooltip("The emission color of window lights during the day (no matter if it is empty or not).")]
		[SerializeField, ColorUsage(true, true)] Color windowsLightAtDay;
		[Tooltip("Make the light inside always on (even during the day).")]
		[SerializeField] bool lightIsAlwaysOn;
		[Tooltip("DO NOT edit, it will auto fill.")]
		[SerializeField, Utilities.ReadOnly] Material[] buildingMaterials;
		#endregion
		
		#region MEMBERS
		readonly int shaderHasSnow = Shader.PropertyToID("_HasSnow");
		readonly int shaderEmissionColor = Shader.PropertyToID("_EmissionColor");
		#endregion

		#region GETTERS
		public int GetBuildingId { get { return buildingId; } }
		#endregion

		#region SETUP
		void Awake()
		{
			if(CompareTag("Building"))
			{
				var renGam = GetComponentsInChildren<MeshRenderer>();
				var totalMats = 0;
				for(int i = 0; i < renGam.Length; i++)
				for (int j = 0; j < renGam[i].materials.Length; j++)
				{
					totalMats++;
				}
			
				buildingMaterials = new Material[totalMats];
				var id = 0;
				for(int i = 0; i < renGam.Length; i++)
				for (int j = 0; j < renGam[i].materials.Length; j++)
				{
					buildingMaterials[id] = renGam[i].materials[j]; 
					id++;
				}
			}
		}

		void Start()
		{
			if(CompareTag("Building") && buildingId==-1)
			{
				Debug.LogError("ERROR: '"+transform.name+"' BUILDING ID should be bigger or equal to zero.");
			}

			TimeWeatherManager.OnSeasonChanged+= SeasonToggle;
			TimeWeatherManager.OnDayNightChange+= DayNightToggle;
		}

		void OnDestroy()
		{
			TimeWeatherManager.OnSeasonChanged-= SeasonToggle;
			TimeWeatherManager.OnDayNightChange-= DayNightToggle;
		}
		#endregion

		#region GAMEPLAY
		public void SetUniqueId(int newId)
		{
			buildingId = newId;
		}

		void SeasonToggle(Season newSeason)
		{
			if(currentSeason != newSeason)
			{
				if(newSeason == Season.Winter) // snow
				{
					for(int i = 0; i < buildingMaterials.Length; i++)
						buildingMaterials[i].SetFloat(shaderHasSnow, 1);
				}
				else // no snow
				{
					for(int i = 0; i < buildingMaterials.Length; i++)
						buildingMaterials[i].SetFloat(shaderHasSnow, 0);
				}
				
				currentSeason = newSeason;
			}
		}

		void DayNightToggle(bool isNightTime)
		{
			if((isNightTime && isThereSomeoneInside) || lightIsAlwaysOn)
			{
				for(int i = 0; i < buildingMaterials.Length; i++)
					buildingMaterials[i].SetColor(shaderEmissionColor, windowsLightAtNight);
			}
			else
			{
				for(int i = 0; i < buildingMaterials.Length; i++)
					buildingMaterials[i].SetColor(shaderEmissionColor, windowsLightAtDay);
			}
		}
		#endregion
	}
}
