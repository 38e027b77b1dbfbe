// Stand-in for Colorful FX (Colorful): a file imports it and uses none of it.

namespace Colorful
{
    internal static class ColorfulNamespace { }
}
