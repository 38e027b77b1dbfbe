using MyScripts.GameCore.CoreHelpers;
using UnityEngine;

namespace Start
{
    /// <summary>The plainest prefabs that hold the game's components, made once and kept out of every scene.</summary>
    public static class Prefabs
    {
        private static GameObject _loadingScreen;

        public static GameObject LoadingScreen => _loadingScreen ??= Host.CreatePrefab("LoadingScreen", go => go.AddComponent<LoadingSceneHandler>());
    }
}
