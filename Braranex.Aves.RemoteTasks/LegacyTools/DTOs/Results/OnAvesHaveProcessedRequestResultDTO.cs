/*
 * Reports back whether a request was processed; the parameterless constructor leaves
 * OperationSuccesfullyCompleted at false.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Results
{
	public class OnAvesHaveProcessedRequestResultDTO
	{
		public bool OperationSuccesfullyCompleted { get; set; }

		public OnAvesHaveProcessedRequestResultDTO()
	    {
	    }

		public OnAvesHaveProcessedRequestResultDTO(bool operationSuccesfullyCompleted)
	    {           
			this.OperationSuccesfullyCompleted = operationSuccesfullyCompleted;
	    }
  }
}
