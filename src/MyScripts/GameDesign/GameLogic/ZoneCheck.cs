namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Checks of the zone the player is in. The HUD imports it (using static); no member of it is called yet.
    /// </summary>
    public static class ZoneCheck
    {
    }
}
