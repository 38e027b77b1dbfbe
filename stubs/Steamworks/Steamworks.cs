// Stand-in for the Steamworks.NET and Facepunch.Steamworks namespaces: files import them and call none of them.

namespace Steamworks
{
    internal static class SteamworksNamespace { }
}

namespace Facepunch.Steamworks
{
    internal static class FacepunchSteamworksNamespace { }
}
