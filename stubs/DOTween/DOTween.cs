// Stand-in for DOTween (DG.Tweening): files import the namespace and call none of it.

namespace DG.Tweening
{
    internal static class DGTweeningNamespace { }
}
