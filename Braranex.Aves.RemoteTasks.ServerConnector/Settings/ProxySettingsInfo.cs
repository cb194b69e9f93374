/*
 * Holds a proxy host name and credentials as an XML-serializable class with three string elements.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Security;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.Settings
{
	//##############################################################################################################

	public class ProxySettingsInfo
	{
		#region Properties ***************************************************************************************

		/// <summary>
		/// With IsNullable=false, XmlSerializer leaves the element out when the value is null
		/// rather than writing an empty nil element.
		/// </summary>
		[XmlElement("HostName", IsNullable=false)]
		public String HostName { get; set; }

		[XmlElement("Username", IsNullable=false)]
		public string Username { get; set; }

		/// <summary>
		/// Serialized as plain text in the element, like the other two values.
		/// </summary>
		[XmlElement("Password", IsNullable=false)]
		public string Password { get; set; }

		#endregion ***********************************************************************************************
	}

	//##############################################################################################################
}
