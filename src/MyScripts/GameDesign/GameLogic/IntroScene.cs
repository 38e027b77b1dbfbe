/*
 * Spawns a loading screen at scene start and passes the serialized next-scene name to the shared
 * loading handler.
 */
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class IntroScene : JokerBehaviour
    {
        [SerializeField] private GameObject loadingScreenPrefab;

        /// <summary>
        /// A value set in the Inspector replaces this default.
        /// </summary>
        [SerializeField] private string nextSceneName = "1-MainMenu";

        private void Start()
        {
            Instantiate(loadingScreenPrefab);
            LoadingSceneHandler.Instance.SetSceneName(nextSceneName);
        }
    }
}
