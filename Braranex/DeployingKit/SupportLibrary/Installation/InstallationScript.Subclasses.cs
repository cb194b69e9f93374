/*
 * Holds the prerequisite flag and the rollback entries that InstallationScript reads from and
 * writes to XML through XmlSerializer.
 */
using System.Xml;
using System.Xml.Serialization;

using Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions;
using Braranex.SDK;

namespace Braranex.DeployingKit.SupportLibrary.Installation
{
    public class InstallationPrerequisitesInfo
    {
        /// <summary>
        /// Indica che la destinazione di installazione deve esistere
        /// </summary>
        [XmlElement("destinationMustExists")]
        public bool DestinationMustExists { get; set; }
    }

    public class RollbackAction
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create each
        /// rollbackProcedure item.
        /// </summary>
        public RollbackAction() { }
    }
}
