namespace MyScripts.Multiplayer
{
    /// <summary>
    /// Online part of a thrown item (weapon, pet ball): it gives the item its id in the room,
    /// so that whoever collects or destroys it can destroy it for every player.
    /// </summary>
    public class MultiplayerThrowableItem : MultiplayerHelperBase
    {
    }
}
