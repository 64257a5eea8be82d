/*
 * Tests the message channel between the engine and subscribers of
 * MIVADOREngineCommunication.Instance.MessageHandler: the messages of one run, cancelling a run
 * from inside the handler, and callbacks surviving an engine restart. Each test removes its
 * handler in a finally block, since the instance is shared and a leftover handler would see, or
 * cancel, the runs of other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using calvalix;
using MIVADOR.Resources;
using MIVADOR.ViewModel;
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
            // The list is locked because the handler may be called on another thread while RunTask
            // is awaited.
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

            // The run opens with a Notify message carrying the source information SaveTask stored
            // on the task, reports copy progress reaching 100, and closes with CmdComplete, whose
            // text is the result code, '@' and the task name.
            Assert.Equal((uint)EngineMessage_reason.Notify, messages[0].Reason);
            Assert.Equal(task.strSourceInformation, messages[0].MessageString);
            Assert.Contains(messages, m => m.Reason == (uint)_StatusMessage.CopyDataProgress && m.ProcessingStatus == 100);
            EngineMessage end = messages[messages.Count - 1];
            Assert.Equal((uint)EngineMessage_reason.CmdComplete, end.Reason);
            Assert.Equal(0u, end.ProcessingStatus);
            Assert.Equal("0@messages", end.MessageString);
            // The connection still answers after a full run.
            Assert.True(MIVADOREngineCommunication.Instance.KeepAlive());
        }

        private static async Task<uint> RunCancelled(Model.Task task)
        {
            // Asks for cancellation through the sender as soon as the Notify message opens the
            // run, so the run returns 0xC0000240, the result the tests expect for a cancelled run.
            EngineMessageHandler handler = (sender, message) =>
            {
                if (message.Reason == (uint)EngineMessage_reason.Notify)
                    sender.NotifyCancelEvent();
            };
            MIVADOREngineCommunication.Instance.MessageHandler += handler;
            try
            {
                return await MIVADOREngine.Instance.RunTask(task);
            }
            finally
            {
                MIVADOREngineCommunication.Instance.MessageHandler -= handler;
            }
        }

        [Fact]
        public async Task CancelEndsTheRunningTaskOnceAndTheHistoryTellsIt()
        {
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(source, "b.txt"), "beta");
            Model.Task task = EngineTests.NewTask("cancel", TestFolders.Create(), source);
            MIVADOREngine.Instance.SaveTask(task);

            Assert.Equal(0xC0000240u, await RunCancelled(task));
            // The request was spent by the cancelled run.
            Assert.Equal(0u, await MIVADOREngine.Instance.RunTask(task));
            // Cancelling again works, so each cancelled run needs its own request.
            Assert.Equal(0xC0000240u, await RunCancelled(task));

            // Only the last cancelled run is told as information.
            string[] history = (await new TaskDescription(null, task).HistoryText.ResultAsync).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // There are three entries for three runs: the two cancelled ones get different texts,
            // IDS_ERROR_C0000240 and its _2 variant, and the middle one gets the success text.
            Assert.Equal(3, history.Length);
            Assert.EndsWith(ErrorCodes.ResourceManager.GetString("IDS_ERROR_C0000240"), history[0]);
            Assert.EndsWith(Strings.IDS_BACKUP_SUCCESSFUL, history[1]);
            Assert.EndsWith(ErrorCodes.IDS_ERROR_C0000240_2, history[2]);
        }

        [Fact]
        public void CallbacksStillArriveOnceAfterARestart()
        {
            int calls = 0;
            EngineMessageHandler handler = (sender, message) =>
            {
                // Only CommunicatedAdvice messages are counted; Interlocked keeps the count right
                // if callbacks come from another thread.
                if (message.Reason == (uint)_StatusMessage.CommunicatedAdvice)
                    Interlocked.Increment(ref calls);
            };
            MIVADOREngineCommunication.Instance.MessageHandler += handler;
            try
            {
                MIVADOREngine.Instance.CallbackTest();
                Assert.Equal(1, calls);
                MIVADOREngine.Instance.Restart();
                MIVADOREngine.Instance.CallbackTest();
                // Exactly one more call after Restart shows the handler was neither lost nor
                // registered twice by the restart.
                Assert.Equal(2, calls);
            }
            finally
            {
                MIVADOREngineCommunication.Instance.MessageHandler -= handler;
            }
        }
    }
}
