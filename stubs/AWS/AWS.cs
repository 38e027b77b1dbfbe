// Stand-in for the AWS namespace: a file imports it and uses none of it.

namespace AWS
{
    internal static class AWSNamespace { }
}
