using System;
using Braranex.SDK.Logging;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	/// <summary>
	/// Marked serializable so entries can cross the AppDomain boundary by value inside results.
	/// </summary>
	[Serializable()]
	public class RemoteTaskModuleLogItem : ILogItem
	{
		private string _contextData;
		private DateTime _dateAndTime;
		private LogTypes _logType;
		private String _message;

		/// <summary>
		/// Restituisce il contesto dati dell'informazione
		/// </summary>
		public string ContextData
		{
			get { return _contextData; }
		}

		/// <summary>
		/// Restituisce data e ora del log
		/// </summary>
		public DateTime DateAndTime
		{
			get { return _dateAndTime; }
		}

		/// <summary>
		/// Tipo di log
		/// </summary>
		public LogTypes LogType
		{
			get { return _logType; }
		}

		/// <summary>
		/// Messaggio
		/// </summary>
		public String Message
		{
			get { return _message; }
		}

		/// <summary>
		/// Crea una nuoda istanza corrente di log
		/// </summary>
		/// <param name="logType"></param>
		/// <param name="message"></param>
		public RemoteTaskModuleLogItem(String contextData, LogTypes logType, String message)
		{
			this._contextData = contextData;
			// Takes the local time of the domain creating the entry; use the other constructor to
			// keep an existing timestamp.
			this._dateAndTime = DateTime.Now;
			this._logType = logType;
			this._message = message;
		}

		/// <summary>
		/// Crea una nuova istanza corrente di log
		/// </summary>
		/// <param name="logType"></param>
		/// <param name="message"></param>
		public RemoteTaskModuleLogItem(String contextData, DateTime logDate, LogTypes logType, String message)
		{
			// This overload keeps the given date, so entries can be rebuilt with their original
			// time.
			this._contextData = contextData;
			this._dateAndTime = logDate;
			this._logType = logType;
			this._message = message;
		}


	}
}
