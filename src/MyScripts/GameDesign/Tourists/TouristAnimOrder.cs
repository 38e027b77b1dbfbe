namespace MyScripts.GameDesign.Tourists
{
    /// <summary>
    /// Tourist animations: the values of the Animator's "ActionId" parameter (-1 is none).
    /// </summary>
    public enum TouristAnimOrder
    {
        SitIn = 0, Sidle, MiscAction
    }
}
