// Stand-in for the polygonfactory namespace (an art pack's scripts): a file imports it and uses none of it.

namespace polygonfactory
{
    internal static class polygonfactoryNamespace { }
}
