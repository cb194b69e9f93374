using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.DTOs.Results;
using Braranex.Aves.RemoteTasks.WCF.Contracts;
using System.ServiceModel.Channels;
using System.ServiceModel;


namespace Braranex.Aves.RemoteTasks.Client
{
	/// <summary>
	/// Implementazione nulla del callback di servizio
	/// </summary>
	public class NullExternalRequestsServiceCallback : IExternalRequestsServiceCallback
	{
		#region IExternalRequestsServiceCallback Members
		/// <summary>
		/// Risponde ad un cambio di stato delle tasks in esecuzione
		/// </summary>
		/// <param name="response">Contiene le informazioni relative al task modificato</param>
		public void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response)
		{
		}
		#endregion
	}
}
