/*
 * Sets window emission colors, interior sun light colors and intensities, and volumetric beam
 * colors from the night state and season that GameManager reports. It runs only on enable, so a
 * change of night or season shows after the object is enabled again. Night or the always-on flag
 * takes priority over season.
 */
using VLB;
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class BuildingInteriorHandler : JokerBehaviour
	{
		#region INSPECTOR
		[SerializeField] float windowLightInteriorDay=4;
		[SerializeField] float windowLightInteriorNight=1;
		[Tooltip("The emission color of exterior window lights when it gets dark (if there is someone inside).")]
		[SerializeField, ColorUsage(true, true)] Color windowsLightAtNight;
		[Tooltip("The emission color of exterior window lights during the day (no matter if it is empty or not).")]
		[SerializeField, ColorUsage(true, true)] Color windowsLightAtDay;
		[Tooltip("The emission color of exterior window lights when it is winter.")]
		[SerializeField, ColorUsage(true, true)] Color windowsLightAtWinter;
		[Tooltip("Make the light inside always on (even during the day).")]
		[SerializeField] bool lightIsAlwaysOn;
		[Tooltip("Window materials to change between day and night.")]
		[SerializeField] Material[] buildingMaterials;
		[Tooltip("Lights that comes from the window for the sun.")]
		[SerializeField] Light[] interiorSunLights;
		[SerializeField] Color sunLightColorDay;
		[SerializeField] Color sunLightColorNight;
		[SerializeField, Utilities.ReadOnly] VolumetricLightBeam[] volumetricBeams;
		#endregion
		
		#region MEMBERS
		/// <summary>
		/// Property ID is looked up once so each SetColor call skips the string lookup.
		/// </summary>
		readonly int shaderEmissionColor = Shader.PropertyToID("_EmissionColor");
		#endregion

		#region SETUP
		private void OnEnable()
		{
			DayNightToggle();
		}

		void DayNightToggle()
		{
			// With no GameManager there is no night or season to read, so nothing changes.
			if(GameManager.Instance == null)
				return;
			
			// Beams are gathered from children only when none were assigned, and later calls reuse
			// that array.
			if(volumetricBeams.Length==0)
			{
				volumetricBeams = GetComponentsInChildren<VolumetricLightBeam>();
			}

			var isNight = GameManager.Instance.GetIfItIsNight;
			var isWinter = GameManager.Instance.GetCurrentSeason == Season.Winter;
			
			// lightIsAlwaysOn applies the night setup even in daytime.
			if(isNight || lightIsAlwaysOn)
			{
				// SetColor on a shared Material changes every renderer that uses it, not only this
				// building.
				for(int i = 0; i < buildingMaterials.Length; i++)
					buildingMaterials[i].SetColor(shaderEmissionColor, windowsLightAtNight);

				for(int i = 0; i < interiorSunLights.Length; i++)
				{
					interiorSunLights[i].color = sunLightColorNight;
					interiorSunLights[i].intensity = windowLightInteriorNight;
					// Beams use the light's index, so volumetricBeams needs at least as many
					// entries as interiorSunLights.
					volumetricBeams[i].color = sunLightColorNight;
				}
			}
			else
			{
				// Winter changes only the window emission, and the interior lights keep their day
				// values.
				if(isWinter)
				{
					for(int i = 0; i < buildingMaterials.Length; i++)
						buildingMaterials[i].SetColor(shaderEmissionColor, windowsLightAtWinter);
				}
				else
				{
					for(int i = 0; i < buildingMaterials.Length; i++)
						buildingMaterials[i].SetColor(shaderEmissionColor, windowsLightAtDay);
				}

				for(int i = 0; i < interiorSunLights.Length; i++)
				{
					interiorSunLights[i].color = sunLightColorDay;
					interiorSunLights[i].intensity = windowLightInteriorDay;
					volumetricBeams[i].color = sunLightColorDay;
				}
			}
		}
		#endregion
	}
}
