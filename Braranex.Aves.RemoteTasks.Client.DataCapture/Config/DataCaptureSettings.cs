/*
 * Reads and writes the capture configuration as an XML file with a Settings root, holding a
 * version, a global on/off switch and the list of captures. GetNewAndLoad creates a default file
 * when none exists, parses it, and can write the result straight back so the file gains entries it
 * lacks.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture.Config
{
    #region Usings

    using Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos;
    using global::Braranex.SDK.CommonsUtils;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    #endregion

    [XmlRoot("Settings")]
    public class DataCaptureSettings
    {
        /// <summary>
        /// These defaults go into a new file, and XmlSerializer keeps them for anything the file
        /// omits; Enabled false means a fresh file watches nothing.
        /// </summary>
        public DataCaptureSettings()
        {
            Version = "1.0";
            Enabled = false;
            Captures = new List<CaptureInfo>();
        }

        [XmlAttribute("Version")]
        public string Version { get; set; }

        [XmlAttribute("Enabled")]
        public bool Enabled { get; set; }

        [XmlArray("Captures")]
        [XmlArrayItem("Capture")]
        public List<CaptureInfo> Captures { get; set; }

        #region Load / Save

        /// <summary>
        /// Restituisce l'istanza di DataCaptureSettings caricando le configurazioni dal file specificato
        /// </summary>
        public static DataCaptureSettings GetNewAndLoad(string settingsFilePath, bool autoUpdateSettings)
        {
            // se il file non esiste
            if (!File.Exists(settingsFilePath))
            {
                var s = new DataCaptureSettings();
                s.Save(settingsFilePath);
            }

            var xml = File.ReadAllText(settingsFilePath, Encoding.UTF8);

            // When parsing yields null, the rewrite below is skipped and null is returned to the
            // caller.
            var ret = ObjectsUtils.GetInstanceFromXML<DataCaptureSettings>(xml);

            // se auto aggiornamento, salvo il file con nuovo tag (o tag alterato)
            if (autoUpdateSettings && ret != null)
            {
                // XmlSerializer builds objects through their parameterless constructors and sets
                // only what the file holds, so this save writes omitted attributes and elements
                // with their defaults.
                ret.Save(settingsFilePath);
            }

            return ret;
        }

        public void Save(string configFilePath)
        {
            var xml = ObjectsUtils.ConvertToXML(this, false, true, Encoding.UTF8, true);
            // The old file is removed before the new text is written in its place.
            FilesUtils.TryToDelete(configFilePath, true);
            File.WriteAllText(configFilePath, xml, Encoding.UTF8);
        }

        #endregion
    }
}
