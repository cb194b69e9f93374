/*
 * Script action, read from XML, naming one directory to delete recursively if it exists.
 */
using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions
{
    public class DeleteDirectory : InstallationAction
    {
        [XmlElement("path")]
        public string Path { get; set; }
    }
}
