/*
 * Drives a prop that serves as a home for farm animals. Its food, water and item stock live in the
 * owned save data reached through the sibling InteractionHandler, and are mirrored on a
 * world-space panel and on food and water meshes. Start subscribes to GameManager and StaffManager
 * events, caches the handler, marks the save data as an animal home and draws the first status.
 * Every farm receives every event and keeps only those whose owned id matches its own. In
 * multiplayer the master client follows each food or water addition with its absolute totals, so
 * all copies converge.
 */
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameCore;
using TMPro;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentAnimalFarm : JokerBehaviour {
        [Header("======== SETUP"), Tooltip("What kind of animals this prop can serve as home?")]
        [SerializeField] private AnimalIds[] animalsThatCanLiveHere;
        [Tooltip("What items does this animal prop creates? Progress comes from the animals in CreaturesManager.")]
        [SerializeField] private AnimalData _animalForItemCreation;
        [SerializeField] private Transform placeToSleep;

        [Header("======== GRAPHICS"), Tooltip("Show or hide the food available as graphics.")]
        [SerializeField] private GameObject[] graphicsFood;
        [Tooltip("Show or hide the water available as graphics.")]
        [SerializeField] private GameObject graphicsWaterOn;
        [Tooltip("Show or hide the water available as graphics.")]
        [SerializeField] private GameObject graphicsWaterOff;

        [Header("======== UI SETUP"), Tooltip("UI canvas, to disable or enable (performance).")]
        [SerializeField] private GameObject uiCanvas;
        [Tooltip("UI to show how many items are available for the player to get.")]
        [SerializeField] private TextMeshProUGUI uiItemsAvailable;
        [Tooltip("UI for the amount of food.")]
        [SerializeField] private TextMeshProUGUI uiFoodAvailable;
        [Tooltip("UI for the amount of water.")]
        [SerializeField] private TextMeshProUGUI uiWaterAvailable;
        [Tooltip("UI for how many animals there are already inside.")]
        [SerializeField] private TextMeshProUGUI uiAnimalsInside;

        [Header("======== AI Destinations"), Tooltip("Destinations mainly for online, since we need to sync positions " +
                 "to make it lighter.")]
        [SerializeField] private Transform[] _animalAiDestinations;
        /// <summary>
        /// Assigned in Start; every handler and action reaches the shared save data through it, so
        /// the public actions need Start to have run.
        /// </summary>
        private InteractionHandler propScript;

        #region Getters

        public ItemData GetItemToCreateWhenReady
        { get { return _animalForItemCreation.GetItemToCreateWhenReady; } }
        
        public Transform GetPlaceToSleep
        { get { return placeToSleep; } }

        #endregion
        
        #region Events

        /// <summary>
        /// Subscriptions pair Start with OnDestroy rather than enable and disable, so a deactivated
        /// farm still applies network and staff updates to its save data.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.OnPropAnimalItemReset -= OnResetItemCreation;
            GameManager.OnPropAnimalAddWater -= OnReceiveWater;
            GameManager.OnPropAnimalAddFood -= OnReceiveFood;
            GameManager.OnPropAnimalSyncFoodAndWater -= OnReceiveSyncFoodAndWater;
            StaffManager.OnStaffAddResources -= OnStaffAddedResource;
        }

        private void Start()
        {
            GameManager.OnPropAnimalItemReset += OnResetItemCreation;
            GameManager.OnPropAnimalAddWater += OnReceiveWater;
            GameManager.OnPropAnimalAddFood += OnReceiveFood;
            GameManager.OnPropAnimalSyncFoodAndWater += OnReceiveSyncFoodAndWater;
            StaffManager.OnStaffAddResources += OnStaffAddedResource;
            
            propScript = GetComponent<InteractionHandler>();
            uiCanvas.SetActive(false);

            UpdateData();
            UpdateStatus();
        }

        private void OnResetItemCreation(int propOwnedId)
        {
            // Drops broadcasts meant for other props; the handlers below repeat this check and
            // pass castOnline false so a received change is not broadcast again.
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            ResetItemBeenCreated(false);
        }
        
        private void OnReceiveWater(int propOwnedId, float amount)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            AddWater(amount, false);
        }
        
        private void OnReceiveFood(int propOwnedId, float amount)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            AddFood(amount, false);
        }

        private void OnReceiveSyncFoodAndWater(int propOwnedId, float food, float water)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }
            
            Online_SyncWaterAndFood(food, water, false);
        }

        /// <summary>
        /// typeOfResource 0 sets food and water both to 100 as absolute values and broadcasts them;
        /// any other value adds 100 water and broadcasts that delta. For example, food 40 and water
        /// 30 become 100 and 100 for type 0, while type 1 leaves food at 40 and adds 100 to the
        /// water.
        /// </summary>
        private void OnStaffAddedResource(int propOwnedId, int typeOfResource)
        {
            if (propScript.GetOwnedSaveData.GetOwnedId != propOwnedId)
            { return; }

            // Food = 0
            if (typeOfResource == 0)
            { Online_SyncWaterAndFood(100, 100, true); }
            
            // Water = 1
            else
            { AddWater(100, true); }
        }
        
        #endregion

        #region Func

        /// <summary>
        /// Runs on every Start, so the save data takes this prefab's home flag and allowed animal
        /// ids even when loaded from an earlier save.
        /// </summary>
        private void UpdateData()
        {
            // Keep this prop as animal home
            propScript.GetOwnedSaveData.SetAnimalHome();
            
            // Send list of animals that can live here
            propScript.GetOwnedSaveData.SetAnimalListId(animalsThatCanLiveHere);
        }

        private void UpdateStatus()
        {
            // Num of items ready to create
            uiItemsAvailable.text = "x" + propScript.GetOwnedSaveData.GetAnimalItemsAvailable;
            
            // Num of food available
            uiFoodAvailable.text = propScript.GetOwnedSaveData.GetAnimalFoodQty.ToString("f0") + "%";
            // The f0 format rounds away decimals, so water at 57.6 shows as 58%.
            uiWaterAvailable.text = propScript.GetOwnedSaveData.GetAnimalWaterQty.ToString("f0") + "%";

            // Capacity depends on the first allowed animal: a chick uses the coop maximum, a calf
            // or lamb the barn maximum, a piglet the pigsty maximum; any other id leaves the label
            // text unchanged.
            int animalsInside = GameManager.Instance.Animal_GetQtyInsideProp(propScript.GetOwnedIdByPlayer);
            if (animalsThatCanLiveHere[0] == AnimalIds.Chick)
            { uiAnimalsInside.text = animalsInside + "/" + GameManager.Instance.GetMaxAnimalsForCoop; }
            
            else if (animalsThatCanLiveHere[0] == AnimalIds.Calf || animalsThatCanLiveHere[0] == AnimalIds.Lamb)
            { uiAnimalsInside.text = animalsInside + "/" + GameManager.Instance.GetMaxAnimalsForBarn; }
            
            else if (animalsThatCanLiveHere[0] == AnimalIds.Piglet)
            { uiAnimalsInside.text = animalsInside + "/" + GameManager.Instance.GetMaxAnimalsForPigsty; }
            
            int foodGraphicsLength = graphicsFood.Length;
            // Scales the food percentage to the number of food meshes, and mesh i is shown while i
            // is below this value. With 4 meshes and food at 50 the value is 2, so meshes 0 and 1
            // show; food at 0 shows none and food at 100 shows all four.
            float foodCalculation = (propScript.GetOwnedSaveData.GetAnimalFoodQty * foodGraphicsLength) / 100;

            // Food holders
            for (int i = 0; i < foodGraphicsLength; i++)
            { graphicsFood[i].SetActive((i < foodCalculation)); }

            // Water feeder
            graphicsWaterOn.SetActive((propScript.GetOwnedSaveData.GetAnimalWaterQty > 5));
            // Together with the line above, this keeps exactly one water mesh active: the on mesh
            // when water is above 5, the off mesh at 5 or below.
            graphicsWaterOff.SetActive((propScript.GetOwnedSaveData.GetAnimalWaterQty <= 5));
        }

        /// <summary>
        /// Opening restarts a 5-second auto-close. CancelInvoke drops any earlier pending close so
        /// it cannot cut the new window short, and the status is redrawn before the panel shows.
        /// Closing does not cancel a pending close, which later just hides the panel again.
        /// </summary>
        public void UiCanvasToggle(bool toggle)
        {
            if (toggle)
            {
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5);
                UpdateStatus();
            }
            uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        { uiCanvas.SetActive(false); }

        /// <summary>
        /// Which animal this prop can serve as home?
        /// </summary>
        /// <returns></returns>
        public AnimalIds GetOneAnimalLivingHere()
        {
            // An empty array yields AnimalIds.None instead of an index error.
            if (animalsThatCanLiveHere.Length == 0)
            { return AnimalIds.None; }
            
            // There will be only ONE id in this array
            return animalsThatCanLiveHere[0];
        }
        #endregion
        
        #region Actions
        /// <summary>
        /// Add food to AnimalFarm
        /// </summary>
        /// <param name="amount"></param>
        public void AddFood(float amount, bool castOnline)
        {
            // Applies the delta locally, redraws, and with castOnline sends the same delta to
            // peers. The master client then also sends its absolute totals, even for deltas it
            // received, so a client that adds 20 food afterwards gets the master's resulting
            // totals.
            propScript.GetOwnedSaveData.AnimalFoodQtyChange(amount);
            UpdateStatus();
            
            if (castOnline)
            { GameManager.Instance.Online_PropAnimalAddFood(propScript.GetOwnedIdOrSceneryId, amount); }
            
            // Since the Master Client has control and logic, make it sync
            if (IsMultiplayer && IsMasterClient)
            {
                Online_SyncWaterAndFood(propScript.GetOwnedSaveData.GetAnimalFoodQty, 
                    propScript.GetOwnedSaveData.GetAnimalWaterQty, true);
            }
        }

        /// <summary>
        /// Add water to AnimalFarm
        /// </summary>
        /// <param name="amount"></param>
        public void AddWater(float amount, bool castOnline)
        {
            propScript.GetOwnedSaveData.AnimalWaterQtyChange(amount);
            UpdateStatus();
            
            if (castOnline)
            { GameManager.Instance.Online_PropAnimalAddWater(propScript.GetOwnedIdOrSceneryId, amount); }
            
            // Since the Master Client has control and logic, make it sync
            if (IsMultiplayer && IsMasterClient)
            {
                Online_SyncWaterAndFood(propScript.GetOwnedSaveData.GetAnimalFoodQty, 
                    propScript.GetOwnedSaveData.GetAnimalWaterQty, true);
            }
        }
        
        public void ResetItemBeenCreated(bool castOnline)
        {
            // Clears every item waiting in the home; with castOnline the reset is broadcast so
            // other copies clear too.
            propScript.GetOwnedSaveData.AnimalRemoveAllItems();

            if (castOnline)
            { GameManager.Instance.Online_PropAnimalItemReset(propScript.GetOwnedIdOrSceneryId); }
        }

        private void Online_SyncWaterAndFood(float food, float water, bool castOnline)
        {
            // Sets both values absolutely instead of adding to them, and unlike AddFood and
            // AddWater it triggers no further master sync, so a received sync ends here.
            propScript.GetOwnedSaveData.AnimalFoodAndWaterSet(food, water);
            
            if (castOnline)
            { GameManager.Instance.Online_PropAnimalSyncWaterAndFood(propScript.GetOwnedIdOrSceneryId, food, water); }
            
            UpdateStatus();
        }
        
        #endregion

    }
}
