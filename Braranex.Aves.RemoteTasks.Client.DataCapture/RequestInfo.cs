/*
 * Describes one queued upload: the file's full path and the folder and server configuration it was
 * found under.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture
{
    public class RequestInfo
    {
        public RequestInfo(MonitoringData monitoringData, string filePath)
        {
            this.MonitoringData = monitoringData;
            this.FilePath = filePath;
        }

        public MonitoringData MonitoringData { get; set; }

        public string FilePath { get; set; }
    }
}
