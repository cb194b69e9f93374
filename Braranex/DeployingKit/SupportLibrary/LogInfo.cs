/*
 * Holds one log entry stamped with the local time when it is constructed, and renders it as a
 * single text line carrying an upper-case level tag.
 */
using System;
using System.Text;


namespace Braranex.DeployingKit.SupportLibrary
{
	public class LogInfo
	{
		public enum LogTypes
		{
			DebugLog,
			InfoLog,
			ErrorLog,
			AlertLog
		}

		private DateTime _LogTime;
		public DateTime LogTime { get { return _LogTime; } }

		private LogTypes _LogType = LogTypes.InfoLog;
		public LogTypes LogType { get { return _LogType; } }

		private String _Message = String.Empty;
		public String Message { get { return _Message; } }

		public LogInfo(LogTypes logType, String message)
		{
			_LogTime = DateTime.Now;
			_LogType = logType;
			_Message = message;
		}

		public override string ToString()
		{
			StringBuilder sbLog = new StringBuilder();

			String logType = String.Empty;
			switch (_LogType)
			{
				case LogTypes.DebugLog:
					logType = "DEBUG";
					break;
				case LogTypes.InfoLog:
					logType = "INFO";
					break;
				case LogTypes.ErrorLog:
					logType = "ERROR";
					break;
				case LogTypes.AlertLog:
					logType = "ALERT";
					break;

				// Only a value outside the four defined members reaches this branch, and it is
				// tagged like a debug entry.
				default:
					logType = "DEBUG";
					break;

			}

			// CRLF, CR and LF each become a space, so a multi-line message still prints as one
			// line. The time shows four fractional-second digits.
			sbLog.AppendFormat(">> {0} [{1}] {2}", this.LogTime.ToString("yyyy-MM-dd HH:mm:ss.ffff"), logType, Message.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " "));

			return sbLog.ToString();
		}
	}
}
