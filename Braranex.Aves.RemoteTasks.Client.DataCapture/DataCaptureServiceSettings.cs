/*
 * Carries what the service takes from its host: a log sink, which may be null, the folder holding
 * the settings file, which is required, and the proxy given to every server connection.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture
{
    #region Usings

    using global::Braranex.SDK.Logging;
    using System.Net;

    #endregion

    public class DataCaptureServiceSettings
    {
        public DataCaptureServiceSettings(ILoggingService logs, string settingsDirPath, IWebProxy proxy)
        {
            this.Logs = logs;
            this.SettingsDirPath = settingsDirPath;
            this.Proxy = proxy;
        }

        public ILoggingService Logs { get; set; }

        public string SettingsDirPath { get; set; }

        public IWebProxy Proxy { get; set; }
    }
}
