// Stand-in for Opsive's Ultimate Inventory System UI namespaces: a file imports them and uses none of them.

namespace Opsive.UltimateInventorySystem.UI.Panels
{
    internal static class OpsiveUltimateInventorySystemUIPanelsNamespace { }
}

namespace Opsive.UltimateInventorySystem.UI.Item
{
    internal static class OpsiveUltimateInventorySystemUIItemNamespace { }
}

namespace Opsive.UltimateInventorySystem.UI.Item.ItemActions
{
    internal static class OpsiveUltimateInventorySystemUIItemItemActionsNamespace { }
}
