using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using calvalix;
using Xunit;

namespace MIVADOR.Tests
{
    public class CommunicationTests
    {
        [Fact]
        public async Task RunMessagesReachTheMessageHandler()
        {
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            Model.Task task = EngineTests.NewTask("messages", TestFolders.Create(), source);
            MIVADOREngine.Instance.SaveTask(task);

            List<EngineMessage> messages = new List<EngineMessage>();
            EngineMessageHandler handler = (sender, message) => { lock (messages) messages.Add(message); };
            MIVADOREngineCommunication.Instance.MessageHandler += handler;
            try
            {
                Assert.Equal(0u, await MIVADOREngine.Instance.RunTask(task));
            }
            finally
            {
                MIVADOREngineCommunication.Instance.MessageHandler -= handler;
            }

            Assert.Equal((uint)EngineMessage_reason.Notify, messages[0].Reason);
            Assert.Equal(task.strSourceInformation, messages[0].MessageString);
            Assert.Contains(messages, m => m.Reason == (uint)_StatusMessage.CopyDataProgress && m.ProcessingStatus == 100);
            EngineMessage end = messages[messages.Count - 1];
            Assert.Equal((uint)EngineMessage_reason.CmdComplete, end.Reason);
            Assert.Equal(0u, end.ProcessingStatus);
            Assert.Equal("0@messages", end.MessageString);
            Assert.True(MIVADOREngineCommunication.Instance.KeepAlive());
        }

        [Fact]
        public async Task CancelEndsTheRunningTaskOnce()
        {
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(source, "b.txt"), "beta");
            Model.Task task = EngineTests.NewTask("cancel", TestFolders.Create(), source);
            MIVADOREngine.Instance.SaveTask(task);

            EngineMessageHandler handler = (sender, message) =>
            {
                if (message.Reason == (uint)EngineMessage_reason.Notify)
                    sender.NotifyCancelEvent();
            };
            MIVADOREngineCommunication.Instance.MessageHandler += handler;
            try
            {
                Assert.Equal(0xC0000240u, await MIVADOREngine.Instance.RunTask(task));
            }
            finally
            {
                MIVADOREngineCommunication.Instance.MessageHandler -= handler;
            }
            // The request was spent by the cancelled run.
            Assert.Equal(0u, await MIVADOREngine.Instance.RunTask(task));
        }
    }
}
