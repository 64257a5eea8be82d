using System;
using System.Threading;
using calvalix;
using WPFFramework;

namespace MIVADOR
{
    public delegate void EngineMessageHandler(MIVADOREngineCommunication engineCommunication, EngineMessage message);

    /// <summary>
    /// Receives the service's callbacks on a server object of its own and hands each on to
    /// MessageHandler as an EngineMessage; answers the service's ShouldBeCanceled questions.
    /// </summary>
    public sealed class MIVADOREngineCommunication
    {
        public static readonly MIVADOREngineCommunication Instance = new MIVADOREngineCommunication();

        private calvalix.MIVADOREngine _engineServer;
        private int _cancelRequested;

        public event EngineMessageHandler MessageHandler;
        public event EventHandler ConnectionLost;

        private MIVADOREngineCommunication()
        {
            try
            {
                Restart();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Makes a new server object and subscribes to its callbacks again.
        /// </summary>
        public void Restart()
        {
            calvalix.MIVADOREngine oldServer = _engineServer;
            if (oldServer != null)
                oldServer.Callback -= OnCallback;
            _engineServer = MIVADOR.MIVADOREngine.CreateEngineServer();
            _engineServer.Callback += OnCallback;
        }

        /// <summary>
        /// The next ShouldBeCanceled callback answers "cancel"; the request is then spent.
        /// </summary>
        public void NotifyCancelEvent()
        {
            Interlocked.Exchange(ref _cancelRequested, 1);
        }

        /// <summary>
        /// Asks the service a cheap question; raises ConnectionLost when it does not answer.
        /// </summary>
        public bool KeepAlive()
        {
            try
            {
                int taskCount;
                uint result;
                _engineServer.GetTaskCount(out taskCount, out result);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ConnectionLost?.Invoke(this, EventArgs.Empty);
                return false;
            }
        }

        private void OnCallback(uint dwReason, uint dwProcessingStatus, string pwszMessageString, ref int pCallbackResult)
        {
            if (dwReason == (uint)_StatusMessage.ShouldBeCanceled)
                pCallbackResult = Interlocked.Exchange(ref _cancelRequested, 0);

            MessageHandler?.Invoke(this, new EngineMessage { Reason = dwReason, ProcessingStatus = dwProcessingStatus, MessageString = pwszMessageString });
        }
    }
}
