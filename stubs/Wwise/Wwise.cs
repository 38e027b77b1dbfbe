// Stand-in for the Wwise namespace (Audiokinetic's sound engine): a file imports it and uses none of it.

namespace Wwise
{
    internal static class WwiseNamespace { }
}
