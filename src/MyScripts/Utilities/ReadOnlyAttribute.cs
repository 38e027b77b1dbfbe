using UnityEngine;

namespace MyScripts.Utilities
{
    /// <summary>
    /// Shows a serialized field in the inspector without letting it be edited (values the game itself sets).
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
