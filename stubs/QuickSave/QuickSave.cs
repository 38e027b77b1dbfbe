// Stand-in for QuickSave (YF.QuickSave): a file imports it and uses none of it.

namespace YF.QuickSave
{
    internal static class YFQuickSaveNamespace { }
}
