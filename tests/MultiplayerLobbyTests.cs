// Issue 7: hosting from the multiplayer lobby goes through the platform's ownership check first.
using MyScripts.GameCore;
using MyScripts.Multiplayer;
using MyScripts.Platforms;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MultiplayerLobbyTests : TestWorld
    {
        [Fact]
        public void LobbyDoesNotConnectWhenThePlatformCannotConfirmTheCopy()
        {
            MultiplayerLobby lobby = null;
            MultiplayerCore core = null;
            Host.Build(() =>
            {
                Add<CoreManager>("CoreManager");
                Add<PlatformManager>("PlatformManager");
                core = Add<MultiplayerCore>("MultiplayerCore");
                lobby = Add<MultiplayerLobby>("MultiplayerLobby");
                Set(lobby, "_multiplayerCore", core);
                Set(lobby, "_jokerBehaviour", lobby.gameObject.AddComponent<JokerBehaviour>());
                Get<GameObject>(lobby, "_uiFriendsWindow").SetActive(false); // a console-only window
            });
            Host.Frame();

            string log = "";
            LogCallback listen = (msg, _, _) => log += msg + "\n";
            Application.logMessageReceived += listen;
            lobby.StartCoroutine(lobby.PrepareLobby(false, "Ana"));
            Host.Frames(5);
            Application.logMessageReceived -= listen;

            Assert.Contains("game might NOT BE ORIGINAL", log);
            Assert.True(Get<GameObject>(lobby, "_uiLobbyWindow").activeSelf);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.False(core.IsConnecting);
            Assert.False(Get<GameObject>(lobby, "_uiMainCanvas").activeSelf);
        }
    }
}
