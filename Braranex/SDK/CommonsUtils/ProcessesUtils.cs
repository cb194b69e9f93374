using System;
using System.Diagnostics;
using System.IO;

namespace Braranex.SDK.CommonsUtils
{
	/// <summary>
	/// Fornisce funzioni di utilità per l'accesso ai processi
	/// </summary>
	static class ProcessesUtils
	{
		/// <summary>
		/// Restituisce il processo padre del processo indicato: read from /proc where the system has
		/// it, from the "Creating Process ID" counter on Windows.
		/// </summary>
		public static Process GetParentProcess(int processId)
		{
			string statFilePath = string.Format("/proc/{0}/stat", processId);
			if (File.Exists(statFilePath))
			{
				// "pid (name) state ppid ...": the name may hold spaces, so the fields are read after its ')'.
				string stat = File.ReadAllText(statFilePath);
				string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
				return Process.GetProcessById(int.Parse(fields[1]));
			}

			string instanceName = Process.GetProcessById(processId).ProcessName;
			using (var counter = new PerformanceCounter("Process", "Creating Process ID", instanceName, true))
			{
				return Process.GetProcessById((int)counter.NextValue());
			}
		}
	}
}
