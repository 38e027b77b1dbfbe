// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): a file imports it and uses none of it.

namespace UnityStandardAssets.ImageEffects
{
    internal static class UnityStandardAssetsImageEffectsNamespace { }
}
