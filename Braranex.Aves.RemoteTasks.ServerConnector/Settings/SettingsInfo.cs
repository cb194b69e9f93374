/*
 * Describes the connector settings file as an XML tree rooted at "Settings", with a General
 * section holding the service address and a Logs section holding log options. Each section is
 * created with defaults, so a file that leaves out an element keeps the default for it. The log
 * setters coerce invalid values back to the defaults instead of throwing.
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

	/// <summary>
	/// Defines a class to encapsulates client connector settings files
	/// </summary>
	[XmlRoot("Settings")]
	public class SettingsInfo
	{
		#region GENERAL PROPERTIES *******************************************************************************

		[XmlElement("General", IsNullable=false)]
		public GeneralSettingsInfo General
		{
			get { return _General; }
			set { _General = value; }
		} private GeneralSettingsInfo _General = new GeneralSettingsInfo();

		public class GeneralSettingsInfo
		{
			/// <summary>
			/// Used when the file gives no ServiceUri; it points at port 55001 on the local
			/// machine.
			/// </summary>
			private const string DEFAULT_SERVICE_URI = "net.tcp://localhost:55001";

			[XmlElement("ServiceUri", IsNullable=false)]
			public string ServiceUri
			{
				get { return _ServiceUri; }
				set { _ServiceUri = value; }
			} private string _ServiceUri = DEFAULT_SERVICE_URI;
		}

		#endregion

		#region LOGS SETTINGS PROPERTIES *************************************************************************

		[XmlElement("Logs", IsNullable=false)]
		public LogsSettingsInfo Logs
		{
			get { return _Logs; }
			set { _Logs = value; }
		} private LogsSettingsInfo _Logs = new LogsSettingsInfo();

		public class LogsSettingsInfo
		{
			private const int _DEFAULT_LOGS_DURATION = 7;
			private const string _DEFAULT_LOGS_VERBOSITY = "MEDIUM";
			private const bool _DEFAULT_TRACING_ENABLED = false;

			/// <summary>
			/// A stored value is always at least 1, because the setter turns anything below 1 into
			/// the default.
			/// </summary>
			private int _LogsDuration = _DEFAULT_LOGS_DURATION;
			[XmlElement("LogsDuration", IsNullable=false)]
			public int LogsDuration
			{
				get { return this._LogsDuration; }
				set
				{
					// Example: 0 or -3 becomes 7, while 14 is kept as 14.
					if (value < 1) _LogsDuration = _DEFAULT_LOGS_DURATION;
					else _LogsDuration = value;
				}
			}

			private string _LogsVerbosity = _DEFAULT_LOGS_VERBOSITY;
			[XmlElement("LogsVerbosity", IsNullable=false)]
			public string LogsVerbosity
			{
				get { return this._LogsVerbosity; }
				set
				{
					// Trim and ToUpper mean " high " is stored as "HIGH"; a null value throws
					// NullReferenceException here.
					value = value.Trim().ToUpper();
					switch (value)
					{
						case "HIGH": case "MEDIUM": case "LOW": break;
						// Any other text, such as "VERBOSE", is stored as "MEDIUM".
						default: value = _DEFAULT_LOGS_VERBOSITY; break;
					}
					this._LogsVerbosity = value;
				}
			}

			/// <summary>
			/// Tracing stays off unless the file sets the element to true.
			/// </summary>
			bool _TracingEnabled = _DEFAULT_TRACING_ENABLED;
			[XmlElement("TracingEnabled", IsNullable=false)]
			public bool TracingEnabled
			{
				get { return _TracingEnabled; }
				set { _TracingEnabled = value; }
			}
		}

		#endregion
	}

	//##############################################################################################################
}
