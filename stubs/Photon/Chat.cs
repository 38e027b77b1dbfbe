// Stand-in for Photon Chat (Photon.Chat): a file imports it and uses none of it.

namespace Photon.Chat
{
    internal static class PhotonChatNamespace { }
}
