using MyScripts.GameCore;
using MyScripts.GameDesign;
using MyScripts.GameDesign.Characters;
using UnityEngine;

/// SYNERGY: GameManager, MapTransitionPrefab, Player
/// Description: It should be attached to our transition prefabs that need to be
/// in the game scene. This component handles the Player and others characters entering
/// the area that expects map transition.

namespace MyScripts.GameDesign.GameLogic
{
    public class SubMapTransition : JokerBehaviour
    {
        [Header("!!! DO NOT REPLACE THE PREFAB in game scene !!!")]
        [Tooltip("You need to set this for greater or equal than zero. Check according to the WorldScenesAndPoints above")] 
        [SerializeField] private int playerSpawnPointId = -1;
        
        [Tooltip("Where should the player go and load?")]
        [SerializeField] private WorldScenesAndPoints pointToGo;

        #region UNITY FUNCTIONS
        private void Start()
        {
            if (playerSpawnPointId == -1)
                Debug.LogError("ERROR: transition script, var playerSpawnPointId, is wrong!");
        }

        private void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Player"))
            {
                // In multiplayer, only the locally owned player triggers the transition. Requires
                // a PlayerController on any object tagged Player.
                if (IsMultiplayer)
                {
                    if (!other.GetComponent<PlayerController>().Online_IsMine) return;
                }
                GameManager.Instance.Game_TransitionScene(pointToGo, playerSpawnPointId);
                // Disabled after firing so a single entry cannot start the transition twice.
                gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
