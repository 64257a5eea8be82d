namespace MIVADOR
{
    /// <summary>
    /// One callback of the service: why it called (a calvalix._StatusMessage value), its
    /// processing status and its message.
    /// </summary>
    public class EngineMessage
    {
        public uint Reason { get; set; }
        public uint ProcessingStatus { get; set; }
        public string MessageString { get; set; }
    }

    /// <summary>
    /// The service announces a run's start with the task's source information as message, and its
    /// end with "result@name" and the result code as processing status.
    /// </summary>
    public enum EngineMessage_reason : uint
    {
        Notify = calvalix._StatusMessage.TaskStart,
        CmdComplete = calvalix._StatusMessage.TaskFinished
    }
}
