using UnityEngine;

namespace MyScripts.Platforms
{
    /// <summary>
    /// The store this desktop build comes from and its signed-in user. There is no store client signed in here:
    /// no user id (unless test mode sets one) and the copy is not confirmed as original.
    /// </summary>
    public class PlatformManager : MonoBehaviour
    {
        public static PlatformManager Instance { get; private set; }

        [Tooltip("Steam, Egs or Gog.")]
        [SerializeField] private string _platformName = "Steam";
        [Tooltip("Lets several copies on one machine play online with made-up user ids.")]
        [SerializeField] private bool _testMode;

        private string _userId = "";

        public bool PlatformIsSteam => _platformName == "Steam";
        public bool PlatformIsEgs => _platformName == "Egs";
        public bool PlatformIsGog => _platformName == "Gog";
        public bool IsInTestMode => _testMode;

        /// <summary>
        /// Only the store's client can confirm that the user owns the game.
        /// </summary>
        public bool IsOriginalCopy => false;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Prefix of the keys the platform's data is kept under (eg. Steam_Elder_talk).
        /// </summary>
        public string GetPlatformName() => _platformName + "_";

        public string GetUserId() => _userId;

        public void SetTestUserId(string userId)
        {
            _userId = userId;
        }
    }
}
