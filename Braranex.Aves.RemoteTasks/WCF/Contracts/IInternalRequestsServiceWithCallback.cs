using System.ServiceModel;
using System.ServiceModel.Web;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;

namespace Braranex.Aves.RemoteTasks.WCF.Contracts
{
    /// <summary>
    /// Definisce l'interfaccia per la gestione dei TASKS di Aves
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IInternalRequestsServiceCallback))]
    public interface IInternalRequestsServiceWithCallback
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
        /// These operations match those of IExternalRequestsService, without the WebInvoke
        /// attributes, so they are reached only through the non-HTTP endpoint.
        /// </summary>
        [OperationContract]
        BeginClientTaskResultDTO BeginClientTask(BeginClientTaskDTO request);
        
        [OperationContract]
        ConfirmClientTaskResultDTO ConfirmClientTask(ConfirmClientTaskDTO request);

        [OperationContract]
        BeginServerTaskResultDTO BeginServerTask(BeginServerTaskDTO request);

        [OperationContract]
        ConfirmServerTaskResultDTO ConfirmServerTask(ConfirmServerTaskDTO request);

        [OperationContract]
        AbortClientTaskResultDTO AbortClientTask(AbortClientTaskDTO request);

        /// <summary>
        /// Changes reported here are passed on to subscribers through OnTaskExecutionStatusChanged.
        /// </summary>
        [OperationContract]
        ClientTaskExecutionStatusUpdateResultDTO UpdateClientTaskExecutionStatus(ClientTaskExecutionStatusUpdateDTO request);
    }

    /// <summary>
    /// Specifica i callbacks per il servizio Aves
    /// </summary>
    public interface IInternalRequestsServiceCallback
    {


        /// <summary>
        /// One-way, so a slow or disconnected client does not block the service thread that reports
        /// the change.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response);
    }
}
