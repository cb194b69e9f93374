/*
 * Holds proxy settings written and read by XmlSerializer, one element per property. The three
 * flags start true, so XML lacking those elements yields a proxy in use, the default proxy server
 * and default credentials; the string properties start null.
 */
namespace Braranex.Aves.RemoteTasks.SharedSettings
{
	using System.Xml.Serialization;

	public class ProxySettingsInfo
	{
		[XmlElement("UseProxyServer")]
		public bool UseProxyServer
		{
			get
			{
				return _useProxyServer;
			}
			set
			{
				_useProxyServer = value;
			}
		}
		private bool _useProxyServer = true;		

		[XmlElement("UseDefaultProxyServer")]
		public bool UseDefaultProxyServer
		{
			get
			{
				return _useDefaultProxyServer;
			}
			set
			{
				_useDefaultProxyServer = value;
			}
		}
		private bool _useDefaultProxyServer = true;        

		[XmlElement("ProxyServerName", IsNullable=false)]
		public string ProxyServerName { get; set; }

		[XmlElement("UseDefaultCredentials", IsNullable=false)]
		public bool UseDefaultCredentials
		{
			get
			{
				return _useDefaultCredentials;
			}
			set
			{
				_useDefaultCredentials = value;
			}
		}
		private bool _useDefaultCredentials = true;

		/// <summary>
		/// The three Encrypted values are stored and returned unchanged; nothing in this class
		/// encrypts or decrypts them.
		/// </summary>
		[XmlElement("EncryptedUserDomainName", IsNullable=false)]
		public string EncryptedUserDomainName { get; set; }

		[XmlElement("EncryptedUsername", IsNullable=false)]
		public string EncryptedUsername { get; set; }

		[XmlElement("EncryptedPassword", IsNullable=false)]
		public string EncryptedPassword { get; set; }
	}
}
