/*
 * Describes one capture: a company code, the server connection shared by all its watched folders,
 * and the folders themselves.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    #endregion

    [Serializable]
    public class CaptureInfo
    {
        public CaptureInfo()
        {
            CompanyCode = "$$";
            // Creating the nested objects here gives a capture element lacking them a default
            // connection and an empty folder list.
            WcfSettings = new WcfServiceHostInfo();
            MonitorPaths = new List<MonitorPathInfo>();
        }

        [XmlAttribute("CompanyCode")]
        public string CompanyCode { get; set; }

        [XmlElement("WcfSettings")]
        public WcfServiceHostInfo WcfSettings { get; set; }

        [XmlArray("MonitorPaths")]
        [XmlArrayItem("MonitorPath")]
        public List<MonitorPathInfo> MonitorPaths { get; set; }
    }
}
