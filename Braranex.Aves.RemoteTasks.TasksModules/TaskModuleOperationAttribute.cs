using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	/// <summary>
	/// Definisce i metadati per la configurazione dell'operazione
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class TaskModuleOperationAttribute : Attribute
	{

		/// <summary>
		/// Both values are fixed at construction; the attribute is allowed once per class.
		/// </summary>
		private String _OperationName;
		private bool _ExecuteOnIndependentProcess;
	
		/// <summary>
		/// Restituisce il nome dell'operazione
		/// </summary>
		public String OperationName
		{
			get { return _OperationName; }
		}


		/// <summary>
		/// Specifica se l'operazione deve essere eseguita in un processo separato
		/// </summary>
		public bool ExecuteOnIndependentProcess
		{
			get { return _ExecuteOnIndependentProcess; }
		}
	

		/// <summary>
		/// Crea una nuova istanza corrente di attributi 
		/// </summary>
		/// <param name="operationName"></param>
		/// <param name="executeOnIndependentProcess"></param>
		public TaskModuleOperationAttribute(String operationName, bool executeOnIndependentProcess)
		{
			this._OperationName = operationName;
			this._ExecuteOnIndependentProcess = executeOnIndependentProcess;
		}

		

	}
}
