/*
 * Runs a pet home prop. It stores food and water levels and the allowed pet kinds in the owned
 * save data of the InteractionHandler on the same object, and shows them on a canvas and as food
 * and water graphics. Local changes go through AddFood and AddWater, which can broadcast the
 * change through GameManager. In multiplayer the master client also broadcasts the absolute levels
 * after each change. Incoming GameManager events are filtered by owned id and applied with
 * broadcasting off, so a received message is not sent back out.
 */
using Cinemachine;
using Facepunch.Steamworks;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentPetHouse : JokerBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("What kind of pets this prop can serve as home?")]
        [SerializeField] private PetId[] petsThatCanLiveHere;
        [SerializeField] private Transform placeToSleep;

        [Header("======== GRAPHICS")]
        [Tooltip("Show or hide the food available as graphics.")]
        [SerializeField] private GameObject graphicsFood;        
        [Tooltip("Show or hide the water available as graphics.")]
        [SerializeField] private GameObject graphicsWaterOn;
        
        [Header("======== UI SETUP")]
        [Tooltip("UI canvas, to disable or enable (performance).")]
        [SerializeField] private GameObject uiCanvas;
        [Tooltip("UI for the amount of food.")]
        [SerializeField] private TextMeshProUGUI uiFoodAvailable;
        [Tooltip("UI for the amount of water.")]
        [SerializeField] private TextMeshProUGUI uiWaterAvailable;
        [Tooltip("UI for how many pets there are already inside.")]
        [SerializeField] private TextMeshProUGUI uiPetsInside;
        
        [Header("======== AI Destinations")]
        [Tooltip("Destinations mainly for online, since we need to sync positions to make it lighter.")]
        [SerializeField] private Transform[] _petAiDestinations;

        private InteractionHandler propScript;
        public Transform GetPlaceToSleep => placeToSleep;

        private void OnDestroy()
        {
            GameManager.OnPropPetAddWater -= OnReceiveWater;
            GameManager.OnPropPetAddFood -= OnReceiveFood;
            GameManager.OnPropPetSyncFoodAndWater -= OnReceiveSyncFoodAndWater;
        }

        private void Start()
        {
            // Subscribing here and unsubscribing in OnDestroy keeps the handlers attached while
            // the object is disabled too.
            GameManager.OnPropPetAddWater += OnReceiveWater;
            GameManager.OnPropPetAddFood += OnReceiveFood;
            GameManager.OnPropPetSyncFoodAndWater += OnReceiveSyncFoodAndWater;
            
            // Every method below reads save data through this handler, so the handler must be on
            // the same GameObject.
            propScript = GetComponent<InteractionHandler>();
            
            uiCanvas.SetActive(false);
            
            UpdateData();
            UpdateStatus();
        }

        private void OnReceiveWater(int propOwnedId, float amount)
        {
            // Events for other pet homes are ignored by comparing owned ids.
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
            
            // Broadcasting is off because the change came from the network. On the master,
            // AddWater still sends an absolute sync afterwards.
            AddWater(amount, false);
        }

        private void OnReceiveFood(int propOwnedId, float amount)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
            
            AddFood(amount, false);
        }
        
        private void OnReceiveSyncFoodAndWater(int propOwnedId, float food, float water)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
                return;
            
            Online_SyncWaterAndFood(food, water, false);
        }
        
        private void UpdateData()
        {
            // Each time the prop starts, the save entry is registered as a pet home and the
            // allowed pet kinds are stored.
            propScript.GetOwnedSaveData.SetPetHome();
            propScript.GetOwnedSaveData.SetPetListId(petsThatCanLiveHere);
        }

        private void UpdateStatus()
        {
            // Levels are shown rounded to whole numbers, so 42.6 becomes '43%'.
            uiFoodAvailable.text = propScript.GetOwnedSaveData.GetPetFoodQty.ToString("f0") + "%";
            uiWaterAvailable.text = propScript.GetOwnedSaveData.GetPetWaterQty.ToString("f0") + "%";
            var petsInside = GameManager.Instance.Pet_GetQtyInsideProp(propScript.GetOwnedIdByPlayer);
            // The capacity shown is fixed at one pet.
            uiPetsInside.text = petsInside + "/" + 1;
            
            // The graphics show only above 5, so a level of exactly 5 hides them.
            graphicsFood.SetActive(propScript.GetOwnedSaveData.GetPetFoodQty > 5);              // 5%
            graphicsWaterOn.SetActive(propScript.GetOwnedSaveData.GetPetWaterQty > 5);          // 5%
        }

        public void UiCanvasToggle(bool toggle)
        {
            if (toggle)
            {
                // to avoid UI staying on forever if triggering issues
                CancelInvoke(nameof(UiCanvasClose));
                // Each time the canvas is opened, the five-second close timer restarts. Closing
                // with false does not cancel a pending close, so that close still runs.
                Invoke(nameof(UiCanvasClose), 5f);
                
                UpdateStatus();
            }
            
            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            uiCanvas.SetActive(false);
        }
        
        public PetId GetOnePetLivingHere()
        {
            // An empty list returns PetId.None instead of causing an index error.
            if (petsThatCanLiveHere.Length == 0)
                return PetId.None;
            
            return petsThatCanLiveHere[0];
        }
        
        public void AddFood(float amount, bool castOnline)
        {
            // The amount is applied as a change to the stored level, and then the UI refreshes.
            propScript.GetOwnedSaveData.PetFoodQtyChange(amount);
            UpdateStatus();
            
            // Only the change amount is broadcast, keyed by the owned or scenery id.
            if (castOnline)
                GameManager.Instance.Online_PropPetAddFood(propScript.GetOwnedIdOrSceneryId, amount);

            // for online, also sync every time new food/water is gathered
            if (IsMultiplayer && IsMasterClient)
                Online_SyncWaterAndFood(propScript.GetOwnedSaveData.GetPetFoodQty, propScript.GetOwnedSaveData.GetPetWaterQty, true);
        }

        public void AddWater(float amount, bool castOnline)
        {
            propScript.GetOwnedSaveData.PetWaterQtyChange(amount);
            UpdateStatus();
            
            if (castOnline)
                GameManager.Instance.Online_PropPetAddWater(propScript.GetOwnedIdOrSceneryId, amount);
            
            // for online, also sync every time new food/water is gathered
            if (IsMultiplayer && IsMasterClient)
                Online_SyncWaterAndFood(propScript.GetOwnedSaveData.GetPetFoodQty, propScript.GetOwnedSaveData.GetPetWaterQty, true);
        }

        /// <summary>
        /// Overwrites both levels with absolute values instead of applying a change. Receivers call
        /// this with castOnline false so the sync is not echoed back.
        /// </summary>
        private void Online_SyncWaterAndFood(float food, float water, bool castOnline)
        {
            propScript.GetOwnedSaveData.PetFoodAndWaterSet(food, water);

            if (castOnline)
                GameManager.Instance.Online_PropPetSyncWaterAndFood(propScript.GetOwnedIdOrSceneryId, food, water);
            
            UpdateStatus();
        }
    }
}
