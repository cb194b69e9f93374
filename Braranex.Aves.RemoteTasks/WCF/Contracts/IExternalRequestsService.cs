using System.ServiceModel;
using System.ServiceModel.Web;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;

namespace Braranex.Aves.RemoteTasks.WCF.Contracts
{
    /// <summary>
    /// INTERFACCIA del servizio per la gestione dei task di aves
    /// 
    /// <remarks>
    /// Versione: 1.0
    /// </remarks>
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IExternalRequestsServiceCallback))]
    public interface IExternalRequestsService
    {
        /// <summary>
        /// Il metodo richiede un token per l'effettuazione delle successive operazioni
        /// Il server rilascera' un token a fronte del quale il client potrà fare molteplici richieste
        /// fino a che il token non e' utilizzato.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        AcquireAuthorizationTokenResultDTO AcquireAuthenticationToken(AcquireAuthorizationTokenDTO request);

        /// <summary>
        /// Il metodo request il rilascio di un token ottenuto del metodo AcquireAuthenticationToken
        /// 
        /// <remarks>
        /// Una volta rilasciato il token, la ART non potra' espletare ulteriori operazioni finche' un nuovo token non sara' richiesto.
        /// </remarks>
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        ReleaseAuthorizationTokenResultDTO ReleaseAuthenticationToken(ReleaseAuthorizationTokenDTO request);

        /// <summary>
        /// From here on, every operation expects the token issued by AcquireAuthenticationToken.
        /// </summary>
        [WebInvoke]
        [OperationContract]
        GetClientTaskResultDTO GetClientTask(GetClientTaskDTO request);
        
        [WebInvoke]
        [OperationContract]
        GetTaskModuleResultDTO GetClientTaskModule(GetClientTaskModuleDTO request);

        /// <summary>
        /// The status sent must be a TaskExecutionStatus value; other values give
        /// InvalidTaskStatus.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        ClientTaskExecutionStatusUpdateResultDTO UpdateClientTaskExecutionStatus(ClientTaskExecutionStatusUpdateDTO request);

        [WebInvoke]
        [OperationContract]
        GetsClientSettingsResultDTO GetClientSettings(GetsClientSettingsDTO request);

        /// <summary>
        /// Client tasks run in two steps. Begin announces the task and Confirm commits it after any
        /// attachments are uploaded through the streaming service. Abort cancels a task that was
        /// begun but not confirmed.
        /// </summary>
        [WebInvoke]
        [OperationContract]
        BeginClientTaskResultDTO BeginClientTask(BeginClientTaskDTO request);
        
        [OperationContract]
        [WebInvoke]
        ConfirmClientTaskResultDTO ConfirmClientTask(ConfirmClientTaskDTO request);

        /// <summary>
        /// The server-side counterpart of BeginClientTask, paired with ConfirmServerTask and
        /// UploadServerTaskAttachment.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        BeginServerTaskResultDTO BeginServerTask(BeginServerTaskDTO request);

        [WebInvoke]
        [OperationContract]
        ConfirmServerTaskResultDTO ConfirmServerTask(ConfirmServerTaskDTO request);

        [OperationContract]
        [WebInvoke]
        AbortClientTaskResultDTO AbortClientTask(AbortClientTaskDTO request);
    }


    /// <summary>
    /// Pushes status changes to the client over the duplex session; it needs the Required session
    /// mode declared on the service.
    /// </summary>
    public interface IExternalRequestsServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response);
    }
}
