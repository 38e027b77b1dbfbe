// Stand-in for the namespace UnityEngine.UIElements (Unity's UI Toolkit): files import it and use none of it.
namespace UnityEngine.UIElements
{
    internal static class UIElementsNamespace { }
}
