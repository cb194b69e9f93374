/*
 * Script action, read from XML, that copies the package data into the destination and can empty
 * the destination first.
 */
using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions
{
    public class CopyDataOnDestination : InstallationAction
    {
        [XmlElement("clearDestinationBeforeCopy")]
        public bool ClearDestinationBeforeCopy { get; set; }
    }
}
