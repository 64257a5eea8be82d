/*
 * Pairs an error code with a TaskStatus value as one result.
 */
namespace MIVADOR.ViewModel
{
	public struct TaskFinishResult
	{
		public uint Error;
		public TaskStatus Task;
	}
}
