/*
 * Keeps a package version and its minimum required version as System.Version for code, while
 * XmlSerializer reads and writes them through the Xml_ string properties, which format on output
 * and parse on input. Text that Version.TryParse rejects leaves the property null instead of
 * failing the load. For example, "1" is rejected because it needs at least major and minor, and so
 * is "1.2.x".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Braranex.DeployingKit.SupportLibrary.Packages
{
	public class PackageVersion
	{
		public PackageVersion()
        { }

		/// <summary>
		/// The strings go through the Xml_ setters, so bad version text yields null properties
		/// rather than an exception.
		/// </summary>
		public PackageVersion(string version, string minimumRequiredVersion, bool hiddenInstallation)
		{
			this.Xml_Value = version;
			this.Xml_MinimumRequiredVersion = minimumRequiredVersion;
			this.HiddenInstallation = hiddenInstallation;
		}

		[XmlIgnore()]
		public Version Value { get; set; }

		[XmlIgnore]
		public Version MinimumRequiredVersion { get; set; }

		[XmlAttribute(AttributeName="Value")]
		public string Xml_Value
		{
            get
            {
                if (this.Value != null)
                {
                    return this.Value.ToString();
                }
                else
                {
                    // An unset Value is written as an empty attribute, which reads back as null.
                    return string.Empty;
                }
            }
            set
            {
                System.Version OutVersion;
                if (System.Version.TryParse(value, out OutVersion))
                {
                    this.Value = OutVersion;
                }
                else
                {
                    this.Value = null;
                }
            }
		}

		[XmlAttribute(AttributeName="MinimumRequiredVersion")]
		public string Xml_MinimumRequiredVersion
		{
            get
            {
                if (this.MinimumRequiredVersion != null)
                {
                    return this.MinimumRequiredVersion.ToString();
                }
                else
                {
                    // Null makes XmlSerializer leave the attribute out, unlike Value, whose getter
                    // never returns null.
                    return null;
                }
            }
            set
            {
                System.Version OutVersion;
                if (System.Version.TryParse(value, out OutVersion))
                {
                    this.MinimumRequiredVersion = OutVersion;
                }
                else
                {
                    this.MinimumRequiredVersion = null;
                }
            }
		}

		/// <summary>
		/// DefaultValue(false) makes XmlSerializer omit the attribute when it is false.
		/// </summary>
		[XmlAttribute(AttributeName="Hidden")]
		[DefaultValue(false)]
		public bool HiddenInstallation { get; set; }
	}
}
