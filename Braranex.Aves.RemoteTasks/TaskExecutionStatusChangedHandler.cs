/*
 * Callback type receiving only the status-change arguments, without sender.
 */
namespace Braranex.Aves.RemoteTasks {
	public delegate void TaskExecutionStatusChangedHandler(TaskStatusChangedEventArgs e);
}
