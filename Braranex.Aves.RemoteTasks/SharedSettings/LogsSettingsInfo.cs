namespace Braranex.Aves.RemoteTasks.SharedSettings
{
	using System;
	using System.Xml.Serialization;
	using Braranex.SDK.CommonsUtils;

	/// <summary>
	/// Log settings persisted as XML; both setters force values into the admitted range when the
	/// file is loaded.
	/// </summary>
	public class LogsSettingsInfo
	{
		#region Constants
		private const int DEFAULT_LOGS_DURATION = 7;
		private const string DEFAULT_LOGS_VERBOSITY = "NORMAL";
		#endregion

		[XmlElement("Duration", IsNullable=false)]
		public int LogsDuration
		{
			get
			{
				return _LogsDuration;
			}
			set
			{
				// Workaraund: in caso di valore negativo (possibile ad ex. nel caso di arithmetic overflow) ripristina il valore di default.
				if (value < 1)
				{
					value = LogsSettingsInfo.DEFAULT_LOGS_DURATION;
				}

				this._LogsDuration = value;
			}
		}
		private int _LogsDuration = DEFAULT_LOGS_DURATION;

		[XmlElement("Verbosity", IsNullable = false)]
		public string LogsVerbosity
		{
			get
			{
				return _LogsVerbosity;
			}
			set
			{
				// Workaraund 20131005: If the value is not admitted reset it to the default value.
				value = value.Trim().ToUpper();
				switch (value)
				{
					case "DISABLED":
					// The default "NORMAL" is one of the admitted values; anything else, such as
					// "VERBOSE", is stored as "NORMAL".
					case LogsSettingsInfo.DEFAULT_LOGS_VERBOSITY:
					case "LOW":
					case "MINIMAL":
					case "HIGH":
					case "MEDIUM":
						// Do nothing
						break;
					default:
						// Reset to Default
						value = LogsSettingsInfo.DEFAULT_LOGS_VERBOSITY;
						break;
				}

				this._LogsVerbosity = value;
			}
		}
		private string _LogsVerbosity = DEFAULT_LOGS_VERBOSITY;
    }
}
