using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using Braranex.SDK.Logging;
using Braranex.SDK.CommonsUtils;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    /// <summary>
    /// Proxy object created inside a module's application domain; being MarshalByRefObject, its
    /// calls run in that domain while the caller holds only a reference.
    /// </summary>
    [Serializable]
    public class CrossAppDomain<TTaskModuleOperation>
        : MarshalByRefObject
    {
        public string AppDomainName { get; set; }
        public string MainAssemblyName { get; set; }
        public string MainAssemblyFileFullName { get; set; }
        public string ModulesDirectoryPath { get; set; }
        public string WorkingModulesDirectoryPath { get; set; }
        public PermissionSet DefaultPermissionSet { get; set; }

        public CrossAppDomain() { }

        /// <summary>
        /// Returns the operations offered by the main module assembly: one entry per type that
        /// implements TTaskModuleOperation and carries TaskModuleOperationAttribute.
        /// </summary>
        public ModuleOperationInfo[] TryGetModuleInfo()
        {
            try
            {
                Type interfaceType = typeof(TTaskModuleOperation);
                Type attributeType = typeof(TaskModuleOperationAttribute);
                // Reflection-only loading lets types and attributes be read without running any
                // module code; references must also be loaded in this context before GetTypes can
                // resolve them.
                Assembly asm = Assembly.ReflectionOnlyLoadFrom(this.MainAssemblyFileFullName);

                // Each referenced assembly is preloaded into the reflection-only context; one that
                // cannot be found is skipped, so inspection goes on with whatever does resolve.
                foreach (AssemblyName refAsmName in asm.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.ReflectionOnlyLoad(refAsmName.FullName);
                    }
                    catch { }
                }
                
                return GetModuleOperations(asm, interfaceType, attributeType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Scans every type of the assembly and pairs each operation name with the full name of the
        /// class that implements it.
        /// </summary>
        private static ModuleOperationInfo[] GetModuleOperations(Assembly asm, Type comparisonInterfaceType, Type comparisonAttributeType)
        {
            try
            {
                if (asm == null) throw new NullReferenceException("asm parameter cannot be null");
                if (comparisonInterfaceType == null) throw new NullReferenceException("comparisonInterfaceType parameter cannot be null");
                if (comparisonAttributeType == null) throw new NullReferenceException("comparisonAttributeType parameter cannot be null");

                List<ModuleOperationInfo> ret = new List<ModuleOperationInfo>();

                foreach(Type t in asm.GetTypes())
                {
                    // Interfaces are compared by full name, not by Type identity, because
                    // reflection-only types differ from the runtime types of the same interface.
                    foreach(Type it in t.GetInterfaces())
                        if (it.FullName.Equals(comparisonInterfaceType.FullName))
                        {
                            foreach (CustomAttributeData cdata in t.GetCustomAttributesData())
                            {
                                // The attribute is matched by the full name of its declaring type,
                                // since reflection-only attributes cannot be instantiated and must
                                // be read through CustomAttributeData.
                                if (cdata.Constructor.DeclaringType.FullName.Equals(comparisonAttributeType.FullName))
                                {
                                    // The operation name is taken from the first constructor
                                    // argument of the attribute.
                                    string operationName = cdata.ConstructorArguments[0].Value.ToString();
                                    

                                    ret.Add(new ModuleOperationInfo(operationName, t.FullName));
                                    // Only the first matching attribute on a type is used, so each
                                    // type gives at most one operation.
                                    break;
                                }
                            }
                                
                        }
                }

                return ret.ToArray();
            }
            catch (Exception) { return null; }
        }
    }

    [Serializable]
    public class ModuleComponentsInfo
    {
        private AssemblyName _MainAssemblyName;
        private FileInfo _MainAssemblyFile;
        private FileInfo[] _OtherFiles;
        public AssemblyName MainAssemblyName { get { return this._MainAssemblyName; } }
        public FileInfo MainAssemblyFile { get { return this._MainAssemblyFile; } }
        public FileInfo[] OtherFiles { get { return this._OtherFiles; } }
        
        public ModuleComponentsInfo(AssemblyName mainAssemblyName, FileInfo mainAssemblyFile, FileInfo[] otherFiles)
        {
            this._MainAssemblyName = mainAssemblyName;
            this._MainAssemblyFile = mainAssemblyFile;
            this._OtherFiles = otherFiles;
        }
    }

    [Serializable]
    public class ModuleInfo
    {
        private Dictionary<string, ModuleOperationInfo> _Operations = new Dictionary<string, ModuleOperationInfo>(StringComparer.OrdinalIgnoreCase);
        private string _Name;
        private Version _ModuleVersion;
        private AppDomain _ModuleAppDomain;
        private AssemblyName _ModuleAssemblyName;
        private string _ModuleAssemblyFilePath;
        public string Name { get { return this._Name; } }
        public Version ModuleVersion { get { return this._ModuleVersion; } }
        public Dictionary<string,ModuleOperationInfo> Operations { get { return this._Operations; } }
        public AppDomain ModuleAppDomain { get { return this._ModuleAppDomain; } }
        public AssemblyName ModuleAssemblyName { get { return this._ModuleAssemblyName; } }

        public string ModuleAssemblyFilePath { get { return this._ModuleAssemblyFilePath; } }

        public ModuleInfo(string moduleName
            , Version moduleVersion
            , AppDomain moduleAppDomain
            , AssemblyName moduleAssemblyName
            , string moduleAssemblyFilePath)
        {
            this._Name = moduleName;
            this._ModuleVersion = moduleVersion;
            this._ModuleAppDomain = moduleAppDomain;
            this._ModuleAssemblyName = moduleAssemblyName;
            this._ModuleAssemblyFilePath = moduleAssemblyFilePath;
        }
    }

    [Serializable]
    public class ModuleOperationInfo
    {
        private string _Name;
        private string _ClassType;
        public string Name { get { return this._Name; } }
        public string ClassType { get { return this._ClassType; } }

        public ModuleOperationInfo(string name, string classType)
        {
            this._Name = name;
            this._ClassType = classType;
        }
    }

    /// <summary>
    /// Servizio di managment dello gestione dei moduli.
    /// I moduli sono costituiti da assembly che descrivono
    /// operazioni di Task eseguibili in ambiente remoto.
    /// </summary>
    public class TasksModulesManagementServiceCompatibility<TTaskExecutionResponse>
        : IDisposable
        where TTaskExecutionResponse:TaskModuleOperationResult
    {
        #region Membri privati
        private DirectoryInfo _modulesDirectory;
        private Dictionary<ModuleKey, ModuleInfo> _loadedModules = new Dictionary<ModuleKey, ModuleInfo>();
        private ILoggingService _logs;
        #endregion

        #region Proprietà
        
        public ILoggingService Logs { get { return this._logs; } }
        public DirectoryInfo ModulesDirectory { get { return this._modulesDirectory; } }

        #endregion

        #region Costruttore e inizializzazione membri
        /// <summary>
        /// Inizializza l'istanza del servizio.
        /// </summary>
        /// <param name="modulesDirectoryPath">Percorso della directory da utilizzare come contenitore principale dei moduli.</param>
        public TasksModulesManagementServiceCompatibility(ILoggingService logs
            , string modulesDirectoryPath)
        {
            // A missing logger is replaced by one that discards messages, so logging calls need no
            // null checks.
            if (logs == null)
                this._logs = new NullLoggingService();
            else
                this._logs = logs;

            // The directory must exist when the service is built; a null or missing path gives
            // ArgumentException.
            if (modulesDirectoryPath == null)
                throw new ArgumentException("The specified modules directory path is invalid");

            this._modulesDirectory = new DirectoryInfo(modulesDirectoryPath);

            if (!this._modulesDirectory.Exists)
                throw new ArgumentException("The specified modules directory path is invalid");
        }

        /// <summary>
        /// Inizializza l'istanza del servizio.
        /// </summary>
        /// <param name="modulesDirectory">Directory da utilizzare come contenitore principale dei moduli.</param>
        public TasksModulesManagementServiceCompatibility(ILoggingService logs
            , DirectoryInfo modulesDirectory)
        {
            if (logs == null)
                this._logs = new NullLoggingService();
            else
                this._logs = logs;

            if (modulesDirectory == null || !modulesDirectory.Exists)
                throw new ArgumentException("The specified modules directory path is invalid");

            this._modulesDirectory = modulesDirectory;
        }
        #endregion

        #region Metodi pubblici
        /// <summary>
        /// Unloads the loaded modules' domains and drops the references to them and the directory;
        /// the service cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (ModuleInfo mInfo in this._loadedModules.Values)
                AppDomain.Unload(mInfo.ModuleAppDomain);
            this._loadedModules.Clear();
            this._loadedModules = null;

            this._modulesDirectory = null;
        }

        public Stream OpenModuleFileStream(string moduleName, Version moduleVersion, string fileName, bool checkAllVersionNumbers)
        {
            try
            {
                ModuleComponentsInfo mci = this.GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);

                FileInfo fi;

                // The requested file is matched by name ignoring case, first against the main
                // assembly and then against the other files.
                if (mci.MainAssemblyFile.Name.Equals(fileName, StringComparison.CurrentCultureIgnoreCase))
                    fi = mci.MainAssemblyFile;
                else
                    fi = mci.OtherFiles.Where(f => f.Name.Equals(fileName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                // Returns null when no component has that name or the file has since been deleted.
                if (fi == null || !fi.Exists)
                    return null;

                // The file is opened read-only while still sharing read and write, so a loaded
                // module does not block it, using a 10 KB buffer.
                return new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 10240, false);
            }
            catch (Exception ex)
            {
                _logs.AppendError(ex); return null;
            }
        }

        /// <summary>
        /// Returns true at once when a module with the same name, major and minor is loaded;
        /// otherwise it searches the disk without loading anything.
        /// </summary>
        public bool CheckModuleAvailability(string moduleName, Version moduleVersion, bool checkAllVersionNumbers)
        {
            if (this._loadedModules.ContainsKey(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor)))
                return true;
            
            ModuleComponentsInfo mci = GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);
            
            return (mci != null);
        }
        
        /// <summary>
        /// Ricerca all'atto dell'invocazione i file componenti
        /// associati al nome e versione dello assembly indicato.
        /// Eventuali modifiche ai file non producono effetto
        /// finché un nuovo dominio di applicazione remoto non sia
        /// caricato.
        /// </summary>
        /// <param name="moduleName">Nome del modulo cercato</param>
        /// <param name="moduleVersion">Versione del modulo cercato (0 per la versione più recente)</param>
        /// <returns>Elenco dei file componenti il modulo trovato</returns>
        public ModuleComponentsInfo GetModuleComponents(string moduleName, Version moduleVersion, bool checkAllVersionNumbers)
        {
            //Elenco ordinato dei modules trovati
            SortedList<Version, ModuleComponentsInfo> modulesFound = new SortedList<Version, ModuleComponentsInfo>();
            try
            {
                //Accedo alla directory principale dei moduli
                DirectoryInfo mods = this._modulesDirectory;
                //Itero la ricerca di ogni directory con il nome del modulo corrente
                foreach (DirectoryInfo mod in mods.GetDirectories())
                {
                    //Se il nome corrente corrisponde con quello cercato
                    if (mod.Name.Equals(moduleName, StringComparison.OrdinalIgnoreCase))
                    {
                        //Ricavo la lista delle versioni desiderate della cartella del modulo
                        List<DirectoryInfo> versions2Check = new List<DirectoryInfo>();
                        // Version folders are named "major_minor", e.g. "2_5"; a folder named
                        // LATEST is also taken into account.
                        versions2Check.AddRange(mod.GetDirectories("*_*", SearchOption.TopDirectoryOnly));
                        versions2Check.AddRange(mod.GetDirectories("LATEST", SearchOption.TopDirectoryOnly));

                        foreach (DirectoryInfo version in versions2Check)
                        {
                            if (!version.Name.Equals("LATEST", StringComparison.OrdinalIgnoreCase))
                            {
                                // Folders whose name is not two integers separated by an
                                // underscore are skipped; "2_5" passes, "2_5_1" or "v2_5" do not.
                                // LATEST skips this check.
                                string[] verParts = version.Name.Split(new char[] { '_' });
                                int v;
                                if (verParts.Length != 2 || !int.TryParse(verParts[0], out v) || !int.TryParse(verParts[1], out v))
                                    continue;
                            }
                            //Carico tutti i file contenuti
                            FileInfo[] files = version.GetFiles();
                            //Ricavo il nome dello assembly principale
                            FileInfo mainAsm = new FileInfo(PathsUtils.CombineWinPath(new string[] { version.FullName, mod.Name + ".Module.dll" }));
                            //Controllo l'esistenza
                            if (mainAsm.Exists)
                            {
                                //Ricavo il nome di assembly dello assembly principale
                                AssemblyName mainAssemblyName = System.Reflection.AssemblyName.GetAssemblyName(mainAsm.FullName);
                                //Controllo che il nome dello Assembly corrente corrisponda con quello cercato (poichè le directory di versione sono per minor version)
                                if (mainAssemblyName.Name.Equals(moduleName + ".Module", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    //Costruisco l'elenco degli altri file
                                    List<FileInfo> otherFiles = new List<FileInfo>();
                                    // Every file in the version folder other than the main
                                    // assembly is kept as a module component, so it can later be
                                    // served by OpenModuleFileStream.
                                    foreach (FileInfo fi in files)
                                        if (!fi.FullName.Equals(mainAsm.FullName, StringComparison.OrdinalIgnoreCase))
                                            otherFiles.Add(fi);
                                    //Aggiungo il modulo alla lista dei moduli ordinata per numero di versione del Assembly principale
                                    ModuleComponentsInfo mci
                                        = new ModuleComponentsInfo(mainAssemblyName
                                        ,mainAsm
                                        , otherFiles.ToArray()
                                        );
                                    // Results are kept in a SortedList keyed by assembly version,
                                    // so the last entry holds the highest version found; a later
                                    // folder (LATEST) with the same version replaces the earlier.
                                    modulesFound[mainAssemblyName.Version] = mci;
                                }
                            }
                        }
                        //Se ho trovato almeno un modulo interrompo l'iterazione delle directory dei moduli
                        if (modulesFound.Count > 0)
                            break;
                    }
                }

                //Verifico la presenza di almeno un modulo
                ModuleComponentsInfo ret = null;
                if (modulesFound.Count == 0)
                    ret = null;

                //Se la ricerca è per versione 0.0
                //allora restituisco la versione con numero di versione
                //più grande.
                else if (moduleVersion.Major == 0)
                    ret = modulesFound.Last().Value;
                else
                    //Altrimenti cerco la corrispondenza per major ed eventualmente minor version
                    foreach (KeyValuePair<Version, ModuleComponentsInfo> item in modulesFound)
                    {
                        Version curVer = item.Key;
                        if (checkAllVersionNumbers ? curVer.CompareTo(moduleVersion) == 0 : curVer.Major == moduleVersion.Major
                            && curVer.Minor == moduleVersion.Minor)
                        {
                            ret = item.Value;
                            break;
                        }
                    }

                //Restituisco il risultato della ricerca
                return ret;
            }
            catch (Exception ex)
            {
                // Errors during the search are logged and turned into null, which callers read as
                // "module not available".
                this._logs.AppendError(ex);
                return null;
            }
        }

        public bool TryToLoadModule(string moduleName, Version moduleVersion, bool checkAllVersionNumbers)
        {
            AppDomain adomain = null;
            try
            {
                // Loaded modules are keyed by name, major and minor only, so builds and revisions
                // of one minor version share a single domain.
                ModuleKey modKey = new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor);
                //Se il modulo è già stato caricato restituisco true
                if (this._loadedModules.ContainsKey(modKey))
                {
                    // When the module is already loaded and the full version is required, the
                    // answer depends on whether the loaded build matches exactly; no second domain
                    // is created.
                    if(checkAllVersionNumbers)
                    {
                        var loadedModule = this._loadedModules[modKey];
                        return !(loadedModule.ModuleVersion.CompareTo(moduleVersion) != 0);
                    }
                    else
                    return true;
                }

                //Ricavo i componenti del modulo se reperibili
                ModuleComponentsInfo mci = this.GetModuleComponents(moduleName, moduleVersion, checkAllVersionNumbers);
                //Se i componenti non sono presenti restituisco false
                if (mci == null)
                    return false;
                
                //Ricavo un nome per il dominio di applicazione
                string versionName = string.Format("{0}_{1}", 
                    mci.MainAssemblyName.Version.Major.ToString(), 
                    mci.MainAssemblyName.Version.Minor.ToString());

                string appName = string.Format("BRARANEX_REMOTE_OPS-{0}-{1}", moduleName, versionName);

                //Creo il nuovo dominio di applicazione
                AppDomainSetup domainSetup = new AppDomainSetup();
                // The new domain's base directory is that of this assembly, so the proxy type can
                // be resolved there; the module itself is loaded by full path.
                domainSetup.ApplicationBase = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
                PermissionSet permissionSetDomain = GetPermissionSetForAppDomain(moduleName);
                // The new domain receives the current domain's evidence and the permission set
                // returned for the module.
                adomain = AppDomain.CreateDomain(appName, AppDomain.CurrentDomain.Evidence, domainSetup, permissionSetDomain);
                // The proxy is created inside the new domain, so the reflection-only inspection
                // below runs there and does not load the module assembly into the calling domain.
                CrossAppDomain<ITaskModuleOperation<TTaskExecutionResponse>> crossAppDomain = (CrossAppDomain<ITaskModuleOperation<TTaskExecutionResponse>>)adomain.CreateInstanceAndUnwrap(
                    typeof(CrossAppDomain<ITaskModuleOperation<TTaskExecutionResponse>>).Assembly.FullName,
                    typeof(CrossAppDomain<ITaskModuleOperation<TTaskExecutionResponse>>).FullName);

                // The proxy's properties are set across the domain boundary before inspection,
                // since TryGetModuleInfo reads the main assembly path from them.
                crossAppDomain.MainAssemblyFileFullName = mci.MainAssemblyFile.FullName;
                crossAppDomain.ModulesDirectoryPath = mci.MainAssemblyFile.DirectoryName;
                crossAppDomain.WorkingModulesDirectoryPath = mci.MainAssemblyFile.DirectoryName;
                crossAppDomain.DefaultPermissionSet = AppDomain.CurrentDomain.PermissionSet;

                ModuleOperationInfo[] moi = crossAppDomain.TryGetModuleInfo();
                // A module whose operations cannot be read is treated as a load failure, and the
                // catch block unloads its domain.
                if (moi == null)
                    throw new Exception("Module operations not availables");

                ModuleInfo mInfo = new ModuleInfo(moduleName, mci.MainAssemblyName.Version, adomain, mci.MainAssemblyName, mci.MainAssemblyFile.FullName);

                foreach (ModuleOperationInfo m in moi)
                {
                    // Operation names are compared ignoring case; when two types declare the same
                    // name, the last one read replaces the earlier.
                    if (mInfo.Operations.ContainsKey(m.Name))
                        mInfo.Operations.Remove(m.Name);
                    mInfo.Operations.Add(m.Name, m);
                }
                
                // The module is stored under the requested major and minor, so later lookups with
                // the same numbers reach this domain.
                this._loadedModules.Add(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor), mInfo);

                return true;
            }
            catch (Exception ex)
            {
                // The domain is unloaded on any failure once it has been created, so a module that
                // failed to load leaves no domain behind.
                if(adomain!=null)
                    AppDomain.Unload(adomain);

                this._logs.AppendError(ex); 
                return false;
            }
        }

        /// <summary>
        /// Runs an operation of a module, loading it on first use. Failures never escape: each
        /// becomes a TTaskExecutionResponse with a result code and a message.
        /// </summary>
        public ITaskModuleOperationResult ExecuteModule(ITaskModuleOperationContext context
            , string moduleName, Version moduleVersion
            , string operationName
            , ITaskModuleOperationParametersCollection config
            , ITaskModuleOperationParametersCollection parameters
            , TaskModuleOperationAttachment[] attachments
            )
        {
            try
            {
                //Verific che il nome del modulo non sia vuoto o composto da spazi
                if (moduleName.IsEmpty())
                    return (TTaskExecutionResponse)
                        Activator.CreateInstance(typeof(TTaskExecutionResponse), TaskModuleOperationResultCodes.ModuleNotValid, "Nome del modulo non valido");

                //Se il modulo non è stato caricato provo a caricarlo
                if (!this._loadedModules.ContainsKey(new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor)))
                {
                    //Se non è riuscito a caricarlo restituisco errore
                    bool res = this.TryToLoadModule(moduleName, moduleVersion, false);
                    if (!res)
                        return (TTaskExecutionResponse)Activator.CreateInstance(typeof(TTaskExecutionResponse), TaskModuleOperationResultCodes.ModuleNotFound, "Modulo non disponibile");
                }

                //Ricavo l'istanza dello assembly del modulo
                ModuleInfo mInfo = this._loadedModules[new ModuleKey(moduleName, moduleVersion.Major, moduleVersion.Minor)];

                //Se l'operazione non è disponibile restituisco un errore
                if (!mInfo.Operations.ContainsKey(operationName))
                    return (TTaskExecutionResponse)Activator.CreateInstance(typeof(TTaskExecutionResponse), TaskModuleOperationResultCodes.ModuleOperationNotFound, "Operazione non disponibile nel modulo");

                ModuleOperationInfo moi = mInfo.Operations[operationName];
                
                //Eseguo l'operazione
                object instance = mInfo.ModuleAppDomain.CreateInstanceFromAndUnwrap(mInfo.ModuleAssemblyFilePath, moi.ClassType);
                return ((ITaskModuleOperation<TTaskExecutionResponse>)instance).Execute(context, config, parameters, attachments);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are returned as UnknownError carrying the whole exception
                // text, stack included.
                return (TTaskExecutionResponse)Activator.CreateInstance(typeof(TTaskExecutionResponse),TaskModuleOperationResultCodes.UnknownError, ex.ToString());
            }
        }
        #endregion

        #region Serializers
        /// <summary>
        /// Dictionary key made of module name, major and minor version; the hash is computed once
        /// from a string built of all three, e.g. "&lt;Report&gt;2_5".
        /// </summary>
        [Serializable]
        private class ModuleKey : IEquatable<ModuleKey>
        {
            private string _ModuleName;
            private int _MajorVersion;
            private int _MinorVersion;
            private int hash;

            public string ModuleName { get { return ( _ModuleName ); } }
            public int MajorVersion { get { return ( _MajorVersion ); } }
            public int MinorVersion { get { return ( _MinorVersion ); } }

            public ModuleKey(string moduleName, int majorVersion, int minorVersion)
            {
                _ModuleName = moduleName;
                _MajorVersion = majorVersion;
                _MinorVersion = minorVersion;
                hash = string.Format("<{0}>{1}_{2}", moduleName, majorVersion.ToString(), minorVersion.ToString()).GetHashCode();
            }

            public bool Equals(ModuleKey other)
            {
                return this.GetHashCode().Equals(other.GetHashCode());
            }

            public override int GetHashCode()
            {
                return this.hash;
            }
        }
        #endregion

        #region Membri non gestiti
        /// <summary>
        /// Restituisce il pacchetto dei permessi da assegnare al dominio di applicazione del modulo.
        /// </summary>
        private PermissionSet GetPermissionSetForAppDomain(string moduleName)
        {
            // Returns an unrestricted permission set for every module, whatever the name.
            return new PermissionSet(PermissionState.Unrestricted);
        }
        #endregion
    }

    [Serializable]
    [Obsolete("Non più supportata, utilizzare RemoteClientTaskModuleOperationResult")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class ClientTaskModuleOperationResult : TaskModuleOperationResult
    {
        #region Proprietà aggiuntive
        /// <summary>
        /// Indica la proxy task da utilizzare al termine della esecuzione se tutto è andato a buon fine o la sessione remota lo richiede
        /// </summary>
        public TaskModuleOperationResultResponseTask ResponseTask { get; set; }
        /// <summary>
        /// Indica se attendere la esecuzione termiunata del task rimoto nel caso in cui sia presente una risposta
        /// </summary>
        public bool WaitResponseTaskExecution { get; set; }
        /// <summary>
        /// Indica se mostrare on un messaggio desktop il risultato della esecuzione del task in caso di errore
        /// </summary>
        public bool ShowMessageOnError { get; set; }
        /// <summary>
        /// Indica se mostrare on un messaggio desktop il risultato della esecuzione del task in caso di successo
        /// </summary>
        public bool ShowMessageOnSuccess { get; set; }
        /// <summary>
        /// Messaggio di successo da visualizzare quando si holla la proprietà ShowMessageOnSuccess
        /// </summary>
        public string ResponseTaskExecutionSuccessMessage { get; set; }
        /// <summary>
        /// Messaggio di errore da visualizzare quando si holla la proprietà ShowMessageOnError
        /// </summary>
        public string ResponseTaskExecutionFailureMessage { get; set; }
        /// <summary>
        /// Log da visualizzare
        /// </summary>
        public string ResponseTaskExecutionLog { get; set; }
        #endregion

        #region Costruttori particolari
        /// <summary>
        /// Both public constructors start here, so the message flags begin false and the messages
        /// empty instead of null.
        /// </summary>
        private ClientTaskModuleOperationResult()
            : base()
        {
            this.ShowMessageOnError = false;
            this.ShowMessageOnSuccess = false;
            this.ResponseTaskExecutionSuccessMessage = string.Empty;
            this.ResponseTaskExecutionFailureMessage = string.Empty;
        }

  
        /// <summary>
        /// A result built with a follow-up task is always marked OK.
        /// </summary>
        public ClientTaskModuleOperationResult(TaskModuleOperationResultResponseTask responseTask)
            :this()
        {
            this.ResultCode = TaskModuleOperationResultCodes.OK;
            this.ResponseTask = responseTask;
        }

        public ClientTaskModuleOperationResult(TaskModuleOperationResultCodes resultCode, string errorMessage)
            :this()
        {
            this.ResultCode = resultCode;
            this.ErrorMessage = errorMessage;
        }
        #endregion
    }

    [Obsolete("Non più supportata, utilizzare RemoteTaskModuleLogItem")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class TaskModuleLog
    {
        private DateTime _LogDate;
        public DateTime LogDate { get { return _LogDate; } }
        private TaskModuleLogsTypes _LogType;
        public TaskModuleLogsTypes LogType { get { return _LogType; } }
        private string _Message;
        public string Message { get { return _Message; } }

        /// <summary>
        /// Records the local time of creation.
        /// </summary>
        public TaskModuleLog(TaskModuleLogsTypes logType, string message)
        {
            this._LogDate = DateTime.Now;
            this._LogType = logType;
            this._Message = message;
        }

        public TaskModuleLog(DateTime logDate, TaskModuleLogsTypes logType, string message)
        {
            this._LogDate = logDate;
            this._LogType = logType;
            this._Message = message;
        }
    }

    [Obsolete("Non più supportata, utilizzare RemoteTaskModuleOperation")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public abstract class TaskModuleOperation<TExecResponse>
        : MarshalByRefObject
        , ITaskModuleOperation<TExecResponse>
        where TExecResponse : TaskModuleOperationResult
    {
        protected List<TaskModuleLog> _Logs = new List<TaskModuleLog>();

        protected TaskModuleOperation() { }

        public abstract TExecResponse Execute(ITaskModuleOperationContext context, ITaskModuleOperationParametersCollection config, ITaskModuleOperationParametersCollection parameters, TaskModuleOperationAttachment[] attachments);

        public string GetInfo()
        {
            Assembly asm = this.GetType().Assembly;
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(asm.Location);
            return string.Format("{0}-{1}", this.GetType().Name, versionInfo.FileVersion);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the operation's own log list.
        /// </summary>
        public TaskModuleLog[] GetLogs()
        {
            return this._Logs.ToArray();
        }

        protected List<TaskModuleLog> Logs { get { return this._Logs; } }

        protected void AppendErrorLog(Exception exception)
        {
            // A null exception is ignored instead of adding an empty entry.
            if (exception == null) return;
            this.Logs.Add(new TaskModuleLog(TaskModuleLogsTypes.Error, exception.Message));
        }

        protected void AppendErrorLog(string message)
        {
            this.Logs.Add(new TaskModuleLog(TaskModuleLogsTypes.Error, message));
        }

        protected void AppendAlertLog(string message)
        {
            this.Logs.Add(new TaskModuleLog(TaskModuleLogsTypes.Alert, message));
        }

        protected void AppendDebugLog(string message)
        {
            this.Logs.Add(new TaskModuleLog(TaskModuleLogsTypes.Debug, message));
        }

        protected void AppendInfoLog(string message)
        {
            this.Logs.Add(new TaskModuleLog(TaskModuleLogsTypes.Info, message));
        }
    }

    [Serializable]
    [Obsolete("Non più supportata, utilizzare RemoteTaskModuleOperationResult")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public abstract class TaskModuleOperationResult : ITaskModuleOperationResult
    {
        public TaskModuleOperationResultCodes ResultCode { get; set; }
        public string ErrorMessage { get; set; }
        public TaskModuleOperationParametersCollection Parameters { get; set; }
        public TaskModuleOperationResult() { }

        public TaskModuleOperationResult(TaskModuleOperationResultCodes resultCode, string errorMessage)
        {
            this.ResultCode = resultCode;
            this.ErrorMessage = errorMessage;
        }
    }

    [Serializable]
    public class ModuleOperationIdentificationInfo
    {
        /// <summary>
        /// Nome del modulo da caricare
        /// </summary>
        public string ModuleName { get; set; }
        /// <summary>
        /// Numero di versione principale del modulo da caricare
        /// </summary>
        public int ModuleMajorVersion { get; set; }
        /// <summary>
        /// Numero di versione minore del modulo da caricare
        /// </summary>
        public int ModuleMinorVersion { get; set; }
        /// <summary>
        /// Nome della operazione da lanciare
        /// </summary>
        public string OperationName { get; set; }
        
        public ModuleOperationIdentificationInfo() { }
        public ModuleOperationIdentificationInfo(string moduleName, int moduleMajorVersion, int moduleMinorVersion, string operationName)
        {
            this.ModuleName = moduleName;
            this.ModuleMajorVersion = moduleMajorVersion;
            this.ModuleMinorVersion = moduleMinorVersion;
            this.OperationName = operationName;
        }
    }

    [Serializable]
    public class TaskModuleOperationResultResponseTask
    {
        protected ModuleOperationIdentificationInfo _operationID;
        /// <summary>
        /// Informazioni sul processo da lanciare
        /// </summary>
        public ModuleOperationIdentificationInfo OperationID { get { return this._operationID; } }
        /// <summary>
        /// Indica la lista degli allegati che devono ssere passati al processo di risposta
        /// </summary>
        public List<string> Attachments { get { return this._AttachedFiles; } }
        /// <summary>
        /// Configurazione aggiuntiva
        /// </summary>
        public TaskModuleOperationParametersCollection Configuration { get { return this._ModuleConfiguration; } }
        /// <summary>
        /// Parametri da passare al modulo da attivare
        /// </summary>
        public TaskModuleOperationParametersCollection Parameters { get { return this._Parameters; } }
        /// <summary>
        /// Conservatore di nomi di oggetto
        /// </summary>
        protected TaskModuleOperationParametersCollection _ModuleConfiguration = new TaskModuleOperationParametersCollection();
        /// <summary>
        /// Conservatore di nomi di oggetto
        /// </summary>
        protected TaskModuleOperationParametersCollection _Parameters = new TaskModuleOperationParametersCollection();
        /// <summary>
        /// Conservatore di allegati
        /// </summary>
        protected List<string> _AttachedFiles = new List<string>();

        public TaskModuleOperationResultResponseTask(ModuleOperationIdentificationInfo operationID)
        {
            // The identification is cloned, so later changes to the caller's object do not alter
            // this follow-up task.
            this._operationID = ObjectsUtils.CloneObject<ModuleOperationIdentificationInfo>(operationID);
        }

        public TaskModuleOperationResultResponseTask(string moduleName
            , int moduleMajorVersion
            , int moduleMinorVersion
            , string operationName)
        {
            this._operationID = new ModuleOperationIdentificationInfo(moduleName, moduleMajorVersion, moduleMinorVersion, operationName);
        }
    }

    [Serializable]
    public class RemoteClientTaskModuleOperationResult : RemoteTaskModuleOperationResult
    {
        /// <summary>
        /// Indica la proxy task da utilizzare al termine della esecuzione se tutto è andato a buon fine o la sessione remota lo richiede
        /// </summary>
        public TaskModuleOperationResultResponseTask ResponseTask { get; set; }
        /// <summary>
        /// Indica se attendere la esecuzione termiunata del task rimoto nel caso in cui sia presente una risposta
        /// </summary>
        public bool WaitResponseTaskExecution { get; set; }
        /// <summary>
        /// Indica se mostrare on un messaggio desktop il risultato della esecuzione del task in caso di errore
        /// </summary>
        public bool ShowMessageOnError { get; set; }
        /// <summary>
        /// Indica se mostrare on un messaggio desktop il risultato della esecuzione del task in caso di successo
        /// </summary>
        public bool ShowMessageOnSuccess { get; set; }
        /// <summary>
        /// Messaggio di successo da visualizzare quando si holla la proprietà ShowMessageOnSuccess
        /// </summary>
        public string ResponseTaskExecutionSuccessMessage { get; set; }
        /// <summary>
        /// Messaggio di errore da visualizzare quando si holla la proprietà ShowMessageOnError
        /// </summary>
        public string ResponseTaskExecutionFailureMessage { get; set; }
        /// <summary>
        /// Log da visualizzare
        /// </summary>
        public string ResponseTaskExecutionLog { get; set; }

        /// <summary>
        /// Builds a result with no log items and no follow-up task.
        /// </summary>
        public RemoteClientTaskModuleOperationResult(TaskModuleOperationResultCodes resultCode, string errorMessage)
            : this(null, resultCode, errorMessage, null) { }

        public RemoteClientTaskModuleOperationResult(IEnumerable<ILogItem> taskModuleLogsItems
            , TaskModuleOperationResultCodes resultCode
            , string errorMessage) : this(taskModuleLogsItems, resultCode, errorMessage, null) { }

        public RemoteClientTaskModuleOperationResult(IEnumerable<ILogItem> taskModuleLogsItems
            , TaskModuleOperationResultCodes resultCode
            , string errorMessage
            , TaskModuleOperationResultResponseTask responseTask)
            : base(taskModuleLogsItems, resultCode, errorMessage)
        {
            this.ResponseTask = responseTask;
        }
    }

    [Serializable]
    public class RemoteServerTaskModuleOperationResult : RemoteTaskModuleOperationResult
    {
        /// <summary>
        /// Builds a result with no log items.
        /// </summary>
        public RemoteServerTaskModuleOperationResult(TaskModuleOperationResultCodes resultCode, string errorMessage)
            : this(null, resultCode, errorMessage) { }

        public RemoteServerTaskModuleOperationResult(IEnumerable<ILogItem> taskModuleLogsItems
            , TaskModuleOperationResultCodes resultCode
            , string errorMessage)
            : base(taskModuleLogsItems, resultCode, errorMessage) { }
    }
}
