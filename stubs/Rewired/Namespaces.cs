// Stand-in for Rewired's namespaces that the game only imports (Rewired.Data, Rewired.UI.ControlMapper): declared, nothing used.
namespace Rewired.Data { internal static class NamespaceOnly { } }
namespace Rewired.UI.ControlMapper { internal static class NamespaceOnly { } }
