// Stand-ins for PUN's ServerSettings asset (Photon.Pun.ServerSettings) and its Photon.Realtime.AppSettings:
// the settings ConnectUsingSettings connects with.
using System;
using UnityEngine;

namespace Photon.Realtime
{
    [Serializable]
    public class AppSettings
    {
        /// <summary>The region to connect to; null or empty: the best one the name server offers.</summary>
        public string FixedRegion;
    }
}

namespace Photon.Pun
{
    public class ServerSettings : ScriptableObject
    {
        public Realtime.AppSettings AppSettings = new Realtime.AppSettings();
    }
}
