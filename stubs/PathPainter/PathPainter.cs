// Stand-in for the Path Painter plug-in (PathPainter): a file imports it and uses none of it.

namespace PathPainter
{
    internal static class PathPainterNamespace { }
}
