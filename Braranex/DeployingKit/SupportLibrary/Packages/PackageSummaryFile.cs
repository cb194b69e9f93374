/*
 * Describes a package summary as an XmlSerializer document rooted at PackageSummary, with a
 * FileVersion attribute, a name, a base URI and a list of Version entries. Save and LoadFromFile
 * write and read it as UTF-8 XML text through ObjectsUtils. Both helpers throw
 * ArgumentNullException for a null instance but turn every other exception, such as a missing or
 * unreadable file, into a false return.
 */
using System.Collections.Generic;
using Braranex.SDK.CommonsUtils;
using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Packages
{
    [XmlRoot(ElementName = "PackageSummary")]
    public class PackageSummaryFile
    {
        [XmlAttribute(AttributeName = "FileVersion")]
        public int FileVersion
        {
            get { return _FileVersion; }
            set { _FileVersion = value; }
        }
        /// <summary>
        /// Starts at 1, so new summaries are written with FileVersion 1 and a file without the
        /// attribute loads as 1.
        /// </summary>
        private int _FileVersion = 1;

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "BaseUri")]
        public string BaseUri { get; set; }

        [XmlArray(ElementName = "Versions")]
        [XmlArrayItem(ElementName = "Version")]
        public List<PackageVersion> Versions { get; set; }
    }

    public static class Extensions
    {
        public static bool Save(this PackageSummaryFile v, string filePath)
        {
            if (v == null) { throw new System.ArgumentNullException(); }

            try
            {
                string xmlDataCode = ObjectsUtils.ConvertToXML(v, false, true, System.Text.Encoding.UTF8, true);
                System.IO.File.WriteAllText(filePath, xmlDataCode, System.Text.Encoding.UTF8);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool LoadFromFile(this PackageSummaryFile v, string filePath)
        {
            if (v == null) { throw new System.ArgumentNullException(); }

            try
            {
                string xmlCode = System.IO.File.ReadAllText(filePath, System.Text.Encoding.UTF8);
                ObjectsUtils.LoadInstanceFromXML(xmlCode, ref v);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
