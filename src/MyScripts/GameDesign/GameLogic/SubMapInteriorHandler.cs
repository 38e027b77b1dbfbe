using MyScripts.GameCore;
using UnityEngine;

/// SYNERGY: Prefab (SubMap) in global scene
/// Description: It should be attached to our prefabs we instantiate in the
/// global map. This component handles all map transitions.

namespace MyScripts.GameDesign.GameLogic
{
    public class SubMapInteriorHandler : UnityEngine.MonoBehaviour
    {
        [Header("======== CHECK CORRECT ORDER")]
        [Tooltip("Set all gameObjects considered interiors. There can be null/empty slots. Order should be the same in playerSpawnList spawn ids from GameManager.")]
        [SerializeField] private GameObject[] sceneInteriors;

        [Header("======== MULTIPLAYER")]
        [Tooltip("If online and set true, it will enable all interiors and no need to disable.")]
        [SerializeField] private bool _enableAllInteriorsForOnline = true;


        private void Start()
        {
            // Null slots are kept so indices stay aligned with spawn ids. The flag applies whether
            // or not the game is online; false starts every interior disabled.
            for (int i = 0; i < sceneInteriors.Length; i++)
            {
                if (sceneInteriors[i] != null)
                    sceneInteriors[i].SetActive(_enableAllInteriorsForOnline);
            }

            // Skipped when no GameManager instance exists.
            if (GameManager.Instance != null)
                GameManager.Instance.Game_PreLoadInteriors(sceneInteriors);
        }
    }
}
