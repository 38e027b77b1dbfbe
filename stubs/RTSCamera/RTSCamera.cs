// Stand-in for the RTS Camera plug-in (RTSCamera): a file imports it and uses none of it.

namespace RTSCamera
{
    internal static class RTSCameraNamespace { }
}
