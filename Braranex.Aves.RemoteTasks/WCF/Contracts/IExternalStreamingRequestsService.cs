/*
 * Declares a request-reply WCF contract for moving task and task-module attachments, kept apart
 * from the session-based external contract. It sets no session or callback requirement. Every
 * operation has IsOneWay set to false, so each call waits for its result DTO and the caller gets
 * the upload or download outcome back.
 */
using System.ServiceModel;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;
using System.ServiceModel.Web;

namespace Braranex.Aves.RemoteTasks.WCF.Contracts
{
    /// <summary>
    /// Definisce l'interfaccia dello streaming services
    /// </summary>
    [ServiceContract]
    public interface IExternalStreamingRequestsService
    {
        [OperationContract(IsOneWay = false)]
        [WebInvoke]
        DownloadClientTaskAttachmentResultDTO DownloadClientTaskAttachment(DownloadClientTaskAttachmentDTO request);

        [WebInvoke]
        [OperationContract(IsOneWay = false)]
        DownloadTaskModuleAttachmentResultDTO DownloadClientTaskModuleAttachment(DownloadClientTaskModuleAttachmentDTO request);

        [OperationContract(IsOneWay = false)]
        [WebInvoke]
        UploadClientTaskAttachmentResultDTO UploadClientTaskAttachment(UploadClientTaskAttachmentDTO request);

        [WebInvoke]
        [OperationContract(IsOneWay = false)]
        UploadServerTaskAttachmentResultDTO UploadServerTaskAttachment(UploadServerTaskAttachmentDTO request);
    }
}
