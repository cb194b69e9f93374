/*
 * Fixed text for the version 1 legacy tools service: an endpoint name prefix plus a local
 * named-pipe address prefix and suffix.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools
{
    public static class Constants
    {
        public const string LEGACY_TOOLS_SERVICE_V1_ENDPOINT_PREFIX = "LegacyTools_V1_";
        public const string LEGACY_TOOLS_SERVICE_V1_URI_PREFIX = "net.pipe://localhost/Aves/LegacyTools/v1/";
        public const string LEGACY_TOOLS_SERVICE_V1_URI_SUFFIX = "";
    }
}
