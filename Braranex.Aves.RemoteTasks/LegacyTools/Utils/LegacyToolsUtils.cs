/*
 * Builds a LegacyToolParentProcessInfo from a process, identified directly, by id, or as the
 * parent of a given process, by matching the process name against known launchers. Each path ends
 * in GetProcessInfo(Process), which sets the process type and the AvesConnectionID that
 * ClientHostFactoryService uses in the named-pipe endpoint name and URI. Exceptions are swallowed
 * in GetProcessInfo(Process) and in GetParentProcessInfoFromParentProcess. GetProcessInfo(int)
 * does not catch the error from Process.GetProcessById when no process has that id.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.Utils
{
	using System;
	using System.Diagnostics;
	using Braranex.SDK.CommonsUtils;
	using System.Xml.Serialization;

	public static class LegacyToolsUtils
	{
		#region Public methods
		/// <summary>
		/// Never throws: any failure while finding the parent gives an empty info.
		/// </summary>
		public static LegacyToolParentProcessInfo GetParentProcessInfoFromParentProcess(int currentProcessId)
		{
			try
			{
				var parentProc = ProcessesUtils.GetParentProcess(currentProcessId);
				return LegacyToolsUtils.GetProcessInfo(parentProc);
			}
			catch (Exception)
			{
                // A null process gives an info with no process and no other field set by this
                // code.
                return LegacyToolsUtils.GetProcessInfo(null);
			}
		}

		public static LegacyToolParentProcessInfo GetProcessInfo(int processId)
		{
			var proc = Process.GetProcessById(processId);
			return LegacyToolsUtils.GetProcessInfo(proc);
		}

		public static LegacyToolParentProcessInfo GetProcessInfo(Process proc)
		{
			var parentInfo = new LegacyToolParentProcessInfo();

			try
			{
				// The process is stored before its name is read, so if reading ProcessName throws,
				// the info keeps the process while type and connection id stay as the new info
				// starts.
				parentInfo.ProcessInfo = proc;

				if (parentInfo.ProcessInfo != null)
				{
					switch (parentInfo.ProcessInfo.ProcessName.ToUpper())
					{
						case "WEXA":
							// ABAL
                            parentInfo.ProcessType = LegacyToolParentProcessInfo.ProcessTypes.Abal;
							// For example, a WEXA process with id 4120 gives "ABAL_4120".
							parentInfo.AvesConnectionID = "ABAL_" + parentInfo.ProcessInfo.Id.ToString();
							break;
						case "AVESNET":
						case "AVESNET.VSHOST":
							// AVESNET
                            parentInfo.ProcessType = LegacyToolParentProcessInfo.ProcessTypes.AvesNet;
							parentInfo.AvesConnectionID = "NET_" + parentInfo.ProcessInfo.Id.ToString();
							break;
						default:
							// Unknown origin process
                            parentInfo.ProcessType = LegacyToolParentProcessInfo.ProcessTypes.Others;
							// Unknown launchers get no connection id.
							parentInfo.AvesConnectionID = null;
							break;
					}
				}
			}
			catch (Exception)
			{
			}

			return parentInfo;
		}
		#endregion
	}
}
