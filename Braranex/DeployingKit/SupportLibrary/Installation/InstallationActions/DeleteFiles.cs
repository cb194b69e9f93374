/*
 * Script action, read from XML, that deletes files matching a search pattern directly inside one
 * directory, leaving subfolders alone.
 */
using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions
{
    public class DeleteFiles : InstallationAction
    {
        [XmlElement("directoryPath")]
        public string DirectoryPath { get; set; }
        [XmlElement("searchPattern")]
        public string SearchPattern { get; set; }
    }
}
