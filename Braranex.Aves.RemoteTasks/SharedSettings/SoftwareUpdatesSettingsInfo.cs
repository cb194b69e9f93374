/*
 * Holds the software update settings written and read by XmlSerializer, one element per property.
 * Field initializers give the defaults, which stay in place when the XML lacks an element; none of
 * the setters checks its value.
 */
namespace Braranex.Aves.RemoteTasks.SharedSettings
{
	using System.Xml.Serialization;
	using Braranex.SDK.CommonsUtils;

	/// <summary>
	/// Keeps track of all settings for software updates.
	/// </summary>
	public class SoftwareUpdatesSettingsInfo
	{
        /// <summary>
        /// XmlSerializer writes and reads the XmlEnum names such as "ASK_BEFORE", not the numbers
        /// 10, 20 and 30.
        /// </summary>
        public enum UpdateModalities
        {
            [XmlEnum("AUTOMATIC")]
            InstallUpdatesAutomatically = 10,
            [XmlEnum("ASK_BEFORE")]
            AskBeforeInstall = 20,
            [XmlEnum("NEVER_CHECK")]
            NeverCheckForUpdates = 30
        }

		[XmlElement("SoftwareUpdatesUri", IsNullable=false)]
		public string SoftwareUpdatesUri
		{
			get
			{
				return this._softwareUpdatesUri;
			}
			set
			{
                this._softwareUpdatesUri = value;
			}
		}
		/// <summary>
		/// Default address used when the XML gives no SoftwareUpdatesUri.
		/// </summary>
		private string _softwareUpdatesUri = "http://updates.example/public/Aves/ART/Client";

        [XmlElement("CheckInterval", IsNullable = false)]
        public int CheckInterval
        {
            get
            {
                return this._checkInterval;
            }
            set
            {
                this._checkInterval = value;
            }
        }
        /// <summary>
        /// Defaults to 30; there is no range check here, so zero or negative values read from the
        /// XML are kept as given.
        /// </summary>
        private int _checkInterval = 30;

		[XmlElement("UseDefaultCredentials", IsNullable = false)]
		public bool UseDefaultCredentials
		{
			get
			{
				return this._useDefaultCredentials;
			}
			set
			{
				this._useDefaultCredentials = value;
			}
		}
		private bool _useDefaultCredentials = true;

		/// <summary>
		/// These strings are stored and returned unchanged; no encryption or decryption happens in
		/// this class.
		/// </summary>
		[XmlElement("EncryptedUserDomainName", IsNullable = false)]
		public string EncryptedUserDomainName { get; set; }

		[XmlElement("EncryptedUsername", IsNullable = false)]
		public string EncryptedUsername { get; set; }

		[XmlElement("EncryptedPassword", IsNullable = false)]
		public string EncryptedPassword { get; set; }

        [XmlElement("UpdateModality", IsNullable = false)]
        public UpdateModalities UpdateModality
        {
            get
            {
                return this._updateModality;
            }
            set
            {
                this._updateModality = value;
            }
        }
        /// <summary>
        /// Updates install automatically unless the XML says otherwise.
        /// </summary>
        private UpdateModalities _updateModality = UpdateModalities.InstallUpdatesAutomatically;
	}
}
