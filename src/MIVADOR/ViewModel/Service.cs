/*
 * Singleton that tracks whether the engine answers. One second after construction, and every
 * second after that, a threading timer calls KeepAlive and stores the result in ServiceAvailable.
 * ServiceAvailable and ServiceNotAvailable share one field, and each raises the change for the
 * other. Restart asks the engine to restart only while it is unavailable.
 */
using System;
using WPFFramework;
using System.Threading;
using System.Windows;
using MIVADOR.Resources;

namespace MIVADOR.ViewModel
{
    public class Service : ModelBase
    {
        public static readonly Service Instance = new Service();

        private bool _serviceAvailable;
        protected System.Threading.Timer KeepAliveTimer;

        public bool ServiceAvailable
        {
            get
            {
                return _serviceAvailable;
            }
            set
            {
                // The inverse property is announced only when SetProperty reports that the value
                // actually changed.
                if (SetProperty(ref _serviceAvailable, value)){
                    OnPropertyChanged("ServiceNotAvailable");
                }
            }
        }

        public bool ServiceNotAvailable
        {
            get
            {
                return !_serviceAvailable;
            }
            set
            {
                if (SetProperty(ref _serviceAvailable, !value))
                    OnPropertyChanged("ServiceAvailable");
            }
        }

        private Service()
        {
            this._serviceAvailable = true;
            MIVADOREngineCommunication.Instance.ConnectionLost += OnConnectionLost;
            // Callbacks run on pool threads, so change notifications come from there. A KeepAlive
            // call slower than one second can overlap the next tick.
            KeepAliveTimer = new Timer(KeepAliveThreadMethod, null, 1000, 1000);
        }

        private void KeepAliveThreadMethod(object state)
        {
            bool running = MIVADOREngineCommunication.Instance.KeepAlive();
            ServiceAvailable = running;
        }


        private void OnConnectionLost(object sender, EventArgs e)
        {
            // Blocks the thread that raised ConnectionLost for two seconds; availability itself is
            // left to the keep-alive timer.
            Thread.Sleep(2000);
        }

        public void Restart()
        {
            if (ServiceNotAvailable)
                MIVADOREngine.Instance.Restart();
        }
    }
}
