/*
 * Finds task modules on disk, loads each into its own AppDomain and runs named operations inside
 * it. GetModuleComponents scans the modules directory for a folder named after the module, reads
 * its version-named and LATEST release subfolders and picks one assembly version. TryToLoadModule
 * creates the domain, asks a CrossAppDomain helper inside it for the module's operations and
 * caches the result in _loadedModules, keyed by module name and the requested major and minor
 * version. ExecuteModule loads a module on demand, creates the operation class inside the module's
 * domain and calls Execute, turning each failure into a TTaskExecutionResponse carrying a result
 * code. Dispose unloads every cached domain and nulls the cache, so the instance cannot be used
 * afterwards.
 */
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using Braranex.SDK.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.IO;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
	public class TasksModulesManagementService<TTaskExecutionResponse> : IDisposable
		where TTaskExecutionResponse : IRemoteTaskModuleOperationResult
	{
		
		/// <summary>
		/// Servizio di logging
		/// </summary>
		private ILoggingService _logs;
	
		/// <summary>
		/// Cartella dei moduli
		/// </summary>
		private DirectoryInfo _modulesDirectory;

		/// <summary>
		/// Moduli caricati
		/// </summary>
		private Dictionary<ModuleKey, ModuleInfo> _loadedModules = new Dictionary<ModuleKey,ModuleInfo>();

		[Serializable]
		private class ModuleKey : IEquatable<ModuleKey>
		{
			private int hash;
			private string _ModuleName;
			private int _MajorVersion;
			private int _MinorVersion;

			public string ModuleName
			{
				get { return _ModuleName; }
			}

			public int MajorVersion
			{
				get { return _MajorVersion; }
			}

			public int MinorVersion
			{
				get { return _MinorVersion; }
			}


			public ModuleKey(string moduleName, int majorVersion, int minorVersion)
			{
				_ModuleName = moduleName;
				_MajorVersion = majorVersion;
				_MinorVersion = minorVersion;

				// For example, ("Reports", 2, 1) hashes the string "<Reports>2_1". The name is
				// hashed case-sensitively, so "Reports" and "reports" give different keys even
				// though directory lookup ignores case.
				hash = String.Format("<{0}>{1}_{2}", moduleName, majorVersion.ToString(), minorVersion.ToString()).GetHashCode();
			}

			public bool Equals(ModuleKey other)
			{
				return this.GetHashCode().Equals(other.GetHashCode());
			}

			public override int GetHashCode()
			{
				return hash;
			}
		}



		#region Property Implementations

		/// <summary>
		/// Restituisce il servizio di logging in uso
		/// </summary>
		public ILoggingService Logs
		{
			get { return _logs; }
		}

		/// <summary>
		/// Restituisce la cartella correntemente configurata per i moduli
		/// </summary>
		public DirectoryInfo ModulesDirectory
		{
			get { return _modulesDirectory; }
		}


		#endregion


		public TasksModulesManagementService(ILoggingService logs, String modulesDirectoryPath)
		{
			// A null logger is replaced by a NullLoggingService, so _logs is never null and later
			// AppendError calls need no check.
			if (logs == null)
				_logs = new NullLoggingService();
			else
				_logs = logs;

			if (modulesDirectoryPath == null)
				throw new ArgumentException("The specified modules directory path is invalid");

			_modulesDirectory = new DirectoryInfo(modulesDirectoryPath);

			// The directory must exist when the service is constructed; it is not checked again
			// later.
			if (!_modulesDirectory.Exists)
				throw new ArgumentException("The specified modules directory path is invalid");


		}

		public TasksModulesManagementService(ILoggingService logs, DirectoryInfo modulesDirectory)
		{
			if (logs == null)
				_logs = new NullLoggingService();
			else
				_logs = logs;

			if (modulesDirectory == null || !modulesDirectory.Exists)
				throw new ArgumentException("The specified modules directory path is invalid");

			_modulesDirectory = modulesDirectory;

		}

		/// <summary>
		/// Chiamata al dispose
		/// </summary>
		public void Dispose()
		{
			// Unloads the loaded modules' AppDomains, then drops the references.
			foreach (ModuleInfo module in _loadedModules.Values)
				AppDomain.Unload(module.ModuleAppDomain);
			// After this the cache is null, and any later load, check or execute call throws
			// NullReferenceException.
			_loadedModules.Clear();
			_loadedModules = null;
			_modulesDirectory = null;
		}

		/// <summary>
		/// Apre un flusso all'interno dei file del modulo
		/// </summary>
		/// <param name="moduleName"></param>
		/// <param name="moduleVersion"></param>
		/// <param name="fileName"></param>
		/// <param name="checkAllVersionNumbers"></param>
		/// <returns></returns>
		public Stream OpenModuleFileStream(String moduleName, Version moduleVersion, String fileName, bool checkAllVersionNumbers)
		{

			try
			{
				// Any failure, including no module matching the requested version, is caught
				// below, logged, and turned into a null return.
				ModuleComponentsInfo Module = GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);

				FileInfo File = null;

				// The file name is compared ignoring case and only against files directly inside
				// the selected release folder.
				if (Module.MainAssemblyFile.Name.Equals(fileName,StringComparison.CurrentCultureIgnoreCase))
					File = Module.MainAssemblyFile;
				else
					File = Module.OtherFiles.Where( f => f.Name.Equals( fileName,StringComparison.CurrentCultureIgnoreCase ) ).FirstOrDefault();


				if (File == null || !File.Exists)
					return null;

				// The file is opened read-only with FileShare.ReadWrite so other readers and
				// writers are not blocked; the buffer is 10240 bytes. The caller owns the stream
				// and must dispose it.
				return new FileStream(File.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1024 * 10, false);
			}
			catch (Exception ex)
			{
				_logs.AppendError(ex);
				return null;
			}
		}


		/// <summary>
		/// Verifica la presenza del modulo specificato
		/// </summary>
		/// <param name="moduleName"></param>
		/// <returns></returns>
		public bool CheckModuleAvailability(String moduleName, Version moduleVersion, bool checkAllVersionNumbers)
		{
			ModuleKey key = new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor);
				
			// A cached module counts as available for its major and minor version whatever
			// checkAllVersionNumbers says. Otherwise the disk is scanned, but nothing is loaded.
			if(_loadedModules.ContainsKey(key))
				return true;


			ModuleComponentsInfo selected = GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);

			return selected != null;
		}


		/// <summary>
		/// Carica il modulo specificato se esiste e se il nome del file coincide con quello dell'interfaccia
		/// </summary>
		/// <param name="moduleName">nome del modulo</param>
		/// <param name="moduleVersion">versione di cui caricare il modulo</param>
		/// <param name="checkAllVersionNumbers">abilita il controllo numerico completo di versione '0.0.0.0'</param>
		/// <returns></returns>
		public bool TryToLoadModule(String moduleName, Version moduleVersion, bool checkAllVersionNumbers)
		{

			AppDomain workDomain = null;
			
			try
			{

				ModuleKey moduleKey = new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor);			

				if (_loadedModules.ContainsKey(moduleKey))
				{
					// A cache hit ignores build and revision unless a full match is requested, in
					// which case the cached module's full version must equal moduleVersion.
					if (!checkAllVersionNumbers)
						return true;

					ModuleInfo loadedModule= _loadedModules[moduleKey];

					return (loadedModule.ModuleVersion.CompareTo(moduleVersion) == 0);
				}

				ModuleComponentsInfo selected = GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);

				if (selected == null)
					return false;


				// Creo l'AppDomain opportuno
				String suffix = String.Format("{0}_{1}", selected.MainAssemblyName.Version.Major.ToString(), selected.MainAssemblyName.Version.Minor.ToString());
				// For module "Reports" resolved to assembly version 3.2.x.x this gives
				// "BRARANEX_REMOTE_OPS-Reports-3_2". The suffix comes from the selected assembly,
				// not from the requested version.
				String domainName = String.Format("BRARANEX_REMOTE_OPS-{0}-{1}", moduleName, suffix);


				AppDomainSetup setup = new AppDomainSetup();
				// The new domain's base is the host's own folder, so it can probe the assembly
				// that defines CrossAppDomain when the helper is created by assembly name below.
				setup.ApplicationBase = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;

				PermissionSet permissions = GetPermissionSetForAppDomain(moduleName);

				workDomain = AppDomain.CreateDomain(domainName, AppDomain.CurrentDomain.Evidence, setup,
					permissions);
					


				CrossAppDomain<IRemoteTaskModuleOperation<TTaskExecutionResponse>> Executor =
					(CrossAppDomain<IRemoteTaskModuleOperation<TTaskExecutionResponse>>)
						workDomain.CreateInstanceAndUnwrap(typeof(CrossAppDomain<IRemoteTaskModuleOperation<TTaskExecutionResponse>>).Assembly.FullName,
						typeof(CrossAppDomain<IRemoteTaskModuleOperation<TTaskExecutionResponse>>).FullName);

				// The helper's paths and default permissions are set before TryGetModuleInfo,
				// which runs inside the module domain.
				Executor.MainAssemblyFileFullName = selected.MainAssemblyFile.FullName;

				Executor.ModulesDirectoryPath = selected.MainAssemblyFile.DirectoryName;
				Executor.WorkingModulesDirectoryPath = selected.MainAssemblyFile.DirectoryName;
				Executor.DefaultPermissionSet = AppDomain.CurrentDomain.PermissionSet;

				ModuleOperationInfo[] operations = Executor.TryGetModuleInfo();
				// A null result is thrown as an exception so the catch below unloads the
				// half-built domain and returns false.
				if (operations == null)
					throw new Exception("Module operations not availables");

				ModuleInfo newModule = new ModuleInfo(moduleName, selected.MainAssemblyName.Version, workDomain, selected.MainAssemblyName, selected.MainAssemblyFile.FullName);

				foreach (ModuleOperationInfo operation in operations)
				{
					// When several operations share a name, the last one reported replaces the
					// earlier ones.
					if (newModule.Operations.ContainsKey(operation.Name))
						newModule.Operations.Remove(operation.Name);

					newModule.Operations.Add(operation.Name, operation);
				}

				// The cache key uses the requested major and minor version. A request with major
				// 0, which selects the highest version on disk, is therefore cached under (name,
				// 0, minor) and not under the loaded assembly's version.
				_loadedModules.Add(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor), newModule);


				return true;
			}
			catch (Exception ex)
			{
				// Unloading on failure keeps a domain that never reached the cache from staying
				// alive.
				if( workDomain != null )
				AppDomain.Unload(workDomain);
				
				_logs.AppendError(ex);
				return false;
			}

		}

		private PermissionSet GetPermissionSetForAppDomain( String moduleName )
		{
			// moduleName is not consulted; every module domain gets an unrestricted permission
			// set.
			return new PermissionSet(PermissionState.Unrestricted);
		}


		public IRemoteTaskModuleOperationResult ExecuteModule(ITaskModuleOperationContext context, string moduleName, Version moduleVersion,
			string operationName, 
			ITaskModuleOperationParametersCollection config, ITaskModuleOperationParametersCollection parameters, TaskModuleOperationAttachment[] attachments)
		{
			try
			{

				// Each early return builds TTaskExecutionResponse through a constructor taking a
				// result code and a message string. If that type lacks such a constructor,
				// Activator throws; in the catch path that exception escapes the method.
				if (moduleName.IsEmpty())
					return
						(IRemoteTaskModuleOperationResult)Activator.CreateInstance(
							typeof(TTaskExecutionResponse),
							TaskModuleOperationResultCodes.ModuleNotValid, "Nome del modulo non valido");

				if (!_loadedModules.ContainsKey(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor)))
				{
					// On-demand loading uses major and minor matching only, so the first build
					// found for that major and minor is loaded.
					bool loaded = TryToLoadModule(moduleName, moduleVersion, false);

					if (!loaded)
						return (IRemoteTaskModuleOperationResult)Activator.CreateInstance(
							   typeof(TTaskExecutionResponse),
							   TaskModuleOperationResultCodes.ModuleNotFound, "Modulo non disponibile");
				}

				ModuleInfo module = _loadedModules[(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor))];

				if (!module.Operations.ContainsKey(operationName))
					return (IRemoteTaskModuleOperationResult)Activator.CreateInstance(
							   typeof(TTaskExecutionResponse),
							   TaskModuleOperationResultCodes.ModuleOperationNotFound, "Operazione non disponibile nel modulo");


				ModuleOperationInfo operation = module.Operations[operationName];

				// The operation object is created inside the module's domain from the module
				// assembly file and reached here through a proxy, so Execute runs in that domain.
				object operationInstance = module.ModuleAppDomain.CreateInstanceFromAndUnwrap(module.ModuleAssemblyFilePath, operation.ClassType);


				return
					((IRemoteTaskModuleOperation<TTaskExecutionResponse>)operationInstance).Execute(context, config, parameters, attachments);

			}
			catch (Exception ex)
			{
				// Any failure, including a null moduleVersion or an Execute exception, becomes
				// UnknownError with the full exception text as the message.
				return (IRemoteTaskModuleOperationResult)Activator.CreateInstance(
							   typeof(TTaskExecutionResponse),
							   TaskModuleOperationResultCodes.UnknownError, ex.ToString() );
			}
		}

		public ModuleComponentsInfo GetModuleComponents(string moduleName, Version moduleVersion, bool checkAllVersionNumbers)
		{
			
			// Sorted by assembly version so the last entry is the highest; of two folders with the
			// same assembly version the later one (LATEST after the numbered ones) is kept.
			SortedList<Version, ModuleComponentsInfo> modulesFiles = new SortedList<Version, ModuleComponentsInfo>();

			try
			{

				// Cerca tutti i file
				foreach (DirectoryInfo moduleDirectory in this._modulesDirectory.GetDirectories())
				{

					// The first subfolder whose name matches ignoring case is examined. The scan
					// stops at the first such folder that yields at least one valid release.
					if (!moduleDirectory.Name.Equals(moduleName, StringComparison.OrdinalIgnoreCase))
						continue;


					// Directory dei moduli
					List<DirectoryInfo> releasesDirectories = new List<DirectoryInfo>();

					releasesDirectories.AddRange(moduleDirectory.GetDirectories("*_*", SearchOption.TopDirectoryOnly));
				    releasesDirectories.AddRange(moduleDirectory.GetDirectories("LATEST", SearchOption.TopDirectoryOnly));

					// Analizzo le directory di versioning
					foreach (DirectoryInfo releaseDirectory in releasesDirectories)
					{
						if (!releaseDirectory.Name.Equals("LATEST", StringComparison.OrdinalIgnoreCase))
						{
							// Numbered release folders must be exactly two integer parts joined by
							// an underscore, such as "2_1". Names like "2_1_0" or "v2_1" are
							// skipped.
							String[] versionSplit = releaseDirectory.Name.Split('_');
							if (versionSplit.Length != 2)
								continue;


							int release;
							if (!Int32.TryParse(versionSplit[0], out release))
								continue;

							if (!Int32.TryParse(versionSplit[1], out release))
								continue;
						}

						FileInfo[] files = releaseDirectory.GetFiles();

						// File dell'assembly del modulo
						FileInfo moduleAssemblyFile = new FileInfo(PathsUtils.CombineWinPath( releaseDirectory.FullName, moduleDirectory.Name + ".Module.dll"));

						if( !moduleAssemblyFile.Exists )
							continue;

						AssemblyName nameInformation = AssemblyName.GetAssemblyName(moduleAssemblyFile.FullName);


						if (!nameInformation.Name.Equals(moduleName + ".Module", StringComparison.CurrentCultureIgnoreCase))
							continue;
						
						List<FileInfo> otherFiles = new List<FileInfo>();
						
						foreach (FileInfo otherFile in files)
						{
							if( otherFile.FullName.Equals(moduleAssemblyFile.FullName, StringComparison.OrdinalIgnoreCase )) 
								continue;

							otherFiles.Add(otherFile);
						}

						ModuleComponentsInfo moduleAssembly = new ModuleComponentsInfo( nameInformation, moduleAssemblyFile, otherFiles.ToArray() );

						// Setting by index instead of calling Add means two folders holding the
						// same assembly version do not throw; the one processed later replaces the
						// earlier.
						modulesFiles[nameInformation.Version] = moduleAssembly;
					}

					if( modulesFiles.Count > 0 )
						break;
				}

				ModuleComponentsInfo selected = null;

				if (modulesFiles.Count == 0)
					selected = null;

                else if (moduleVersion.Major == 0)
                {
                    // A major version of 0 means "any": the highest assembly version found is
                    // returned, and minor and checkAllVersionNumbers are ignored.
                    selected = modulesFiles.Last().Value;
                }
                else
                {
                    foreach (KeyValuePair<Version, ModuleComponentsInfo> pair in modulesFiles)
                    {
                        Version current = pair.Key;

                        if (checkAllVersionNumbers)
                        {
                            if (current.CompareTo(moduleVersion) != 0)
                                continue;
                        }
                        else
                        {
                            if (current.Major != moduleVersion.Major || current.Minor != moduleVersion.Minor)
                                continue;
                        }


                        selected = pair.Value;
                        break;
                    }
                }

				return selected;
			}
			catch (Exception ex)
			{
				// Errors during the scan, such as an unreadable folder or an invalid assembly
				// file, are logged and reported as "not found" with a null return.
				_logs.AppendError(ex);
				return null;
			}

		}


	}
}
