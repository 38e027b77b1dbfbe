namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// The player's stat bars in the stats window (UiPlayerStats._statsBars), in their order:
    /// level, health and stamina, then the buffs in the order of PlayerBuffs.
    /// </summary>
    public enum PlayerStats
    {
        LevelXp = 0, Health, Stamina,
        Poisoned, Hungry, Thirsty, Tired, WellFed, WellRested
    }
}
