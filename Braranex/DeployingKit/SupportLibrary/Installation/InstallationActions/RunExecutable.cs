using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions
{
    /// <summary>
    /// Starts a program with the given arguments. The path may be relative or use "?TOKEN?"
    /// placeholders.
    /// </summary>
    public class RunExecutable : InstallationAction
    {
        [XmlElement("filePath")]
        public string FilePath { get; set; }
        [XmlElement("arguments")]
        public string Arguments { get; set; }
    }
}
