/*
 * Runs one crop plot: it grows a planted seed, draws its growth and shows when it needs water or
 * is ready to harvest. Static GameManager events for day passed, watering, planting, fertilizing
 * and harvesting, plus weather changes, reach every crop, so each handler first checks the event's
 * prop id against this prop's owned id. A local action calls the public method with castOnline
 * true, which updates the save data, refreshes the visuals and then sends the Online_ call. A
 * received event calls the same method with castOnline false, so it is not sent again.
 * UpdateHarvestStatus rebuilds the state from save data after each change. UpdateMinorStatus
 * refreshes the water, fertilizer and ground tint every second.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentCrop : JokerBehaviour {
		/// <summary>
		/// The shader property id is looked up once, so the per-second ground tint in
		/// UpdateMinorStatus needs no string lookup.
		/// </summary>
		private static readonly int animColorTexture = Shader.PropertyToID("_ColorTexture");
		[Header("======== CROP (ONLY) SETUP")] 
		
		[Tooltip("We will use this to change color when there is water on it :)")]
		[SerializeField]
		private MeshRenderer cropGround;
		[Tooltip("UI canvas, to disable or enable (performance).")]
		[SerializeField]
		private GameObject uiCanvas;
		[Tooltip("UI for the item to harvest.")]
		[SerializeField]
		private Image uiCropImage;
		[Tooltip("UI to show when water is needed.")]
		[SerializeField]
		private GameObject uiCropWaterNeeded;
		[Tooltip("UI to show when it has fertilizer.")]
		[SerializeField]
		private GameObject uiCropFertilized;
		[Tooltip("UI to show how much longer needed to harvest.")]
		[SerializeField]
		private TextMeshProUGUI uiCropProgressText;
		[Tooltip("Default UI when there is no item crop.")]
		[SerializeField]
		private Sprite uiForNoCrop;
		[Tooltip("Same visuals crops to be used by all crops.")]
		[SerializeField]
		private GameObject[] cropsMiscToUse;
		[Tooltip("Holds data for each item to show as a crop. Add here ALL items that should go on a crop.")]
		[SerializeField]
		private CropHoldData[] cropItemsData;
		[Tooltip("Just to show there is no seed planted.")]
		[SerializeField]
		private GameObject cropPlate;
		
		[Tooltip("The color when the crop is watered.")]
		[SerializeField]
		private Color wateredCrop;
		
		[Tooltip("Is it possible to harvest by the player?")]
		[SerializeField, ReadOnly]
		private bool readyToHarvest;
		
		[Tooltip(
			"Did this way, so players cannot try to harvest again very quickly.")]
		[SerializeField, ReadOnly]
		private bool startedHarvestProcess;
		
		[Header("======== CROP ROTTEN")]
		[Tooltip("The item ID to spawn if the crop is rotten.")]
		[SerializeField]
		private int _itemRottenIdToCreate = 14;
		
		[Tooltip("Add this sprite when the item rotten.")]
		[SerializeField]
		private Sprite _rottenSprite;
		
		[Tooltip("Enable this gameObject when the item rotten.")]
		[SerializeField]
		private GameObject _rottenGameObject;
		
		[Tooltip("Is crop rotten?")]
		[SerializeField, ReadOnly]
		private bool _isRotten;
		
		[Header("======== VFX")]
		
		[SerializeField]
		private GameObject _readyToHarvestVfx;

		
		private InteractionHandler propScript;

		public bool IsRotten => _isRotten;
		
		public bool GetReadyToHarvest => readyToHarvest;
		
		/// <summary>
		/// An item id of -1 marks an empty plot, and any non-negative value is the id of the
		/// planted seed item.
		/// </summary>
		public bool IsSeedPlanted => propScript.GetOwnedSaveData.GetCropItemIdPlanted >= 0;
		public int GetPlantedSeedId => propScript.GetOwnedSaveData.GetCropItemIdPlanted;

		/// <summary>
		/// Removes every handler that Start added to the static events, so they stop firing on a
		/// destroyed component.
		/// </summary>
		private void OnDestroy() {
			GameManager.OnDayPassed -= UpdateHarvestStatus;
			GameManager.OnCropWatered -= OnWateredCalled;
			GameManager.OnPropPlantSeeds -= OnPropPlantSeeds;
			GameManager.OnPropFertilized -= OnPropFertilized;
			GameManager.OnPropCropHarvest -= OnPropCropHarvest;
			TimeWeatherManager.OnWeatherChanged -= UpdateHarvestStatus;
		}

		/// <summary>
		/// propScript must be set here before any handler runs, because every method reads save
		/// data through it. The first full refresh waits 3 seconds, and the minor status repeats
		/// every second from 1 second on.
		/// </summary>
		private void Start() {
			propScript = GetComponent<InteractionHandler>();
			
			GameManager.OnDayPassed += UpdateHarvestStatus;
			GameManager.OnCropWatered += OnWateredCalled;
			GameManager.OnPropPlantSeeds += OnPropPlantSeeds;
			GameManager.OnPropFertilized += OnPropFertilized;
			GameManager.OnPropCropHarvest += OnPropCropHarvest;
			TimeWeatherManager.OnWeatherChanged += UpdateHarvestStatus;
			
			uiCanvas.SetActive(false);
			Invoke(nameof(UpdateHarvestStatus), 3f);
			InvokeRepeating(nameof(UpdateMinorStatus), 1f, 1f);
		}

		/// <summary>
		/// These handlers pass castOnline false, so a change received from the network is applied
		/// without being broadcast again.
		/// </summary>
		private void OnWateredCalled(int propOwnedId) {
			if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId) return;
			WaterCrop(false);
		}
		
		private void OnPropPlantSeeds(int propId, int itemId, int daysToHarvest) {
			if (propScript.GetOwnedSaveData.GetOwnedId != propId) return;
			PlantSeeds(itemId, daysToHarvest, false);
		}

		private void OnPropFertilized(int propId, bool upgraded) {
			if (propScript.GetOwnedSaveData.GetOwnedId != propId) return;
			FertilizeCrop(upgraded, false);
		}

		private void OnPropCropHarvest(int propId) {
			if (propScript.GetOwnedSaveData.GetOwnedId != propId) return;
			HarvestCrop(false);
		}

		/// <summary>
		/// Opening the canvas restarts a 5-second auto-close timer, and closing it hides the canvas
		/// at once.
		/// </summary>
		public void UiCanvasToggle(bool toggle) {
			if (toggle) {
				CancelInvoke(nameof(UiCanvasClose));	
				Invoke(nameof(UiCanvasClose), 5f);
			}
			uiCanvas.SetActive(toggle);
		}

		private void UiCanvasClose() {
			uiCanvas.SetActive(false);
		}

		/// <summary>
		/// The rotten flag is cleared on entry and set again only when the out-of-season branch is
		/// reached, so it always matches the current season.
		/// </summary>
		private void UpdateHarvestStatus() {
			propScript.GetOwnedSaveData.SetIsCrop();
			
			_rottenGameObject.SetActive(false);
			_isRotten = false;
			
			if (propScript.GetOwnedSaveData.GetCropItemIdPlanted == -1) {
				// No seed planted, reset the visuals.
				uiCropImage.sprite = uiForNoCrop;
				uiCropProgressText.text = "";
				cropPlate.SetActive(true);
				SetReadyToHarvest(false);
				
				for (int i = 0; i < cropItemsData.Length; i++) {
					cropItemsData[i].graphicRoot.SetActive(false);
				}
				for (int i = 0; i < cropsMiscToUse.Length; i++) {
					cropsMiscToUse[i].SetActive(false);
				}
				
				return;
			}
			
			cropPlate.SetActive(false);
			
			var itemData = ItemManager.Instance.GetItemDataById(propScript.GetOwnedSaveData.GetCropItemIdPlanted);

			for (int i = 0; i < cropItemsData.Length; i++) {
				cropItemsData[i].graphicRoot.SetActive(false);
			}
			
			for (int i = 0; i < cropsMiscToUse.Length; i++) {
				cropsMiscToUse[i].SetActive(false);
			}
			
			// Out of season and outside a greenhouse, the crop rots and is marked ready to
			// harvest, so it can be cleared and drops the rotten item instead.
			if (!itemData.IsValidSeason(GameManager.Instance.GetCurrentSeason) && !propScript.IsInsideGreenhouse) {
				// Crop is rotten!
				
				uiCropImage.sprite = _rottenSprite;
				uiCropProgressText.text = "";
				SetReadyToHarvest(true);
				_isRotten = true;
				
				_rottenGameObject.SetActive(true);
				
				return;
			}

			uiCropImage.sprite = itemData.CropItemToHarvest.GetPicture;
			// This is the number of days already grown, and zero is raised to 1 so that the
			// division below never divides by zero.
			var dayToHarvest = itemData.CropDaysToHarvest -
			                   propScript.GetOwnedSaveData.GetCropDaysLeftToHarvest;
			
			if (dayToHarvest == 0) dayToHarvest = 1;

			for (int i = 0; i < cropItemsData.Length; i++) {
				// Only the first entry whose Item or ItemOptional matches the planted seed is
				// shown.
				if (cropItemsData[i].Item != itemData && cropItemsData[i].ItemOptional != itemData) continue;

				cropItemsData[i].graphicRoot.SetActive(true);
				for (int j = 0; j < cropItemsData[i].graphicsPhases.Length; j++) {
					cropItemsData[i].graphicsPhases[j].SetActive(false);
				}
				
				// Level graphic.
				if (itemData.CropDaysToHarvest / dayToHarvest > 2) {
					cropItemsData[i].graphicsPhases[0].SetActive(true);
					// Level1
				}
				else if (itemData.CropDaysToHarvest / dayToHarvest <= 1) {
					cropItemsData[i].graphicsPhases[2].SetActive(true);
					// level3
				}
				else {
					cropItemsData[i].graphicsPhases[1].SetActive(true);
					// Level2
				}
					
				break;
			}

			// The 100f keeps the math in floats. With a total of 6 and 2 days left: 100 - 33.3 =
			// 66.7, which is floored to 66%. The crop becomes ready only at 100, which is when no
			// days are left.
			var value = Mathf.Floor(
				100f - (100f * propScript.GetOwnedSaveData.GetCropDaysLeftToHarvest /
				       itemData.CropDaysToHarvest));
			uiCropProgressText.text = value + "%";

			SetReadyToHarvest(value >= 100);

			if (readyToHarvest) {
				uiCropWaterNeeded.SetActive(false);
			}
		}

		/// <summary>
		/// Rain marks the crop watered. The water-needed and fertilized icons show only while the
		/// crop is not ready to harvest.
		/// </summary>
		private void UpdateMinorStatus() {
			if (GameManager.Instance.GetIfItIsRaining) {
				propScript.GetOwnedSaveData.CropSetWatered();
			}
			
			if (!readyToHarvest) {
				uiCropWaterNeeded.SetActive(!propScript.GetOwnedSaveData.IsCropWatered);
			}
			else {
				uiCropWaterNeeded.SetActive(false);
			}
			
			// Reading .material gives this renderer its own material instance, so the tint changes
			// only this plot.
			cropGround.material.SetColor(animColorTexture, propScript.GetOwnedSaveData.IsCropWatered ? wateredCrop : Color.white);

			if (!readyToHarvest) {
				uiCropFertilized.SetActive(propScript.GetOwnedSaveData.IsCropFertilized);
				return;
			}
			
			uiCropFertilized.SetActive(false);

		}

		/// <summary>
		/// Only the side calling with castOnline true drops the harvest and broadcasts it, while a
		/// received harvest only resets the plot. Nothing happens while startedHarvestProcess is
		/// set.
		/// </summary>
		public void HarvestCrop(bool castOnline) {
			if (startedHarvestProcess) return;
			
			if (castOnline) {
				HarvestDropItems();
				GameManager.Instance.Online_PropHarvestCrop(propScript.GetOwnedIdOrSceneryId);
			}
			
			HarvestReset();
		}

		private void HarvestDropItems() {
			ItemData itemToDrop;
			int qtyToDrop;
			
			// A rotten crop drops two of the rotten item, and a healthy one drops the seed's
			// harvest item and quantity, one unit above the prop.
			if (_isRotten) {
				// Spawn rotten item
				itemToDrop = ItemManager.Instance.GetItemDataById(_itemRottenIdToCreate);
				qtyToDrop = 2;
			}
			else {
				// Spawn item crop
				var dataToHarvest = ItemManager.Instance.GetItemDataById(propScript.GetOwnedSaveData.GetCropItemIdPlanted);
				itemToDrop = dataToHarvest.CropItemToHarvest;
				qtyToDrop = dataToHarvest.CropQtyToHarvest;
			}

			GameManager.Instance.CreateItemInScene(itemToDrop, transform.position + new Vector3(0, 1, 0), qtyToDrop, true, itemToDrop.GetBaseResistance, false);
		}

		/// <summary>
		/// After CropHarvest, a rotten plot is emptied with id -1. Otherwise the planted id is read
		/// back and replanted with its full growth days, so the same crop grows again.
		/// </summary>
		private void HarvestReset() {
			VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity, false);
			propScript.GetOwnedSaveData.CropHarvest();

			if (_isRotten) {
				_isRotten = false;
				PlantSeeds(-1, 9999, false);
			}
			else {
				var dataToHarvest = ItemManager.Instance.GetItemDataById(propScript.GetOwnedSaveData.GetCropItemIdPlanted);
				PlantSeeds(dataToHarvest.GetItemDataId, dataToHarvest.CropDaysToHarvest, false);
			}
		}

		/// <summary>
		/// Save data is written before the refresh so the refresh reads the new seed, and the
		/// broadcast comes last.
		/// </summary>
		public void PlantSeeds(int itemId, int daysToHarvest, bool castOnline) {
			propScript.GetOwnedSaveData.CropPlantItem(itemId, daysToHarvest);
			UpdateHarvestStatus();
			if (castOnline) GameManager.Instance.Online_PropPlantSeeds(propScript.GetOwnedIdOrSceneryId, itemId, daysToHarvest);
		}

		/// <summary>
		/// Returning early when the crop is already watered stops repeated waterings, local or
		/// received, from refreshing or broadcasting again.
		/// </summary>
		public void WaterCrop(bool castOnline) {
			if (propScript.GetOwnedSaveData.IsCropWatered) return;
            	
			propScript.GetOwnedSaveData.CropSetWatered();
			UpdateHarvestStatus();
			
			if (castOnline) GameManager.Instance.Online_PropCropSetWatered(propScript.GetOwnedSaveData.GetOwnedId);
		}
		
		public void FertilizeCrop(bool upgraded, bool castOnline) {
			propScript.GetOwnedSaveData.CropSetFertilized(upgraded);
			UpdateHarvestStatus();
			
			if (castOnline) GameManager.Instance.Online_PropFertilizeCrop(propScript.GetOwnedIdOrSceneryId, upgraded);

		}

		/// <summary>
		/// Keeps the ready-to-harvest VFX in step with the flag.
		/// </summary>
		private void SetReadyToHarvest(bool toggle) {
			readyToHarvest = toggle;
			
			_readyToHarvestVfx.SetActive(toggle);
		}
	}
}
