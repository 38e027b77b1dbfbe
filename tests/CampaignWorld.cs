// The campaign as a person reaches it from the start: a new game from the main menu, through the story, until
// GameManager plays on Map-Global.
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public abstract class CampaignWorld : StartWorld
    {
        /// <summary>Slot 0, the four names, CampaignStart, then frames until the game is playing.</summary>
        protected static GameManager NewGame(string playerName = "Ana")
        {
            Run("click MainMenu.SelectProfileSp 0", "type newGamePlayerName " + playerName, "type newGamePropertyName Farm",
                "type newGameTownName Town", "type newGameRegionName Region", "click MainMenu.CampaignStart");
            Assert.True(Host.FramesUntil(() => GameManager.Instance != null && GameManager.Instance.GetGameState == GameState.Playing, 5000));
            return GameManager.Instance;
        }
    }
}
