/*
 * Nested static classes group the version 1 service identifiers. Endpoint holds endpoint names and
 * UriSuffix holds relative address paths, each in internal, internal streamed, external and
 * external streamed variants. Matching entries share the same stem: the endpoint names join the
 * version with an underscore, while the URI suffixes put the version after a slash.
 */
namespace Braranex.Aves.RemoteTasks.WCF
{
    public static class Constants
    {
        /// <summary>
        /// contiene le informazioni sul servizio utilizzato
        /// </summary>
        public static class ServiceSuffix
        {
            /// <summary>
            /// contiene le informazioni sul servizio V1
            /// </summary>
            public static class V1
            {
                /// <summary>
                /// contiene le informazioni sull'endpoint
                /// </summary>
                public static class Endpoint
                {
                    public const string INTERNAL_SERVICE_ENDPOINT = "art.internal_v1";
                    public const string INTERNAL_STREAMED_SERVICE_ENDPOINT = "art.internal_streamed_v1";
                    public const string EXTERNAL_SERVICE_ENDPOINT = "art.external_v1";
                    public const string EXTERNAL_STREAMED_SERVICE_ENDPOINT = "art.external_streamed_v1";
                }

                /// <summary>
                /// contiene le informazioni sull'endpoint
                /// </summary>
                public static class UriSuffix
                {
                    /// <summary>
                    /// These carry no scheme or host, so a base address must be supplied to form a
                    /// full service URI.
                    /// </summary>
                    public const string INTERNAL_SERVICE_V1_URI_SUFFIX = "art.internal/v1";
                    public const string INTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX = "art.internal_streamed/v1";
                    public const string EXTERNAL_SERVICE_V1_URI_SUFFIX = "art.external/v1";
                    public const string EXTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX = "art.external_streamed/v1";
                }
            }
        }
    }
}
