using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;

namespace Braranex.DeployingKit.SupportLibrary.Installation
{
	/// <summary>
	/// Rappresenta lo script di installazione
	/// </summary>
	[XmlRoot("installationScript")]
	public class InstallationScript
	{

		#region "Properties"

		/// <summary>
		/// Versione del file
		/// </summary>
		[XmlAttribute("version")]
		public string Version { get; set; }

		/// <summary>
		/// Informazioni generali
		/// </summary>
		[XmlElement("properties")]
		public PropertiesInfo Properties { get; set; }

		/// <summary>
		/// Informazioni sulle richieste preliminari di installazione
		/// </summary>
		[XmlElement("prerequisites")]
		public InstallationPrerequisitesInfo Prerequisites { get; set; }

		/// <summary>
		/// Informazioni sulle procedure d'installazione
		/// </summary>
		[XmlArray("installationProcedure")]
		[XmlArrayItem(Type = typeof(CopyDataOnDestination), ElementName = "copyDataOnDestination")]
		[XmlArrayItem(Type = typeof(DeleteFiles), ElementName = "deleteFiles")]
        [XmlArrayItem(Type = typeof(DeleteDirectory), ElementName = "deleteDirectory")]
        [XmlArrayItem(Type = typeof(RunExecutable), ElementName = "runExecutable")]

        public List<InstallationAction> InstallationProcedure { get; set; }

        /// <summary>
        /// Informazioni sulle procedure di rollback
        /// </summary>
        [XmlArray("rollbackProcedure")]
        public List<RollbackAction> RollbackProcedure { get; set; }

		#endregion

		#region "Stati del componente"

        /// <summary>
        /// Default values are set here because XmlSerializer calls this constructor; elements
        /// missing from the XML keep these values, so the lists are never null after loading.
        /// </summary>
        public InstallationScript()
        {
            Version = "1.0";
            
            Properties = new PropertiesInfo();
            Prerequisites = new InstallationPrerequisitesInfo();
            InstallationProcedure = new List<InstallationAction>();
            RollbackProcedure = new List<RollbackAction>();
        }

        #endregion

        #region "Serializzazione"

        /// <summary>
        /// Restituisce un nuovo InstallationScript serializzando i dati contenuti nell'Xml indicato
        /// </summary>
        /// <param name="xmlData">Xml con la serializzazione dei dati</param>
        public static InstallationScript GetNewFromXml(string xmlData)
        {
            // Empty XML returns a default script rather than failing.
            if (xmlData.IsEmpty())
                return new InstallationScript();

            return ObjectsUtils.GetInstanceFromXML<InstallationScript>(xmlData);
        }
	
		/// <summary>
		/// Restituisce un nuovo InstallationScript serializzando i dati contenuti nel File indicato
		/// </summary>
		/// <param name="filePath">File con la serializzazione dei dati</param>
		public static InstallationScript GetNewFromFile(string filePath)
		{
			if (filePath.IsEmpty() || !File.Exists(filePath))
				throw new ArgumentException("File path must be a valid path");

			// The file is read as UTF-8, which matches the encoding used by ToXml; malformed XML
			// throws InvalidOperationException from XmlSerializer.
			return ObjectsUtils.GetInstanceFromXML<InstallationScript>(File.ReadAllText(filePath, Encoding.UTF8));
		}

		/// <summary>
		/// Provvede a salvare i dati in un file
		/// </summary>
		/// <param name="filePath">Percorso del file da salvare</param>
		public void SaveToFile(string filePath)
		{
            try
            {
                // Exceptions are raised, not swallowed, so a failed conversion never writes null
                // to the file.
                string xmlContent = ObjectsUtils.ConvertToXML(this, false, true, Encoding.UTF8, true);
                // WriteAllText without an encoding writes UTF-8 without BOM while the declaration
                // still states utf-8, so GetNewFromFile reads it back consistently.
                File.WriteAllText(filePath, xmlContent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}
	
		/// <summary>
		/// Provvede a restituire i dati sotto forma di stringa xml
		/// </summary>
		public string ToXml()
		{
			try
			{
                return ObjectsUtils.ConvertToXML(this, false, true, Encoding.UTF8, true);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion

        #region "Subclassi"

        public class PropertiesInfo
        {
            /// <summary>
            /// The parameterless constructor is required by XmlSerializer.
            /// </summary>
            public PropertiesInfo() { }
            public PropertiesInfo(string applicationName, string applicationVersion)
            {
                this.ApplicationName = applicationName;
                this.ApplicationVersion = applicationVersion;
            }

            /// <summary>
            /// Nome dell'applicazione
            /// </summary>
            [XmlElement("applicationName")]
            public string ApplicationName { get; set; }
            /// <summary>
            /// Numero di versione dell'applicazione
            /// </summary>
            [XmlElement("applicationVersion")]
            public string ApplicationVersion { get; set; }
        }

		#endregion
	}
}
