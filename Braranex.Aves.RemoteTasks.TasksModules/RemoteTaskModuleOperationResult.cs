using System;
using System.Collections.Generic;
using Braranex.SDK.Logging;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	/// <summary>
	/// Serializable so results return from the module's AppDomain by value together with their
	/// logs.
	/// </summary>
	[Serializable()]
	public abstract class RemoteTaskModuleOperationResult : IRemoteTaskModuleOperationResult
	{

		/// <summary>
		/// Lista dei messaggi di log del task
		/// </summary>
		private IEnumerable<ILogItem> _taskModuleLogsItems;


		/// <summary>
		/// Restituisce il codice di ritorno dell'operazione
		/// </summary>
		public TaskModuleOperationResultCodes ResultCode { get; set; }
		
		/// <summary>
		/// Eventuale errore generato
		/// </summary>
		public String ErrorMessage { get; set; }
		
		/// <summary>
		/// Not set by the constructor; stays null unless a derived type or caller assigns it.
		/// </summary>
		public TaskModuleOperationParametersCollection Parameters { get; set; }

		/// <summary>
		/// Lista dei messaggi di log del task
		/// </summary>
		public IEnumerable<ILogItem> TaskModuleLogsItems
		{
			get { return _taskModuleLogsItems; }
		}


		/// <summary>
		/// Crea una nuova istanza corrente di risultato di esecuzione della singola operazione di modulo
		/// </summary>
		/// <param name="taskModuleLogsItems">lista dei log di esecuzione del modulo</param>
		/// <param name="resultCode">codice identificativo del risultato</param>
		/// <param name="errorMessage">eventuale messaggio di errore</param>
		public RemoteTaskModuleOperationResult(IEnumerable<ILogItem> taskModuleLogsItems, TaskModuleOperationResultCodes resultCode, String errorMessage)
		{
			// A null log list becomes an empty list, so TaskModuleLogsItems never returns null.
			_taskModuleLogsItems = taskModuleLogsItems.NotNull(new List<ILogItem>());
			ResultCode = resultCode;
			ErrorMessage = errorMessage;
		}

	}

}
