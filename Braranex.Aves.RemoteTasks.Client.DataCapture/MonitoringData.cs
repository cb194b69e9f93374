/*
 * Pairs a watched folder with the server settings of its capture; one instance per folder is
 * shared by its watcher entry and by every request queued from it.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture
{
    #region Usings

        using Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos;
    
    #endregion

    public class MonitoringData
    {
        public MonitoringData(MonitorPathInfo monitorPath, WcfServiceHostInfo wcfSettings)
        {
            this.MonitorPath = monitorPath;
            this.WcfSettings = wcfSettings;
        }

        public WcfServiceHostInfo WcfSettings { get; set; }

        public MonitorPathInfo MonitorPath { get; set; }
    }
}
