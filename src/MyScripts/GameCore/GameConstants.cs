/*
 * Declares an empty GameConstants class in the game core namespace.
 */
namespace MyScripts.GameCore
{
    public class GameConstants
    {
    }
}
