/*
 * Describes one watched folder: whether it is active, the key sent with each upload, its path and
 * the file pattern to match.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos
{
    #region Usings

    using System;
    using System.Xml.Serialization;

    #endregion

    [Serializable]
    public class MonitorPathInfo
    {
        public MonitorPathInfo()
        {
            Enabled = false;
            // An empty SearchPattern makes the service watch and list every file through the
            // pattern *.*.
            SearchPattern = string.Empty;
            CaptureKey = string.Empty;
            Path = string.Empty;
        }

        [XmlAttribute("Enabled")]
        public bool Enabled { get; set; }

        [XmlElement("CaptureKey")]
        public string CaptureKey { get; set; }

        [XmlElement("Path")]
        public string Path { get; set; }

        [XmlElement("SearchPattern")]
        public string SearchPattern { get; set; }
    }
}
