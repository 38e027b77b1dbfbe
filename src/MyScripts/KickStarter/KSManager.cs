using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.KickStarter
{
    /// <summary>
    /// The backer pledge of this player, as a saved profile gives it. Without one it stays None and no pledge reward opens.
    /// </summary>
    public class KSManager : MonoBehaviour
    {
        public static KSManager Instance { get; private set; }

        private KickStarterPledge _backerPledge = KickStarterPledge.None;

        public KickStarterPledge GetBackerPledge => _backerPledge;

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

        public void SetPledge(KickStarterPledge pledge)
        {
            _backerPledge = pledge;
        }
    }
}
