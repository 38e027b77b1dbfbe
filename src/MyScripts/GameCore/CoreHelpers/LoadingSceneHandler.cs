using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// The loading screen: the caller instantiates its prefab and names the scene to load; the screen stays
    /// while the scene loads and goes once it is in.
    /// </summary>
    public class LoadingSceneHandler : MonoBehaviour
    {
        public static LoadingSceneHandler Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetSceneName(string sceneName)
        {
            StartCoroutine(LoadScene(sceneName));
        }

        private IEnumerator LoadScene(string sceneName)
        {
            yield return SceneManager.LoadSceneAsync(sceneName);
            Destroy(gameObject);
        }
    }
}
