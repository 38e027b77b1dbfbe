// Stand-in for Amazing Assets' Advanced Dissolve (AmazingAssets.AdvancedDissolve): a file imports it and uses none of it.

namespace AmazingAssets.AdvancedDissolve
{
    internal static class AmazingAssetsAdvancedDissolveNamespace { }
}
