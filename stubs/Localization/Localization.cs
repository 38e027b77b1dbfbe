// Stand-in for Unity's Localization package (UnityEngine.Localization.Settings): a file imports it and uses none of it.

namespace UnityEngine.Localization.Settings
{
    internal static class UnityEngineLocalizationSettingsNamespace { }
}
