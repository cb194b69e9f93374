using System;
using Braranex.SDK.Logging;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	/// <summary>
	/// Serializable so the context travels by value into the module's AppDomain.
	/// </summary>
	[Serializable()]
	public class TaskModuleOperationContext : ITaskModuleOperationContext
	{
		
		/// <summary>
		/// All fields are set only by the constructor; the type exposes no setters, so a context is
		/// fixed once built.
		/// </summary>
		private DateTime _RequestDate;
		private String _FullUserName;
		private String _FullMachineName;

		private String _SourceApplicationName;
		private String _SourceApplicationVersion;

		private String _PrimaryCustomerIdentifier;
		private String _SecondaryCustomerIdentifier;

		private String _WorkingDirectoryPath;

		/// <summary>
		/// Configurazione
		/// </summary>
		private String _configuration;
		
		/// <summary>
		/// Restituisce la data della richiesta
		/// </summary>
		public DateTime RequestDate
		{
			get { return _RequestDate; }
		}

		/// <summary>
		/// Restituisce il nome utente completo di chi ha effettuato la richiesta
		/// [ DominioRete\NomeUtente ]
		/// </summary>
		public String FullUserName
		{
			get { return _FullUserName; }
		}

		/// <summary>
		/// Restituiscele informazioni sulla macchina client da cui proviene la richiesta
		/// </summary>
		public String FullMachineName
		{
			get { return _FullMachineName; }
		}

		/// <summary>
		/// Restituisce il nome dell'applicazione cliente dell'operazione
		/// </summary>
		public string SourceApplicationName
		{
			get { return _SourceApplicationName; }
		}

		/// <summary>
		/// Restituisce la versione dell'applicazione cliente
		/// </summary>
		public string SourceApplicationVersion
		{
			get { return _SourceApplicationVersion; }
		}


		/// <summary>
		/// Restituisce la chiave primaria per l'identificazione utente
		/// </summary>
		public string PrimaryCustomerIdentifier
		{
			get { return _PrimaryCustomerIdentifier; }
		}


		/// <summary>
		/// Restituisce la chiave secondaria per l'identificazione utente
		/// </summary>
		public string SecondaryCustomerIdentifier
		{
			get { return _SecondaryCustomerIdentifier; }
		}

		/// <summary>
		/// Percorso completo della cartella di lavoro corrente
		/// </summary>
		public string WorkingDirectoryPath
		{
			get { return _WorkingDirectoryPath; }
		}

		/// <summary>
		/// Free text passed through unchanged; nothing here parses it.
		/// </summary>
		public string Configuration
		{
			get {return _configuration; }
		}

		/// <summary>
		/// Crea un nuovo contesto di operazione remota
		/// </summary>
		/// <param name="requestDate"></param>
		/// <param name="fullUserName"></param>
		/// <param name="fullMachineName"></param>
		/// <param name="sourceApplicationName"></param>
		/// <param name="sourceApplicationVersion"></param>
		/// <param name="primaryCustomerIdentifier"></param>
		/// <param name="secondaryCustomerIdentifier"></param>
		/// <param name="workingDirectoryPath"></param>
		/// <param name="configuration"></param>
		public TaskModuleOperationContext(DateTime requestDate,
			String fullUserName, String fullMachineName,
			String sourceApplicationName, String sourceApplicationVersion,
			String primaryCustomerIdentifier, String secondaryCustomerIdentifier,String workingDirectoryPath,
			String configuration)
		{
			// Values are stored as given, with no null or format checks.
			_RequestDate = requestDate;
			_FullUserName = fullUserName;
			_FullMachineName = fullMachineName;
			_SourceApplicationName = sourceApplicationName;
			_SourceApplicationVersion = sourceApplicationVersion;
			_PrimaryCustomerIdentifier = primaryCustomerIdentifier;
			_SecondaryCustomerIdentifier = secondaryCustomerIdentifier;
			_WorkingDirectoryPath = workingDirectoryPath;
			_configuration = configuration;

		}

		/// <summary>
		/// Validation accepts every context and leaves validationError untouched.
		/// </summary>
		public bool Validate(ref string validationError)
		{
			return true;
		}
	}
}
