/*
 * Handles a buried treasure in the map that gives one random item from a configured list once
 * digging is finished. In multiplayer a non-master client calling SpawnItems with castOnline only
 * sends a request through GameManager. The OnTreasureTrySpawnItem event then runs
 * SpawnItems(false) on the prop whose scenery id matches. Every caller that gets past that request
 * finishes the dig on its TreasureHandler, but only the master client, or a single-player game,
 * creates the reward item.
 */
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.TreasureSystem;
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentTreasure : GameCore.JokerBehaviour
    {
        [Header("======== SETUP")] 
        [Tooltip("It will give one of these items.")] [SerializeField] private ItemData[] _itemsToGive;
        [Tooltip("The treasure handler for this treasure in map. Needs to be manually set.")] [SerializeField] private TreasureHandler _treasureHandler;


        private InteractionHandler _interactionHandler;
        
        public ItemData[] GetItemsToGive => _itemsToGive;
        public TreasureHandler GetTreasureHandler => _treasureHandler;


        private void OnEnable()
        {
            GameManager.OnTreasureTrySpawnItem += OnReceiveTrySpawn;
        }
        
        private void OnDisable()
        {
            GameManager.OnTreasureTrySpawnItem -= OnReceiveTrySpawn;
        }

        private void Start()
        {
            // Fetched in Start and used by both the event handler and SpawnItems, so neither works
            // when it is missing.
            _interactionHandler = GetComponent<InteractionHandler>();
            
            if(!_interactionHandler) Debug.LogError("ERROR: interaction handler not found for treasure component!");
        }
        
        private void OnReceiveTrySpawn(int propId)
        {
            if(_interactionHandler.GetSceneryPropId != propId) return;
            
            SpawnItems(false);
        }
        
        /// <summary>
        /// Spawn items when treasure has been dug entirely.
        /// </summary>
        public void SpawnItems(bool castOnline)
        {
            // The request carries the owned or scenery id, and the handler above compares it with
            // GetSceneryPropId.
            if (IsMultiplayer && castOnline && !IsMasterClient)
            {
                GameManager.Instance.Online_TreasureTrySpawnItems(_interactionHandler.GetOwnedIdOrSceneryId);
                return;
            }
            
            _treasureHandler.FinishTreasureDigging();
            
            // A non-master client reaching this point has already finished the dig locally but
            // creates no item, so the reward is created only once.
            if(IsMultiplayer && !IsMasterClient) return;
            
            // grant random reward from the list ------
            var randomResult = Random.Range(0, _itemsToGive.Length);
            GameManager.Instance.CreateItemInScene(_itemsToGive[randomResult], transform.position, 1, false, _itemsToGive[randomResult].GetBaseResistance, false);
        }
    }
}
