using System;

namespace MyScripts.GameCore.CoreHelpers
{
    /// <summary>
    /// Gameplay options (1 on, 0 off; HourFormat 0 is 24h; OnlineRegion 0 is all), kept in PlayerPrefs by CoreManager.
    /// </summary>
    [Serializable]
    public class GameSettingsData
    {
        public int ShowXp;
        public int AutoItemDrag;
        public int HourFormat;
        public int OnlineRegion;
        public int AutoSave;
        public int TutorialEnabled;
        public int VehicleControlLegacy;
    }
}
