/*
 * Internal counterpart of the external streaming contract, offering only the two upload operations
 * with the same request and result types, without WebInvoke attributes and with no download
 * operations.
 */
using System.ServiceModel;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;

namespace Braranex.Aves.RemoteTasks.WCF.Contracts
{
    /// <summary>
    /// Definisce l'interfaccia dello streaming services
    /// </summary>
    [ServiceContract]
    public interface IInternalStreamingRequestsService
    {
        [OperationContract(IsOneWay = false)]
        UploadClientTaskAttachmentResultDTO UploadClientTaskAttachment(UploadClientTaskAttachmentDTO request);

        [OperationContract(IsOneWay = false)]
        UploadServerTaskAttachmentResultDTO UploadServerTaskAttachment(UploadServerTaskAttachmentDTO request);
    }
}
