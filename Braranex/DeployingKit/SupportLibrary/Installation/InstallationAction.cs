using System;
using System.Xml.Serialization;

using Braranex.SDK;

namespace Braranex.DeployingKit.SupportLibrary.Installation
{
    /// <summary>
    /// Rappresenta un'azione di installazione
    /// </summary>
    public abstract class InstallationAction
    {
        #region " Proprietà "

        /// <summary>
        /// ID
        /// </summary>
        [XmlAttribute("id")]
        public string ID { get; set; }

        /// <summary>
        /// Descrizione della procedura
        /// </summary>
        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Indica di ignorare eventuali errori in fase di esecuzione
        /// </summary>
        [XmlAttribute("ignoreErrors")]
        public bool IgnoreErrors { get; set; }

        #endregion

        #region " Stati del componente "

        public InstallationAction()
        {
            // Every new action gets a fresh GUID ID; during deserialisation it is replaced by the
            // "id" attribute when one is present.
            ID = Guid.NewGuid().ToString();
        }

        #endregion
    }
}
