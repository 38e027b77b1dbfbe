namespace MyScripts.GameDesign.ShopSystem
{
    /// <summary>
    /// Tabs of the shop menu, in the order of the HUD's shop menu buttons. The inventory tab stays usable while the shop is open.
    /// </summary>
    public enum ShopMenuTab
    {
        Inventory = 0
    }
}
