/*
 * Wraps the remote-task service for a desktop client: acquires and releases authentication tokens,
 * submits client-side and server-side tasks, downloads task data and modules, and reports task
 * status. Every operation reads the current settings, builds a fresh service or streaming client
 * through ClientHostFactory and makes one call, turning result codes into typed exceptions.
 * Submitting a task always runs begin, then one upload per existing attachment, then confirm, all
 * under the task ID returned by begin. After a client task is confirmed, its action request is
 * queued and a one-second dispatcher timer posts each queued item to the user clipboard, one at a
 * time, whenever the clipboard's custom format is free. A server task can optionally block until a
 * duplex status callback arrives or five minutes pass.
 */
using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;
using Braranex.Aves.RemoteTasks.ServerConnector;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.SharedConstants;
using Braranex.Aves.RemoteTasks.WCF.Contracts;
using Braranex.SDK;
using Braranex.SDK.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Braranex.Aves.RemoteTasks.Client
{
  /// <summary>
  /// Instances come only from GetNew; the state they share is the settings, a lazily cached local
  /// context and the clipboard queue with its timer, while service clients are never kept between
  /// calls.
  /// </summary>
  public class ExternalServiceConnector : IDisposable
  {
    #region Service Callback

    /// <summary>
    /// Implements a mechanism to receive the service callback responses
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    class ExternalServiceCallback : IExternalRequestsServiceCallback
    {
      /// <summary>
      /// Null when the owner does not want notifications, as in the token operations, and then
      /// incoming status callbacks are silently dropped.
      /// </summary>
      TaskExecutionStatusChangedHandler _onTaskExecutionStatusChanged;

      public ExternalServiceCallback(TaskExecutionStatusChangedHandler taskExecutionStatusChanged)
      {
        _onTaskExecutionStatusChanged = taskExecutionStatusChanged;
      } //ExternalServiceCallback

      /// <summary>
      /// Because of UseSynchronizationContext = false, WCF runs this on its own thread rather than
      /// posting it to the caller's context, so it can arrive while AppendServerTask's calling
      /// thread is blocked in WaitOne.
      /// </summary>
      public void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response)
      {
        if(_onTaskExecutionStatusChanged != null)
          _onTaskExecutionStatusChanged(new TaskStatusChangedEventArgs(response.TaskID, response.Status, null));
      } //OnTaskExecutionStatusChanged
    } //ExternalServiceCallback

    #endregion

    /// <summary>
    /// Read afresh by every operation, so a change made through UpdateServiceSettings affects only
    /// clients built after it.
    /// </summary>
    IRequestsServiceConnectorSettings _serviceSettings;

    ContextInformationsDTO _localContext = null;

    /// <summary>
    /// Return the local machine context informations
    /// </summary>
    public ContextInformationsDTO LocalContext
    {
      get
      {
        // Built on the first read and reused afterwards; Dispose clears it, so a later read would
        // build it again.
        if(_localContext == null)
          _localContext = Utils.GetCurrentContextInfo();

        return _localContext;
      }
    }

    #region Clipboard check timer management

    /// <summary>
    /// This queue contains the remaining client action requests to check and set on the concerned user clipboard, after checking for clipboard availability
    /// </summary>
    Queue<ClipboardClientActionRequestDTO> _pendingClipboardClientActionRequest = new Queue<ClipboardClientActionRequestDTO>();

    /// <summary>
    /// Check the clipboard availability in the specified moment
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    bool checkClipboardAvailability()
    {
      try
      {
        // No data in the request format means nothing is waiting to be consumed, so the clipboard
        // counts as free.
        if (!Clipboard.ContainsData(Generic.CLIPBOARD_CLIENT_REQUEST_FORMAT))
          return true;

        Object content = Clipboard.GetData(Generic.CLIPBOARD_CLIENT_REQUEST_FORMAT);

        // A null payload, or one whose text is "empty", also counts as free, so the receiver can
        // mark the slot as consumed by writing that text.
        if (content == null || content.ToString() == "empty")
          return true;

        // Any other payload means the previous request has not been taken yet, so the next one
        // must wait.
        return false;
      } //try
      catch
      {
        // Any failure while probing, including corrupted-state exceptions allowed by the attribute
        // above, is treated as busy, so the timer simply retries on its next tick.
        return false;
      } //catch
    } //checkClipboardAvailability

    /// <summary>
    /// Guards against re-entrant ticks while a check is still running; it is always cleared in the
    /// finally block.
    /// </summary>
    bool _pendingClipboardClientActionsCheckInProgress;
    /// <summary>
    /// A DispatcherTimer attaches to the dispatcher of the thread that created it, so ticks and
    /// clipboard calls run on the thread that constructed this connector.
    /// </summary>
    DispatcherTimer _pendingClipboardClientActionsTimer;

    /// <summary>
    /// Posts at most one queued request per tick, and only when the clipboard is free, which keeps
    /// requests in strict queue order with one on the clipboard at a time.
    /// </summary>
    void pendingClipboardClientActionsTimer_Tick(object sender, EventArgs e)
    {
      // A tick that arrives while a previous one is still working is skipped rather than queued.
      if (_pendingClipboardClientActionsCheckInProgress)
        return;

      _pendingClipboardClientActionsCheckInProgress = true;

      try
      {
        if (_pendingClipboardClientActionRequest.Count == 0)
        {
          // The timer stops itself once the queue is drained; enqueueClipboardClientActionRequest
          // restarts it.
          _pendingClipboardClientActionsTimer.Stop();
          return;
        } //if (_pendingClipboardClientActionRequest.Count == 0)

        // A busy clipboard leaves the queue untouched, so with the one-second interval an item is
        // retried about every second until the slot frees up.
        if (!checkClipboardAvailability()) //if the clipboard isn't available, exit and wait for the next timer call
          return;

        //otherwise take the next remaining item, serialize it an set it in the user shared clipboard, then dequeue it
        ClipboardClientActionRequestDTO request;
        // The item is only peeked before writing, so if SetData throws, the item is still at the
        // head for the next attempt.
        lock (_pendingClipboardClientActionRequest)
          request = _pendingClipboardClientActionRequest.Peek();
        // The request is serialized to XML text and stored under the custom format, which is the
        // same format checkClipboardAvailability probes.
        String requestSerialized = request.ToXml(true, true);
        Clipboard.SetData(Generic.CLIPBOARD_CLIENT_REQUEST_FORMAT, requestSerialized);
        // Dequeued only after SetData succeeded, so each item is removed once and only after it
        // reached the clipboard.
        lock (_pendingClipboardClientActionRequest)
          _pendingClipboardClientActionRequest.Dequeue();
      } //try
      catch (ExternalException)
      {
        //the clipboard is held by another process: the item stays queued for the next timer call
      } //catch ExternalException
      finally
      {
        // Runs on every exit path, including the early returns, so a later tick is never locked
        // out.
        _pendingClipboardClientActionsCheckInProgress = false;
      } //finally
    } //pendingClipboardClientActionsTimer_Tick

    //This function call the service client action requests handler through the queue.
    //In detail it filling this queue with the requests data and initialize the queue timer handler.
    void enqueueClipboardClientActionRequest(ClipboardClientActionRequestDTO request)
    {
      // Both items go in under one lock so the pair stays adjacent; for request R the queue grows
      // by R and then its clone marked IsCheckRequest, and the timer posts them on two separate
      // successful ticks.
      lock (_pendingClipboardClientActionRequest)
      {
        _pendingClipboardClientActionRequest.Enqueue(request);

        // A clone is used so that setting IsCheckRequest does not change the request object
        // already queued.
        ClipboardClientActionRequestDTO checkRequest = (ClipboardClientActionRequestDTO)request.Clone();
        checkRequest.IsCheckRequest = true;
        _pendingClipboardClientActionRequest.Enqueue(checkRequest);
      } //lock (_pendingClipboardClientActionRequest)
      
      // Starting only when disabled avoids restarting a timer that is already running; the tick
      // handler stops it again when the queue empties.
      if (!_pendingClipboardClientActionsTimer.IsEnabled)
        _pendingClipboardClientActionsTimer.Start();
    } //enqueueClipboardClientActionRequest

    #endregion

    /// <summary>
    /// Initializes a new instance of the ExternalServiceConnector class, specifying the services accessing settings
    /// </summary>
    private ExternalServiceConnector(IRequestsServiceConnectorSettings settings)
    {
      // Null settings and settings that fail Validate(true) both raise the same ArgumentException,
      // so a connector never exists without validated settings.
      if (settings == null || !settings.Validate(true))
        throw new ArgumentException("Le impostazioni specificate non sono valide");

      _serviceSettings = settings;

      // One-second interval; the timer is created stopped and only starts when the first clipboard
      // request is enqueued.
      _pendingClipboardClientActionsTimer = new DispatcherTimer();
      _pendingClipboardClientActionsTimer.Tick += new EventHandler(pendingClipboardClientActionsTimer_Tick);
      _pendingClipboardClientActionsTimer.Interval = new TimeSpan(0, 0, 1);
    } //ExternalServiceConnector

    /// <summary>
    /// Returns a new instance of the ExternalServiceConnector class, specifying the services accessing settings
    /// </summary>
    public static ExternalServiceConnector GetNew(IRequestsServiceConnectorSettings settings)
    {
      // The only way to construct an instance, since the constructor is private.
      return new ExternalServiceConnector(settings);
    } //GetNew

    public void Dispose()
    {
      // Stops the timer before dropping it so no further tick can touch the queue.
      if (_pendingClipboardClientActionsTimer != null)
      {
        _pendingClipboardClientActionsTimer.Stop();
        _pendingClipboardClientActionsTimer = null;
      } //if (_pendingClipboardClientActionsTimer != null)

      // Clears the cached context and the pending queue; requests not yet posted to the clipboard
      // are discarded.
      if (_localContext != null)
        _localContext = null;

      if (_pendingClipboardClientActionRequest != null)
        _pendingClipboardClientActionRequest = null;
    } //Dispose

    /// <summary>
    /// Updates the service settings used to access the service itself
    /// </summary>
    /// <param name="serviceSettings">Specifies the updated service settings</param>
    public void UpdateServiceSettings(IRequestsServiceConnectorSettings serviceSettings)
    {
      // Replaces the settings without the validation the constructor applies, and clients built
      // after this call use the new URIs.
      _serviceSettings = serviceSettings;
    } //UpdateServiceSettings

    /// <summary>
    /// Append a specified request to the system tasks queue to be executed on the client environment
    /// </summary>
    /// <param name="authorizationToken">Specifies an authorization token</param>
    /// <param name="request">Specifies a request to execute on the client side</param>
    public void AppendClientTask(String authorizationToken, ClientTaskRequest request)
    {
      // Runs begin, uploads and confirm in that fixed order under one task ID, then queues the
      // clipboard hand-off, which happens only if every step succeeded.
      try
      {
        String taskID;

        // Uses a callback object that ignores notifications, since nothing waits on this task's
        // status here.
        ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
          _serviceSettings.ServiceUri,
          _serviceSettings.StreamingServiceUri,
          new InstanceContext(new NullExternalRequestsServiceCallback()));

        // The same client serves both begin and confirm; the attachment uploads use separate
        // streaming clients.
        IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

        //prepares the start request parameters
        BeginClientTaskDTO beginTaskRequest = new BeginClientTaskDTO();
        beginTaskRequest.AuthorizationToken = authorizationToken;
        beginTaskRequest.ModuleName = request.ModuleName;
        beginTaskRequest.ModuleVersion = new TaskModuleCompactVersionDTO(request.ModuleMajorVersion, request.ModuleMinorVersion);
        beginTaskRequest.OperationName = request.OperationName;
        // Configuration and parameters are sent in serialized form, so both must be non-null on
        // the request.
        beginTaskRequest.ConfigurationSerialized = request.Configuration.Serialize();
        beginTaskRequest.ParametersSerialized = request.Parameters.Serialize();

        //executes the start request
        BeginClientTaskResultDTO beginTaskResult = serviceClient.BeginClientTask(beginTaskRequest);

        //check the start response
        if (beginTaskResult == null || beginTaskResult.Header == null)
          throw new UnknownServiceRequestException();

        // Only OK continues; an invalid token gets its own exception so callers can
        // re-authenticate, and every other code is reported as an unknown service failure.
        switch (beginTaskResult.Header.ResultCode)
        {
          case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
            throw new InvalidAuthenticationTokenException();

          case DTOs.ResultCodes.OK:
            // This ID ties together every later upload, the confirm call and the clipboard
            // request.
            taskID = beginTaskResult.TaskID; //save the acquired task unique identifier
            break;

          default:
            throw new UnknownServiceRequestException();
        } //switch (response.Header.ResultCode)

        //... otherwise continue with the attachemnts uploading
        foreach (String attachmentFilename in request.Attachments)
        {
          // Empty names and files that do not exist are skipped silently, so a task can be
          // confirmed with fewer attachments than were listed.
          if (attachmentFilename.IsEmpty() || !File.Exists(attachmentFilename))
            continue;

          //resolves the task data file
          FileInfo fi = new FileInfo(attachmentFilename);

          // A new streaming client is built for each attachment from the same factory settings.
          IExternalStreamingRequestsService streamingServiceClient = ClientHostFactory.CreateExternalStreamingServiceClient(clientHostFactorySettings);

          //prepares the upload request
          UploadClientTaskAttachmentDTO uploadTaskAttachmentRequest = new UploadClientTaskAttachmentDTO();
          uploadTaskAttachmentRequest.AuthorizationToken = authorizationToken;
          uploadTaskAttachmentRequest.FileName = fi.Name;
          uploadTaskAttachmentRequest.FileLength = fi.Length;
          // Opened read-only with FileShare.ReadWrite so that other processes holding the file
          // open for writing do not block the upload.
          uploadTaskAttachmentRequest.FileStream = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, StreamingTransfer.STREAM_BUFFER_SIZE, false);
          uploadTaskAttachmentRequest.TaskID = taskID;

          //calls the uploading service operation
          UploadClientTaskAttachmentResultDTO uploadAttachmentResult;
          // The file stream is disposed as soon as the upload call returns, whether it succeeded
          // or threw.
          using (uploadTaskAttachmentRequest.FileStream)
            uploadAttachmentResult = streamingServiceClient.UploadClientTaskAttachment(uploadTaskAttachmentRequest);

          //checks the response
          if (uploadAttachmentResult == null || uploadAttachmentResult.Header == null)
            throw new UnknownServiceRequestException();

          // A failed upload aborts the whole task before confirmation, so the server never
          // receives a confirm for a partly uploaded task.
          switch (uploadAttachmentResult.Header.ResultCode)
          {
            case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
              throw new InvalidAuthenticationTokenException();

            case DTOs.ResultCodes.OK:
              break; //all right

            default:
              throw new UnknownServiceRequestException();
          } //switch (endTaskResult.Header.ResultCode)
        } //foreach (String attachmentFilename in requset.Attachments)

        //prepares the end request
        ConfirmClientTaskDTO confirmTaskRequest = new ConfirmClientTaskDTO();
        // Confirmation sends only the token and the task ID obtained from begin.
        confirmTaskRequest.AuthorizationToken = authorizationToken;
        confirmTaskRequest.TaskID = taskID;

        //calls the confirmation service operation
        ConfirmClientTaskResultDTO confirmTaskResult = serviceClient.ConfirmClientTask(confirmTaskRequest);

        //checks the response
        if (confirmTaskResult == null || confirmTaskResult.Header == null)
          throw new UnknownServiceRequestException();

        // Same result-code mapping as the begin step.
        switch (confirmTaskResult.Header.ResultCode)
        {
          case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
            throw new InvalidAuthenticationTokenException();

          case DTOs.ResultCodes.OK:
            break; //all right

          default:
            throw new UnknownServiceRequestException();
        } //switch (confirmTaskResult.Header.ResultCode)

        //requests the task handling through the user clipboard
        ClipboardClientActionRequestDTO clipboardActionRequest = new ClipboardClientActionRequestDTO(authorizationToken, taskID, DateTime.Now, _serviceSettings.ServiceUri, _serviceSettings.StreamingServiceUri);
        // The clipboard request carries the token, task ID, the current local time and both
        // service URIs, so the receiver can reach the service on its own; queueing adds the
        // request and its check copy.
        enqueueClipboardClientActionRequest(clipboardActionRequest);
      } //try
      catch (ServiceRequestFailedException)
      {
        // Service failures raised inside the try reach the caller unchanged.
        throw; //throws again the exception to the caller
      } //catch ServiceRequestFailedException
      catch (Exception ex)
      {
        // Any other failure, such as an I/O error opening an attachment, is wrapped in
        // UnknownInternalException with the original as its inner exception.
        throw new UnknownInternalException(ex); //throws a generic exception
      } //catch Exception
    } //AppendClientTask

    /// <summary>
    /// Append a task request to the server task queue
    /// </summary>
    /// <param name="authorizationToken">Specifies a user authentication token</param>
    /// <param name="request">Specifies a request to append to the server task queue</param>
    /// <param name="raisedException">Contains an eventually raised exception</param>
    /// <returns>Returns true if the request succeeded, otherwise false; in case of false you should analyze raisedException for specific information.</returns>
    public bool AppendServerTask(String authorizationToken, ServerTaskRequest request, out Exception raisedException)
    {
      // Fire-and-forget variant: returns once the task is confirmed, without waiting for
      // execution.
      return AppendServerTask(authorizationToken, request, false, out raisedException);
    } //AppendServerTask

    /// <summary>
    /// Append a task request to the server task queue with respect of request execution syncronization
    /// </summary>
    /// <param name="authorizationToken">Specifies a user authentication token</param>
    /// <param name="request">Specifies a request to append to the server task queue</param>
    /// <param name="raisedException">Contains an eventually raised exception</param>
    /// <returns>
    /// Returns true if the request execution on the server was succeeded, otherwise false.
    /// In case of signaled timeout the result is false and no exception is raised.
    /// </returns>
    public bool AppendServerTaskAndWaitExecution(String authorizationToken, ServerTaskRequest request, out Exception raisedException)
    {
      // Blocking variant: after confirmation it waits up to five minutes for a status notification
      // from the service.
      return AppendServerTask(authorizationToken, request, true, out raisedException);
    } //AppendServerTask

    /// <summary>
    /// Append a specified generic request to the system tasks queue to be executed on the server environment
    /// </summary>
    /// <param name="authorizationToken">Specifies an authorization token</param>
    /// <param name="request">Specifies a request to execute on the server side</param>
    /// <param name="waitForExecution">Optionally indicates to wait for the task execution results (if required)</param>
    /// <param name="raisedException">Contains an eventually raised exception</param>
    /// <returns>
    /// Returns true if the request execution on the server was succeeded, otherwise false.
    /// In case of signaled timeout the result is false and no exception is raised.
    /// </returns>
    private bool AppendServerTask(string authorizationToken, ServerTaskRequest request, bool waitForExecution, out Exception raisedException)
    {
      // Created only when waiting is requested; a null event later means confirmation returns at
      // once.
      ManualResetEvent serverTaskExecutedLock = null;

      // Starts true and is turned false only by a TaskExecutionFailed notification or by the
      // failure paths below.
      bool result = true; //optimistic approach

      try
      {
        #region Start Server Task Request

        // Assigned first so that every successful return leaves raisedException null.
        raisedException = null;

        String taskID;
        IExternalRequestsService serviceClient;
        ClientHostFactorySettings clientHostFactorySettings;

        //optionally prepares the execution syncronization
        if (waitForExecution)
        {
          // Created unsignalled; the status callback or the finally block signals it.
          serverTaskExecutedLock = new ManualResetEvent(false);

          //prepares the server task execution status changed handler
          TaskExecutionStatusChangedHandler onServerExecutionStatusChanged = new TaskExecutionStatusChangedHandler(delegate(TaskStatusChangedEventArgs e)
          {
            // Captured by the callback, which runs on a WCF thread; only TaskExecutionFailed
            // changes the outcome, and any other status leaves it true.
            if (e.Status == DTOs.TaskExecutionStatus.TaskExecutionFailed)
              result = false;

            // Any status notification releases the waiting thread, not just a final one.
            serverTaskExecutedLock.Set(); //set the unlocking
          });

          // The callback must be part of the instance context used to build the client, so that
          // the service's duplex notifications for this task reach the handler above.
          InstanceContext context = new InstanceContext(new ExternalServiceCallback(onServerExecutionStatusChanged));

          clientHostFactorySettings = new ClientHostFactorySettings(
            _serviceSettings.ServiceUri,
            _serviceSettings.StreamingServiceUri,
            context);

          serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);
        } //if (waitForExecution)
        else
        {
          // Without waiting, a callback object that ignores notifications is used.
          clientHostFactorySettings = new ClientHostFactorySettings(
            _serviceSettings.ServiceUri,
            _serviceSettings.StreamingServiceUri,
            new InstanceContext(new NullExternalRequestsServiceCallback()));

          serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);
        } //else

        //prepares the start request parameters
        BeginServerTaskDTO beginTaskRequest = new BeginServerTaskDTO();
        // Built exactly like the client-task begin request, but sent to the server-task operation.
        beginTaskRequest.AuthorizationToken = authorizationToken;
        beginTaskRequest.ModuleName = request.ModuleName;
        beginTaskRequest.ModuleVersion = new TaskModuleCompactVersionDTO(request.ModuleMajorVersion, request.ModuleMinorVersion);
        beginTaskRequest.OperationName = request.OperationName;
        beginTaskRequest.ConfigurationSerialized = request.Configuration.Serialize();
        beginTaskRequest.ParametersSerialized = request.Parameters.Serialize();

        //executes the start request
        BeginServerTaskResultDTO beginTaskResult = serviceClient.BeginServerTask(beginTaskRequest);

        //check the start response
        if (beginTaskResult == null || beginTaskResult.Header == null)
          throw new UnknownServiceRequestException();

        // Only OK continues; an invalid token and any other code each raise an exception handled
        // by the catch blocks below.
        switch (beginTaskResult.Header.ResultCode)
        {
          case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
            throw new InvalidAuthenticationTokenException();

          case DTOs.ResultCodes.OK:
            taskID = beginTaskResult.TaskID; //save the acquired task unique identifier
            break;

          default:
            throw new UnknownServiceRequestException();
        } //switch (response.Header.ResultCode)
        #endregion

        #region Attachments Uploading
        //... otherwise continue with the attachemnts uploading
        foreach (String attachmentFilename in request.Attachments)
        {
          // Missing or unnamed attachments are skipped, so only files that exist are uploaded.
          if (attachmentFilename.IsEmpty() || !File.Exists(attachmentFilename))
            continue;

          //resolves the task data file
          FileInfo fi = new FileInfo(attachmentFilename);

          // Built from the same factory settings as the main client, so in waiting mode it shares
          // the same instance context.
          IExternalStreamingRequestsService streamingServiceClient = ClientHostFactory.CreateExternalStreamingServiceClient(clientHostFactorySettings);

          //prepares the upload request
          UploadServerTaskAttachmentDTO uploadTaskAttachmentRequest = new UploadServerTaskAttachmentDTO();
          uploadTaskAttachmentRequest.AuthorizationToken = authorizationToken;
          uploadTaskAttachmentRequest.FileName = fi.Name;
          uploadTaskAttachmentRequest.FileLength = fi.Length;
          // Read-only stream with FileShare.ReadWrite, so files still open elsewhere for writing
          // can be uploaded.
          uploadTaskAttachmentRequest.FileStream = new FileStream(fi.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, StreamingTransfer.STREAM_BUFFER_SIZE, false);
          uploadTaskAttachmentRequest.TaskID = taskID;

          //calls the uploading service operation
          UploadServerTaskAttachmentResultDTO uploadAttachmentResult;
          using (uploadTaskAttachmentRequest)
            uploadAttachmentResult = streamingServiceClient.UploadServerTaskAttachment(uploadTaskAttachmentRequest);

          // A missing result or header is treated as an unknown service failure and ends the task
          // submission.
          if (uploadAttachmentResult == null || uploadAttachmentResult.Header == null)
            throw new UnknownServiceRequestException();

          //checks the response
          switch (uploadAttachmentResult.Header.ResultCode)
          {
            case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
              throw new InvalidAuthenticationTokenException();

            case DTOs.ResultCodes.OK:
              break; //all right

            default:
              throw new UnknownServiceRequestException();
          } //switch end action result
        } //foreach (String attachmentFilename in requset.Attachments)
        #endregion

        #region Confirutaion Task
        //prepares the end request
        ConfirmServerTaskDTO confirmTaskRequest = new ConfirmServerTaskDTO();
        // Confirmation uses the task ID returned by begin.
        confirmTaskRequest.AuthorizationToken = authorizationToken;
        confirmTaskRequest.TaskID = taskID;

        //calls the confirmation service operation
        ConfirmServerTaskResultDTO confirmTaskResult = serviceClient.ConfirmServerTask(confirmTaskRequest);

        //checks the response
        if (confirmTaskResult == null || confirmTaskResult.Header == null)
          throw new UnknownServiceRequestException();

        // In waiting mode the wait starts only after a successful confirm, which is when the task
        // is queued for execution.
        switch (confirmTaskResult.Header.ResultCode)
        {
          case DTOs.ResultCodes.AutenticationFailedDueToInvalidToken:
            throw new InvalidAuthenticationTokenException();

          case DTOs.ResultCodes.OK:
            // WaitOne returns false only after five minutes without a signal; that timeout returns
            // false while raisedException stays null, which is how callers tell a timeout from an
            // error. Example: confirm OK, no notification for five minutes, so the result is false
            // and raisedException is null.
            if (serverTaskExecutedLock != null && !serverTaskExecutedLock.WaitOne(new TimeSpan(0, 5, 0)))
              return false; //if a syncronization was request waits for execution unlocking... otherwise no return false!

            break; //all right

          default:
            throw new UnknownServiceRequestException();
        } //switch (confirmTaskResult.Header.ResultCode)
        #endregion

        // Without waiting this is always true here; with waiting it is false only if a
        // TaskExecutionFailed notification arrived before the wait ended.
        return result; //return a simple success indicator
      } //try
      catch (ServiceRequestFailedException ex)
      {
        // Service failures are both recorded in raisedException and rethrown, so a caller sees
        // them either way.
        raisedException = ex;
        throw; //throws again the exception to the caller
      } //catch ServiceRequestFailedException
      catch (Exception ex)
      {
        // Any other exception is swallowed: the method returns false and the cause is only in
        // raisedException.
        raisedException = ex;
        return false; //the caller finds the failure in raisedException
      } //catch Exception
      finally
      {
        // Signalled on every exit, including exceptions, so the event never stays unsignalled once
        // the call returns.
        if (serverTaskExecutedLock != null)
          serverTaskExecutedLock.Set(); //unlocks the possible waiting thread
      } //finally
    } //AppendServerTask

    #region Accessing Service Operations

    /// <summary>
    /// Acquires a new authentication token from the service
    /// </summary>
    /// <param name="username">Specifies a username to access the service</param>
    /// <param name="password">Specifies a password to access the service</param>
    /// <exception cref="InvalidCredentialsException">Raised when username or password are not valid</exception>
    /// <returns>Returns an user authentication token</returns>
    public String AcquireAuthenticationToken(String username, String password)
    {
      // Read fresh rather than from the cached LocalContext property.
      ContextInformationsDTO contextInfo = Utils.GetCurrentContextInfo();

      //prepares the request parameters
      InstanceContext context = new InstanceContext(new ExternalServiceCallback(null));

      // The callback has a null handler, so any notification on this connection is ignored.
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        context);

      AcquireAuthorizationTokenDTO acquireAuthenticationTokenRequest = new AcquireAuthorizationTokenDTO();
      acquireAuthenticationTokenRequest.Context = new AuthenticationContextDTO();
      acquireAuthenticationTokenRequest.Context.FullMachineName = contextInfo.FullMachineName;
      acquireAuthenticationTokenRequest.Context.FullUserName = contextInfo.FullUsername;
      // Application name, version and both customer identifiers come from the settings, so the
      // token is tied to this application configuration as well as to the machine and user.
      acquireAuthenticationTokenRequest.Context.ApplicationName = _serviceSettings.SourceApplicationName;
      acquireAuthenticationTokenRequest.Context.ApplicationVersion = _serviceSettings.SourceApplicationVersion;
      acquireAuthenticationTokenRequest.Context.PrimaryCustomerIdentifier = _serviceSettings.PrimaryCustomerIdentifier;
      acquireAuthenticationTokenRequest.Context.SecondaryCustomerIdentifier = _serviceSettings.SecondaryCustomerIdentifier;
      acquireAuthenticationTokenRequest.AuthenticationData = new AuthenticationDataDTO();
      // Username and password are XTea-encrypted with a constant key before they enter the
      // request, so neither travels as plain text in the message.
      acquireAuthenticationTokenRequest.AuthenticationData.EncryptedUsername = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea).Encrypt(username, "CREDENTIALS_ENCRYPTION_KEY_PLACEHOLDER"); //use a medium level encription against plain disclousure
      acquireAuthenticationTokenRequest.AuthenticationData.EncryptedPassword = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea).Encrypt(password, "CREDENTIALS_ENCRYPTION_KEY_PLACEHOLDER"); //use a medium level encription against plain disclousure

      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      AcquireAuthorizationTokenResultDTO acquireTokenResult = serviceClient.AcquireAuthenticationToken(acquireAuthenticationTokenRequest);

      //checks the response
      if (acquireTokenResult == null || acquireTokenResult.Header == null)
        throw new UnknownServiceRequestException();

      String result = null;

      // Invalid credentials raise their own exception, and every other non-OK code becomes an
      // unknown service failure.
      switch (acquireTokenResult.Header.ResultCode)
      {
        case DTOs.ResultCodes.AutenticationFailedDueToInvalidCredentials:
          throw new InvalidCredentialsException();

        case DTOs.ResultCodes.OK:
          // The token the service released; callers pass it to the other operations and hand it
          // back to ReleaseAuthenticationToken.
          result = acquireTokenResult.ReleasedToken; //save the acquired token
          break;

        default:
          throw new UnknownServiceRequestException();
      } //switch end action result

      // Only reached on OK, so the returned value is whatever token the service sent.
      return result;
    } //AcquireAuthenticationToken

    /// <summary>
    /// Releases an authentication token from the service
    /// </summary>
    /// <param name="token">Specifies an authentication token to release</param>
    public void ReleaseAuthenticationToken(String token)
    {
      //prepares the request parameters
      InstanceContext context = new InstanceContext(new ExternalServiceCallback(null));

      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        context);

      ReleaseAuthorizationTokenDTO releaseAuthenticationTokenRequest = new ReleaseAuthorizationTokenDTO();
      releaseAuthenticationTokenRequest.AuthorizationToken = token;

      // A fresh client per call, built from the current settings.
      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      ReleaseAuthorizationTokenResultDTO releaseTokenResult = serviceClient.ReleaseAuthenticationToken(releaseAuthenticationTokenRequest);

      //checks the response
      if (releaseTokenResult == null || releaseTokenResult.Header == null)
        throw new UnknownServiceRequestException();

      // Only OK is accepted; every other code, authentication failures included, raises
      // UnknownServiceRequestException.
      switch (releaseTokenResult.Header.ResultCode)
      {
        case DTOs.ResultCodes.OK:
          break; //all right

        default:
          throw new UnknownServiceRequestException();
      } //switch end action result
    } //ReleaseAuthenticationToken

    /// <summary>
    /// Returns an instance of the task associated to the specified user clipboard client action
    /// </summary>
    /// <param name="request">Specifies a task retrieving request parameters</param>
    /// <returns>Returns the trieved task, otherwise null</returns>
    public GetClientTaskResultDTO GetClientTask(GetClientTaskDTO request)
    {
      //prepares the request parameters
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      // Two-minute send and receive timeouts apply only to this call; other operations keep
      // whatever timeouts the factory settings start with.
      clientHostFactorySettings.SendTimeout = new TimeSpan(0, 2, 0);
      clientHostFactorySettings.ReceiveTimeout = new TimeSpan(0, 2, 0);

      //gets the service client
      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      //calls the trieve task operation
      return serviceClient.GetClientTask(request);
    } //GetClientTask

    /// <summary>
    /// Retrieves a stream containing task order attachment
    /// </summary>
    /// <param name="request">Specifies a stream retrieving request parameters</param>
    /// <returns>Returns the trieved stream, otherwise null</returns>
    public DownloadClientTaskAttachmentResultDTO DownloadClientTaskAttachment(DownloadClientTaskAttachmentDTO request)
    {
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      IExternalStreamingRequestsService streamingServiceClient = ClientHostFactory.CreateExternalStreamingServiceClient(clientHostFactorySettings);

      // The result is returned unchecked, so callers must inspect its header and stream
      // themselves.
      return streamingServiceClient.DownloadClientTaskAttachment(request);
    } //DownloadTaskAttachment

    /// <summary>
    /// Returns an instance containing the task module data associated to the specified user clipboard client action
    /// </summary>
    /// <param name="request">Specifies a task retrieving request parameters</param>
    /// <returns>Returns the trieved task, otherwise null</returns>
    public GetTaskModuleResultDTO GetClientTaskModule(GetClientTaskModuleDTO request)
    {
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      // No result-code checks are made here; the service result is passed through as received.
      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      return serviceClient.GetClientTaskModule(request);
    } //GetClientTaskModule

    /// <summary>
    /// Retrieves a stream containing task module attachment
    /// </summary>
    /// <param name="request">Specifies a stream retrieving request parameters</param>
    /// <returns>Returns the trieved stream, otherwise null</returns>
    public DownloadTaskModuleAttachmentResultDTO DownloadClientTaskModuleAttachment(DownloadClientTaskModuleAttachmentDTO request)
    {
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      // Uses the streaming client, because module attachments are delivered as streams.
      IExternalStreamingRequestsService streamingServiceClient = ClientHostFactory.CreateExternalStreamingServiceClient(clientHostFactorySettings);

      return streamingServiceClient.DownloadClientTaskModuleAttachment(request);
    } //DownloadClientTaskModuleAttachment

    /// <summary>
    /// Safe method that tries to update the task execution status on the service
    /// </summary>
    /// <param name="authorizationToken">Specifies an authorization token</param>
    /// <param name="taskID">Specifies a task unique identifier</param>
    /// <param name="status">Specifies the task execution status to set</param>
    /// <param name="serviceMessage">Specifies an additional service message</param>
    /// <returns>Returns true if the request succeeded, otherwise false</returns>
    public bool TryUpdateTaskExecutionStatus(string authorizationToken, string taskID, DTOs.TaskExecutionStatus status, string serviceMessage)
    {
      try
      {
        // Wraps UpdateTaskExecutionStatus and turns every outcome into a boolean.
        ClientTaskExecutionStatusUpdateResultDTO response = UpdateTaskExecutionStatus(new ClientTaskExecutionStatusUpdateDTO(
          authorizationToken, taskID, status, serviceMessage));

        // A null response or header throws NullReferenceException here, which the catch below
        // turns into false.
        return response.Header.ResultCode == ResultCodes.OK;
      } //try
      catch
      {
        // Connection errors, timeouts and null results all map to false, with no exception
        // reaching the caller.
        return false;
      } //catch
    } //TryUpdateTaskExecution

    /// <summary>
    /// Updates the task execution status
    /// </summary>
    /// <param name="request">Specifies the update request parameters</param>
    /// <returns>Returns the request result</returns>
    public ClientTaskExecutionStatusUpdateResultDTO UpdateTaskExecutionStatus(ClientTaskExecutionStatusUpdateDTO request)
    {
      //prepares the service connection client
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      // Result codes are not checked here; TryUpdateTaskExecutionStatus is the variant that
      // interprets them.
      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      //calls the status updating service operation
      return serviceClient.UpdateClientTaskExecutionStatus(request);
    } //UpdateTaskExecutionStatus

    /// <summary>
    /// Returns the clientSetting element retrieved from service
    /// </summary>
    /// <returns>Returns the clientSetting element retrieved from service</returns>
    public GetsClientSettingsResultDTO GetClientSettings()
    {
      //prepares the service connection client

      GetsClientSettingsDTO request = new GetsClientSettingsDTO();

      // The request carries no fields of its own; the result comes back unchecked to the caller.
      ClientHostFactorySettings clientHostFactorySettings = new ClientHostFactorySettings(
        _serviceSettings.ServiceUri,
        _serviceSettings.StreamingServiceUri,
        new InstanceContext(new NullExternalRequestsServiceCallback()));

      IExternalRequestsService serviceClient = ClientHostFactory.CreateExternalServiceClient(clientHostFactorySettings);

      //calls the settings retrieving service operation
      return serviceClient.GetClientSettings(request);
    } //GetClientSettings

    #endregion



  } //ExternalServiceConnector
} //Braranex.Aves.RemoteTasks.Client
