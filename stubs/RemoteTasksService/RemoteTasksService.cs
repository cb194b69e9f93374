// Stand-in for the remote tasks service: see Program.cs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.Aves.RemoteTasks.WCF.Contracts;
using Braranex.SDK.Net.WCF;
using Braranex.SDK.Security;

namespace Braranex.Stubs.RemoteTasksService
{
    /// <summary>
    /// Keeps tokens and tasks in memory, uploaded attachments in DATA_DIR/attachments/TASK_ID,
    /// serves the modules of DATA_DIR/modules and the client settings of DATA_DIR/clientSettings.xml,
    /// and prints a line for each call.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class RemoteTasksService : IExternalRequestsService, IExternalStreamingRequestsService, IInternalRequestsServiceWithCallback, IInternalStreamingRequestsService
    {
        /// <summary>The key the connectors encrypt the credentials with.</summary>
        private const string CREDENTIALS_ENCRYPTION_KEY = "CREDENTIALS_ENCRYPTION_KEY_PLACEHOLDER";

        public class TaskRecord
        {
            public string AuthorizationToken;
            public bool IsClientTask;
            public string ModuleName;
            public TaskModuleCompactVersionDTO ModuleVersion;
            public string OperationName;
            public string ConfigurationSerialized;
            public string ParametersSerialized;
            public bool Confirmed;
            public List<TaskExecutionStatus> Statuses = new List<TaskExecutionStatus>();
        }

        private readonly string _encryptedUsername;
        private readonly string _encryptedPassword;
        private readonly string _dataDirectoryPath;
        private readonly ConcurrentDictionary<string, bool> _tokens = new ConcurrentDictionary<string, bool>();
        private readonly TasksModulesManagementService<RemoteClientTaskModuleOperationResult> _modules;

        public ConcurrentDictionary<string, TaskRecord> Tasks { get; private set; }

        public RemoteTasksService(string username, string password, string dataDirectoryPath)
        {
            var encryptor = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea);
            _encryptedUsername = encryptor.Encrypt(username, CREDENTIALS_ENCRYPTION_KEY);
            _encryptedPassword = encryptor.Encrypt(password, CREDENTIALS_ENCRYPTION_KEY);
            _dataDirectoryPath = dataDirectoryPath;
            Directory.CreateDirectory(Path.Combine(dataDirectoryPath, "modules"));
            _modules = new TasksModulesManagementService<RemoteClientTaskModuleOperationResult>(null, Path.Combine(dataDirectoryPath, "modules"));
            Tasks = new ConcurrentDictionary<string, TaskRecord>();
        }

        /// <summary>
        /// Hosts a new service: the external service and its streaming service on
        /// net.tcp://localhost:EXTERNAL_PORT/, the internal ones on net.tcp://localhost:INTERNAL_PORT/,
        /// each under its usual path.
        /// </summary>
        public static ServiceHost Open(int externalPort, int internalPort, string username, string password, string dataDirectoryPath)
        {
            ThreadPool.SetMinThreads(32, 32);
            var host = new ServiceHost(new RemoteTasksService(username, password, dataDirectoryPath));
            // The connectors leave their sessions open: the default limit would soon refuse new ones.
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 10000, MaxConcurrentCalls = 1000, MaxConcurrentInstances = 10000 });
            int[] ports = { PortSharer.FreePort(), PortSharer.FreePort(), PortSharer.FreePort(), PortSharer.FreePort() };
            addEndpoint(host, typeof(IExternalRequestsService), false, Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalServiceUri, externalPort, ports[0]);
            addEndpoint(host, typeof(IExternalStreamingRequestsService), true, Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalStreamingServiceUri, externalPort, ports[1]);
            addEndpoint(host, typeof(IInternalRequestsServiceWithCallback), false, Braranex.Aves.RemoteTasks.WCF.Utils.GetInternalServiceUri, internalPort, ports[2]);
            addEndpoint(host, typeof(IInternalStreamingRequestsService), true, Braranex.Aves.RemoteTasks.WCF.Utils.GetInternalStreamingServiceUri, internalPort, ports[3]);
            host.Open();
            PortSharer.Start(externalPort, address => address.TrimEnd('/').EndsWith("art.external_streamed/v1") ? ports[1] : ports[0]);
            PortSharer.Start(internalPort, address => address.TrimEnd('/').EndsWith("art.internal_streamed/v1") ? ports[3] : ports[2]);
            return host;
        }

        /// <summary>
        /// The endpoint keeps the address its clients are given and listens on its private port.
        /// </summary>
        private static void addEndpoint(ServiceHost host, Type contract, bool streamed, Func<string, string> uriOf, int publicPort, int privatePort)
        {
            host.AddServiceEndpoint(contract, BindingFactory.GetTcpBinding(streamed, null), new Uri(uriOf("net.tcp://localhost:" + publicPort)), new Uri(uriOf("net.tcp://localhost:" + privatePort)));
        }

        private static void log(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + string.Format(format, args));
        }

        private bool validToken(string token) { return token != null && _tokens.ContainsKey(token); }

        private TaskRecord task(string token, string taskID, out ResultCodes code)
        {
            TaskRecord record = null;
            code = !validToken(token) ? ResultCodes.AutenticationFailedDueToInvalidToken :
                   (taskID == null || !Tasks.TryGetValue(taskID, out record)) ? ResultCodes.InvalidTaskId : ResultCodes.OK;
            return record;
        }

        private string attachmentsDirectoryPath(string taskID) { return Path.Combine(_dataDirectoryPath, "attachments", taskID); }

        #region Authentication

        public AcquireAuthorizationTokenResultDTO AcquireAuthenticationToken(AcquireAuthorizationTokenDTO request)
        {
            bool valid = request.AuthenticationData != null && request.AuthenticationData.EncryptedUsername == _encryptedUsername &&
                         request.AuthenticationData.EncryptedPassword == _encryptedPassword;
            log("AcquireAuthenticationToken {0}@{1}: {2}", request.Context == null ? "" : request.Context.FullUserName, request.Context == null ? "" : request.Context.FullMachineName, valid ? "granted" : "refused");
            if (!valid) { return new AcquireAuthorizationTokenResultDTO(ResultCodes.AutenticationFailedDueToInvalidCredentials, "Invalid credentials"); }

            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = true;
            return new AcquireAuthorizationTokenResultDTO(token);
        }

        public ReleaseAuthorizationTokenResultDTO ReleaseAuthenticationToken(ReleaseAuthorizationTokenDTO request)
        {
            bool removed;
            bool released = request.AuthorizationToken != null && _tokens.TryRemove(request.AuthorizationToken, out removed);
            log("ReleaseAuthenticationToken {0}: {1}", request.AuthorizationToken, released ? "released" : "unknown");
            return released ? new ReleaseAuthorizationTokenResultDTO(request.AuthorizationToken) : new ReleaseAuthorizationTokenResultDTO(ResultCodes.AutenticationFailedDueToInvalidToken, "Unknown token");
        }

        #endregion

        #region Tasks

        private string beginTask(bool isClientTask, string token, string moduleName, TaskModuleCompactVersionDTO moduleVersion, string operationName, string configuration, string parameters)
        {
            if (!validToken(token)) { return null; }
            string taskID = Guid.NewGuid().ToString("N");
            Tasks[taskID] = new TaskRecord { AuthorizationToken = token, IsClientTask = isClientTask, ModuleName = moduleName, ModuleVersion = moduleVersion, OperationName = operationName,
                                             ConfigurationSerialized = configuration, ParametersSerialized = parameters };
            return taskID;
        }

        public BeginClientTaskResultDTO BeginClientTask(BeginClientTaskDTO request)
        {
            string taskID = beginTask(true, request.AuthorizationToken, request.ModuleName, request.ModuleVersion, request.OperationName, request.ConfigurationSerialized, request.ParametersSerialized);
            log("BeginClientTask {0} {1} {2}: {3}", request.ModuleName, request.ModuleVersion, request.OperationName, taskID ?? "invalid token");
            return taskID == null ? new BeginClientTaskResultDTO(ResultCodes.AutenticationFailedDueToInvalidToken, "Invalid token") : new BeginClientTaskResultDTO(ResultCodes.OK, null) { TaskID = taskID };
        }

        public BeginServerTaskResultDTO BeginServerTask(BeginServerTaskDTO request)
        {
            string taskID = beginTask(false, request.AuthorizationToken, request.ModuleName, request.ModuleVersion, request.OperationName, request.ConfigurationSerialized, request.ParametersSerialized);
            log("BeginServerTask {0} {1} {2}: {3}", request.ModuleName, request.ModuleVersion, request.OperationName, taskID ?? "invalid token");
            return taskID == null ? new BeginServerTaskResultDTO(ResultCodes.AutenticationFailedDueToInvalidToken, "Invalid token") : new BeginServerTaskResultDTO(ResultCodes.OK, null) { TaskID = taskID };
        }

        public ConfirmClientTaskResultDTO ConfirmClientTask(ConfirmClientTaskDTO request)
        {
            ResultCodes code;
            var record = task(request.AuthorizationToken, request.TaskID, out code);
            if (record != null) { record.Confirmed = true; }
            log("ConfirmClientTask {0}: {1}", request.TaskID, code);
            return new ConfirmClientTaskResultDTO(code, null);
        }

        /// <summary>
        /// Confirms the task and, on the caller's session, calls OnTaskExecutionStatusChanged back
        /// with TaskExecutionSucceeded once the reply has gone.
        /// </summary>
        public ConfirmServerTaskResultDTO ConfirmServerTask(ConfirmServerTaskDTO request)
        {
            ResultCodes code;
            var record = task(request.AuthorizationToken, request.TaskID, out code);
            log("ConfirmServerTask {0}: {1}", request.TaskID, code);
            if (record == null) { return new ConfirmServerTaskResultDTO(code, null); }

            record.Confirmed = true;
            var context = OperationContext.Current;
            Action<OnTaskExecutionStatusChangedDTO> callback;
            if (context.EndpointDispatcher.ContractName == typeof(IInternalRequestsServiceWithCallback).Name) { callback = context.GetCallbackChannel<IInternalRequestsServiceCallback>().OnTaskExecutionStatusChanged; }
            else { callback = context.GetCallbackChannel<IExternalRequestsServiceCallback>().OnTaskExecutionStatusChanged; }

            string taskID = request.TaskID;
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(100);
                record.Statuses.Add(TaskExecutionStatus.TaskExecutionSucceeded);
                try { callback(new OnTaskExecutionStatusChangedDTO(taskID, TaskExecutionStatus.TaskExecutionSucceeded, "Executed")); log("OnTaskExecutionStatusChanged {0}: TaskExecutionSucceeded", taskID); }
                catch (Exception ex) { log("OnTaskExecutionStatusChanged {0}: {1}", taskID, ex.Message); }
            });
            return new ConfirmServerTaskResultDTO(ResultCodes.OK, null);
        }

        public AbortClientTaskResultDTO AbortClientTask(AbortClientTaskDTO request)
        {
            ResultCodes code;
            var record = task(request.AuthorizationToken, request.TaskID, out code);
            if (record != null) { record.Statuses.Add(TaskExecutionStatus.TaskExecutionAborted); }
            log("AbortClientTask {0}: {1}", request.TaskID, code);
            return new AbortClientTaskResultDTO(code, null);
        }

        public ClientTaskExecutionStatusUpdateResultDTO UpdateClientTaskExecutionStatus(ClientTaskExecutionStatusUpdateDTO request)
        {
            ResultCodes code;
            var record = task(request.AuthorizationToken, request.TaskID, out code);
            if (record != null) { record.Statuses.Add(request.Status); }
            log("UpdateClientTaskExecutionStatus {0} {1} '{2}': {3}", request.TaskID, request.Status, request.ServiceMessage, code);
            return new ClientTaskExecutionStatusUpdateResultDTO(code);
        }

        public GetClientTaskResultDTO GetClientTask(GetClientTaskDTO request)
        {
            ResultCodes code;
            var record = task(request.AuthorizationToken, request.TaskID, out code);
            if (record != null && (!record.IsClientTask || !record.Confirmed)) { code = ResultCodes.InvalidTaskStatus; }
            log("GetClientTask {0}: {1}", request.TaskID, code);
            if (code != ResultCodes.OK) { return new GetClientTaskResultDTO(code, null); }

            var directory = new DirectoryInfo(attachmentsDirectoryPath(request.TaskID));
            return new GetClientTaskResultDTO(ResultCodes.OK, null)
            {
                TaskID = request.TaskID, ModuleName = record.ModuleName, ModuleVersion = record.ModuleVersion, OperationName = record.OperationName,
                ConfigurationSerialized = record.ConfigurationSerialized, ParametersSerialized = record.ParametersSerialized,
                Attachments = directory.Exists ? directory.GetFiles().Select(f => new TaskModuleAttachmentInfoDTO(f)).ToArray() : new TaskModuleAttachmentInfoDTO[0]
            };
        }

        public GetsClientSettingsResultDTO GetClientSettings(GetsClientSettingsDTO request)
        {
            string path = Path.Combine(_dataDirectoryPath, "clientSettings.xml");
            log("GetClientSettings: {0}", File.Exists(path) ? path : "no settings file");
            return new GetsClientSettingsResultDTO { SerializedUpdatesSettings = File.Exists(path) ? File.ReadAllText(path) : null };
        }

        #endregion

        #region Modules

        public GetTaskModuleResultDTO GetClientTaskModule(GetClientTaskModuleDTO request)
        {
            ModuleComponentsInfo module = validToken(request.AuthorizationToken) && request.ModuleVersion != null ?
                _modules.GetModuleComponents(request.ModuleName, request.ModuleVersion.ToSystemVersion(), false) : null;
            var code = !validToken(request.AuthorizationToken) ? ResultCodes.AutenticationFailedDueToInvalidToken : module == null ? ResultCodes.TaskModuleNotAvailable : ResultCodes.OK;
            log("GetClientTaskModule {0} {1}: {2}", request.ModuleName, request.ModuleVersion, code);
            if (module == null) { return new GetTaskModuleResultDTO(code, null); }

            return new GetTaskModuleResultDTO(ResultCodes.OK, null)
            {
                ModuleName = request.ModuleName, ModuleVersion = new TaskModuleCompactVersionDTO(module.MainAssemblyName.Version),
                Files = new[] { module.MainAssemblyFile }.Concat(module.OtherFiles).Select(f => new TaskModuleAttachmentInfoDTO(f)).ToArray()
            };
        }

        public DownloadTaskModuleAttachmentResultDTO DownloadClientTaskModuleAttachment(DownloadClientTaskModuleAttachmentDTO request)
        {
            Stream stream = validToken(request.AuthorizationToken) && request.ModuleVersion != null ?
                _modules.OpenModuleFileStream(request.ModuleName, request.ModuleVersion.ToSystemVersion(), request.FileName, false) : null;
            var code = !validToken(request.AuthorizationToken) ? ResultCodes.AutenticationFailedDueToInvalidToken : stream == null ? ResultCodes.DataNotFound : ResultCodes.OK;
            log("DownloadClientTaskModuleAttachment {0} {1} {2}: {3}", request.ModuleName, request.ModuleVersion, request.FileName, code);
            if (stream == null) { return new DownloadTaskModuleAttachmentResultDTO(code, null); }

            return new DownloadTaskModuleAttachmentResultDTO(ResultCodes.OK, null) { FileName = request.FileName, FileLength = stream.Length, FileStream = stream };
        }

        #endregion

        #region Attachments

        public DownloadClientTaskAttachmentResultDTO DownloadClientTaskAttachment(DownloadClientTaskAttachmentDTO request)
        {
            ResultCodes code;
            task(request.AuthorizationToken, request.TaskID, out code);
            var file = code == ResultCodes.OK ? new FileInfo(Path.Combine(attachmentsDirectoryPath(request.TaskID), Path.GetFileName(request.FileName ?? ""))) : null;
            if (file != null && !file.Exists) { code = ResultCodes.InvalidTaskAttachmentId; }
            log("DownloadClientTaskAttachment {0} {1}: {2}", request.TaskID, request.FileName, code);
            if (code != ResultCodes.OK) { return new DownloadClientTaskAttachmentResultDTO(code, null); }

            return new DownloadClientTaskAttachmentResultDTO(ResultCodes.OK, null) { FileName = file.Name, FileLength = file.Length, FileStream = file.OpenRead() };
        }

        private ResultCodes saveAttachment(string token, string taskID, string fileName, Stream content)
        {
            ResultCodes code;
            task(token, taskID, out code);
            if (code == ResultCodes.OK)
            {
                Directory.CreateDirectory(attachmentsDirectoryPath(taskID));
                using (var file = File.Create(Path.Combine(attachmentsDirectoryPath(taskID), Path.GetFileName(fileName ?? "attachment"))))
                {
                    content.CopyTo(file);
                }
            }
            log("Upload attachment {0} {1}: {2}", taskID, fileName, code);
            return code;
        }

        public UploadClientTaskAttachmentResultDTO UploadClientTaskAttachment(UploadClientTaskAttachmentDTO request)
        {
            return new UploadClientTaskAttachmentResultDTO(saveAttachment(request.AuthorizationToken, request.TaskID, request.FileName, request.FileStream), null);
        }

        public UploadServerTaskAttachmentResultDTO UploadServerTaskAttachment(UploadServerTaskAttachmentDTO request)
        {
            return new UploadServerTaskAttachmentResultDTO(saveAttachment(request.AuthorizationToken, request.TaskID, request.FileName, request.FileStream), null);
        }

        #endregion
    }
}
