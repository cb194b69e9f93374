using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	/// <summary>
	/// Base for module operations; it derives from MarshalByRefObject so the host calls it through
	/// a proxy across the module's AppDomain instead of copying the object.
	/// </summary>
	public abstract class RemoteTaskModuleOperation<TExecResponse> : MarshalByRefObject,
		IRemoteTaskModuleOperation<TExecResponse> where TExecResponse : IRemoteTaskModuleOperationResult
	{

		/// <summary>
		/// Raccolta record di log memorizzati
		/// </summary>
		private List<RemoteTaskModuleLogItem> _logs = new List<RemoteTaskModuleLogItem>();

		/// <summary>
		/// Esegue l'operazione remota
		/// </summary>
		/// <param name="context"></param>
		/// <param name="config"></param>
		/// <param name="parameters"></param>
		/// <param name="attachments"></param>
		/// <returns></returns>
		public abstract TExecResponse Execute(ITaskModuleOperationContext context,
			ITaskModuleOperationParametersCollection config,
			ITaskModuleOperationParametersCollection parameters, TaskModuleOperationAttachment[] attachments);

		/// <summary>
		/// Restituisce le informazioni sul modulo
		/// </summary>
		/// <returns></returns>
		public String GetInfo()
		{
			// Name and version both come from the runtime type, so the version is the module's own.
			Assembly asm = GetType().Assembly;
			FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(asm.Location);
			return String.Format("{0}-{1}", GetType().Name, fvi.FileVersion);
		}

		/// <summary>
		/// Restituisce la lista di log dell'operazione eseguita
		/// </summary>
		/// <returns></returns>
		protected IEnumerable<ILogItem> GetLogs()
		{
			// Returns a copy, so callers never see entries appended after this call.
			return _logs.ToList();
		}


		/// <summary>
		///  Aggiunge un log di errore
		/// </summary>
		/// <param name="exception"></param>
		protected void AppendErrorLog(Exception exception)
		{
			// A null exception adds no entry at all.
			if (exception == null)
				return;
			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Error, exception.ToString()));
		}

		/// <summary>
		/// Articolo di aggiunta del log degli errori
		/// </summary>
		/// <param name="message"></param>
		/// <param name="exception"></param>
		/// <param name="messageParameters"></param>
		protected void AppendErrorLog(String message,Exception exception, params String[] messageParameters)
		{
			String cMessage = String.Empty;

			// A bad format string or a mismatched placeholder count must not stop the run; the
			// entry is still added, possibly with an empty or partial message.
			try
			{
				cMessage = String.Format(message, messageParameters);
			}
			catch
			{
			}

			// The exception text goes on its own line after the formatted message.
			if (exception != null)
				cMessage += Environment.NewLine + exception.ToString();

			// Added even when formatting failed, so every call leaves exactly one entry.
			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Error, cMessage));
		}

		/// <summary>
		/// Articolo di aggiunta del log degli errori
		/// </summary>
		/// <param name="message"></param>
		/// <param name="messageParameters"></param>
		protected void AppendErrorLog(String message, params String[] messageParameters)
		{
			String cMessage = String.Empty;

			// Formatting failures are swallowed; the entry then carries an empty message.
			try
			{
				cMessage = String.Format(message, messageParameters);
			}
			catch
			{
			}

			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Error, cMessage));

		}

		/// <summary>
		/// Aggiunge un log di avviso
		/// </summary>
		/// <param name="message"></param>
		/// <param name="messageParameters"></param>
		protected void AppendAlertLog(String message, params String[] messageParameters)
		{
			String cMessage = String.Empty;

			// Formatting failures are swallowed here as in the error overloads.
			try
			{
				cMessage = String.Format(message, messageParameters);
			}
			catch
			{
			}

			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Warning, cMessage));
		}

		/// <summary>
		/// Aggiunge un log di debug
		/// </summary>
		/// <param name="message"></param>
		/// <param name="messageParameters"></param>
		protected void AppendDebugLog(String message, params String[] messageParameters)
		{
			String cMessage = String.Empty;

			// Formatting failures are swallowed here as in the error overloads.
			try
			{
				cMessage = String.Format(message, messageParameters);
			}
			catch
			{
			}

			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Debug, cMessage));
		}

		/// <summary>
		/// Aggiunge una log informativo
		/// </summary>
		/// <param name="message"></param>
		/// <param name="messageParameters"></param>
		protected void AppendInfoLog(String message, params String[] messageParameters)
		{
			String cMessage = String.Empty;

			// Formatting failures are swallowed here as in the error overloads.
			try
			{
				cMessage =  String.Format(message, messageParameters);
			}
			catch
			{
			}

			_logs.Add(new RemoteTaskModuleLogItem(GetInfo(), LogTypes.Info, cMessage));
		}

	}

}
