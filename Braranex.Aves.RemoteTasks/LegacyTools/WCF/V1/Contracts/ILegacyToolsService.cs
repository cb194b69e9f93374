/*
 * Declares the version 1 WCF contract for legacy tool operations, which needs a session. Each
 * operation except GetServiceStatus takes its own request type and answers with the shared
 * LegacyRequestResultDTO. GetServiceStatus takes no argument. The contract names a callback
 * contract, so a client must connect through a duplex channel and supply an
 * ILegacyToolsServiceCallback implementation. The service can then push OnAvesHaveProcessedRequest
 * notifications to the client over that session.
 */
using System.ServiceModel;
using Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests;
using Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Results;
using System.ServiceModel.Web;

namespace Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1.Contracts
{
    /// <summary>
    /// INTERFACCIA del servizio per l'espletamento di "vecchie" funzionalita' di Aves
    /// 
    /// <remarks>
    /// Versione: 1.0
    /// </remarks>
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ILegacyToolsServiceCallback))]
    public interface ILegacyToolsService
    {
        [OperationContract]
        [WebInvoke]
        GetServiceStatusResponseDTO GetServiceStatus();

        [OperationContract]
        [WebInvoke]
        LegacyRequestResultDTO ArchiveDocument(ArchiviationRequestDTO request);

        [WebInvoke]
        [OperationContract]
        LegacyRequestResultDTO DeleteArchive(DeleteArchiveRequestDTO request);

        [WebInvoke]
        [OperationContract]
        LegacyRequestResultDTO SendArchiveViaMail(SendArchiveViaEmailRequestDTO request);

        [OperationContract]
        [WebInvoke]
        LegacyRequestResultDTO ShowArchive(ShowArchiveRequestDTO request);

        [WebInvoke]
        [OperationContract]
        LegacyRequestResultDTO PrintDocument(PrintDocumentRequestDTO request);

        [OperationContract]
        [WebInvoke]
        LegacyRequestResultDTO NavigateTo(NavigateToRequestDTO request);

        [WebInvoke]
        [OperationContract]
        LegacyRequestResultDTO MailTo(MailToRequestDTO request);

        [WebInvoke]
        [OperationContract]
        LegacyRequestResultDTO HelpDeskNavigation(HelpDeskNavigationRequestDTO request);

        [OperationContract]
        [WebInvoke]
        LegacyRequestResultDTO NewsNavigation(NewsNavigationRequestDTO request);
    }


    /// <summary>
    /// Il metodo da' corso ad un evento della richiesta
    /// </summary>
    public interface ILegacyToolsServiceCallback
    {
        /// <summary>
        /// One-way: the service sends this notification without waiting for a reply, so nothing is
        /// returned and a failure on the client side is not reported back to the sender.
        /// </summary>
        [OperationContract (IsOneWay=true)]
        void OnAvesHaveProcessedRequest(OnAvesHaveProcessedRequestResultDTO response);
    }
}
