/*
 * Runs calls to a COM service for tasks, results, reports, credentials and devices from a single
 * process-wide object, which passes every queued call through one background MTA worker thread.
 * Each public wrapper packs a method code, its arguments and the server object current at that
 * moment into an EngineCallParameter. It adds the request to one of three blocking collections and
 * then blocks on the request's own AutoResetEvent. The worker takes the request, runs the matching
 * server call, maps the status code and out values into the request, turns any caught exception
 * into a failing status, and signals the caller. Async variants run the blocking wrappers on the
 * thread pool. RunTask calls the server directly, without the queue. Serialize and DeSerialize
 * convert between the model task and the service's TaskData record.
 */
using MIVADOR.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using WPFFramework;

namespace MIVADOR
{
    /// <summary>
    /// Process-wide singleton. Instance builds it once under syncRoot, and the private constructor
    /// starts the worker and creates the server. Queued calls run one after another on that single
    /// worker, so a slow service call delays every request taken after it, whatever collection that
    /// request sits in.
    /// </summary>
    public sealed class MIVADOREngine
    {
        /// <summary>
        /// ERROR_SUCCESS is 0. A fresh request's EngineCallResult also starts at 0. So a request
        /// that the worker never writes a status into, such as one whose method code has no switch
        /// case, reads as success to its caller.
        /// </summary>
        public static uint ERROR_SUCCESS = 0;
        /// <summary>
        /// Status that the IsRemovableDevice case treats as a device that was not found. Any other
        /// non-zero status leaves that case's preset results untouched.
        /// </summary>
        public static uint STATUS_OBJECT_NAME_NOT_FOUND = 0xC0000034;
        /// <summary>
        /// FALSE and TRUE are compared against the int flags the service returns. The code tests
        /// FALSE != flag, so any non-zero flag counts as set, not just 1.
        /// </summary>
        public static uint FALSE = 0;
        public static uint TRUE = 1;
        /// <summary>
        /// Shared instance that IsEmptyTaskResult compares against and SetTaskResultEmpty assigns.
        /// It is public and not readonly, so reassigning it changes what both methods treat as
        /// empty.
        /// </summary>
        public static calvalix.TaskResultData EmptyTaskResultData = new calvalix.TaskResultData();
        /// <summary>
        /// volatile, so the unlocked first check in Instance reads the field fresh and, once it is
        /// non-null, sees a fully constructed engine.
        /// </summary>
        private static volatile MIVADOREngine instance;
        private static object syncRoot = new Object();
        /// <summary>
        /// The worker thread that runs EngineCall. It is created and started once, by the
        /// constructor.
        /// </summary>
        private static Thread _engineThread = null;
        /// <summary>
        /// Backing queues for the three blocking collections. Requests are added and taken through
        /// the _enginecallQueue wrappers, not through these queues directly.
        /// </summary>
        private static readonly ConcurrentQueue<EngineCallParameter> _highPrioCalls = new ConcurrentQueue<EngineCallParameter>();
        private static readonly ConcurrentQueue<EngineCallParameter> _midPrioCalls = new ConcurrentQueue<EngineCallParameter>();
        private static readonly ConcurrentQueue<EngineCallParameter> _lowPrioCalls = new ConcurrentQueue<EngineCallParameter>();
        /// <summary>
        /// Index 0 wraps the high queue, 1 the mid queue and 2 the low queue, and each wrapper
        /// picks its collection by index. Task list, delete and clear calls use 0. Result-session
        /// calls and CallbackTest use 1. Credential, device, report and save calls use 2. The
        /// worker waits on all three at once.
        /// </summary>
        private static readonly BlockingCollection<EngineCallParameter>[] _enginecallQueue =
                         {
                         new BlockingCollection<EngineCallParameter>(_highPrioCalls),
                         new BlockingCollection<EngineCallParameter>(_midPrioCalls),
                         new BlockingCollection<EngineCallParameter>(_lowPrioCalls)
                         };
        /// <summary>
        /// Copied into every new request. Restart replaces it, but requests that were built earlier
        /// keep the server they captured, and the worker calls that one.
        /// </summary>
        private calvalix.MIVADOREngine EngineCOMServer;
        /// <summary>
        /// Kept so that Restart can restart it right after a new server has been created.
        /// </summary>
        private MIVADOREngineCommunication EngineCommunication;

        /// <summary>
        /// One queued service call. The caller fills Method, EngineCOMServer and the Parameter
        /// fields. The worker writes EngineCallResult, the Result fields and Exception, then sets
        /// EngineThreadSignal, which hands the object back. Results are valid to read only after
        /// the signal.
        /// </summary>
        private class EngineCallParameter
        {
            /// <summary>
            /// Selects the switch case in EngineCall. A value with no case, such as
            /// UnknownEngineMethod, passes through untouched and its caller sees status 0.
            /// </summary>
            public EngineMethod Method;

            /// <summary>
            /// The server to call. It is captured when the request is built, rather than read from
            /// the engine's field on the worker, so Restart does not affect requests already
            /// queued.
            /// </summary>
            public calvalix.MIVADOREngine EngineCOMServer;
            /// <summary>
            /// Untyped arguments. Each case unboxes them to the exact type it expects. Boxing the
            /// wrong type, say an int where the GetDeviceName case unboxes a ulong, throws
            /// InvalidCastException inside that case, and the request comes back with a failing
            /// status.
            /// </summary>
            public Object Parameter1;
            public Object Parameter2;
            public Object Parameter3;
            public Object Parameter4;
            /// <summary>
            /// Task record that SaveTask fills through Serialize and that the worker passes by ref
            /// to the server. The worker's log line reads its task name for every request.
            /// </summary>
            public calvalix.TaskData TaskParameter;
            /// <summary>
            /// Starts at 0. The COM call's out argument overwrites it, and the finally block in
            /// EngineCall overwrites it again with the exception's HResult when a case caught an
            /// exception.
            /// </summary>
            public uint EngineCallResult;
            /// <summary>
            /// Callers read the Result fields only when EngineCallResult equals ERROR_SUCCESS.
            /// Several callers preset Result1, and a case that does not write it on a failing
            /// status leaves that preset in place.
            /// </summary>
            public Object Result1;
            public Object Result2;
            public Object Result3;
            public Object Result4;
            /// <summary>
            /// Exception caught by a case. DeleteTask rethrows it on the calling thread. The other
            /// wrappers see it only through the failing status it produces.
            /// </summary>
            public Exception Exception;

            /// <summary>
            /// Created unsignalled for each request. The worker's finally block sets it once,
            /// waking the single caller blocked on it.
            /// </summary>
            public AutoResetEvent EngineThreadSignal = new AutoResetEvent(false);
        };

        /// <summary>
        /// Checked before each take. TakeFromAny blocks, so a change to this flag takes effect only
        /// after the worker has received and handled one more request.
        /// </summary>
        private static bool _engineRunning = true;

        /// <summary>
        /// Method codes for the worker's switch. RunTask has no code here because it calls the
        /// server directly instead of going through the queue.
        /// </summary>
        public enum EngineMethod
        {
            UnknownEngineMethod = 0,
            IsRemovableDevice = 1,
            RequiresCredentialsForDevice = 2,
            CryptCredentials = 3,
            DecryptCredentials = 4,
            CheckCredentialsForThisDevice = 5,
            GetTaskCount = 6,
            GetTask = 7,
            DeleteTask = 8,
            SaveTask = 9,
            GetLastReport = 10,
            GetLastTaskResult = 11,
            GetDeviceInformation = 12,
            GetDeviceName = 13,
            StartTaskResultSession = 14,
            GetTaskResult = 15,
            FinishTaskResultSession = 16,
            ClearReports = 17,
            CallbackTest = 18
        };

        /// <summary>
        /// Runs once, inside the lock in Instance. The worker starts before the server exists. That
        /// order is harmless because the worker calls the server stored in each request, and
        /// requests are built only after construction has finished.
        /// </summary>
        private MIVADOREngine()
        {
            try
            {
                EngineCommunication = MIVADOREngineCommunication.Instance;

                // In the MTA apartment, the worker makes its calls to the COM server from the
                // multithreaded apartment. IsBackground lets the process exit while the worker is
                // still blocked waiting for a request.
                _engineThread = new Thread(EngineCall);
                _engineThread.SetApartmentState(ApartmentState.MTA);
                _engineThread.IsBackground = true;
                _engineThread.Start();
                // Creates the server object (the COM class unless MIVADOR_ENGINE_SERVER names
                // another) once the worker runs; after a failure here the calls fail until Restart.
                EngineCOMServer = CreateEngineServer();
                // Sets the UI culture of whichever thread first reads Instance, taken from the
                // Language value of a registry key under HKEY_LOCAL_MACHINE. If reading that value
                // or building the culture throws, the catch below shows the error and the
                // constructor still completes.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", "Language"));
            }
            catch (Exception ex)
            {
                // Shown without blocking. The constructor then returns normally, so Instance
                // stores and returns this object even after a failure.
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
        }

        /// <summary>
        /// Creates a server object: an instance of the type that the environment variable
        /// MIVADOR_ENGINE_SERVER names (assembly-qualified), else the service's COM class.
        /// </summary>
        internal static calvalix.MIVADOREngine CreateEngineServer()
        {
            string serverType = Environment.GetEnvironmentVariable("MIVADOR_ENGINE_SERVER");
            // throwOnError is true, so a type name that cannot be resolved throws, and no instance
            // is created. An empty or unset variable selects the COM class registered under the
            // fixed CLSID.
            Type type = string.IsNullOrEmpty(serverType)
                      ? Marshal.GetTypeFromCLSID(new Guid("46054429-8559-4586-AD88-57EC87266213"))
                      : Type.GetType(serverType, true);
            // The created object must implement calvalix.MIVADOREngine, or this cast throws
            // InvalidCastException.
            return (calvalix.MIVADOREngine)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Double-checked locking. The outer check skips the lock once the engine exists. The inner
        /// check stops two threads that both saw null from building two engines, and so two worker
        /// threads.
        /// </summary>
        public static MIVADOREngine Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MIVADOREngine();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Swaps in a new server under syncRoot, which also keeps the swap from running alongside
        /// first-time construction. Requests already queued still call the old server. If
        /// CreateEngineServer throws, the exception reaches the caller, and the communication
        /// restart and the cursor reset after it do not run.
        /// </summary>
        public void Restart()
        {
            lock (MIVADOREngine.syncRoot)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                EngineCOMServer = CreateEngineServer();
                EngineCommunication.Restart();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Worker loop. It takes one request at a time, logs it, and runs the matching server call.
        /// Once the try block is entered, the finally block sets the status from any caught
        /// exception and signals the request, so the waiting caller is released whatever happens in
        /// the switch.
        /// </summary>
        private static void EngineCall(Object ThreadData)
        {
            while (_engineRunning)
            {
                EngineCallParameter Params;

                // Blocks until one of the three collections has an item, then removes and returns
                // it. The array lists the collections in high, mid, low order.
                BlockingCollection<EngineCallParameter>.TakeFromAny(_enginecallQueue, out Params);
                // For the two encryption calls, Parameter1 and Parameter2 hold a user name and
                // password or the encrypted credentials, so the log shows asterisks instead of
                // their values.
                if (Params.Method == EngineMethod.CryptCredentials)
                {
                    Logger.Info("EngineMethod " + Params.Method + " Task " + Params.TaskParameter.pwszTaskName + " Params ****, ****");
                }
                else if (Params.Method == EngineMethod.DecryptCredentials)
                {
                    Logger.Info("EngineMethod " + Params.Method + " Task " + Params.TaskParameter.pwszTaskName + " Params ****, ****");
                }
                else
                {
                    // Other calls log their first two arguments as text. A null argument turns
                    // into an empty string in the concatenation.
                    Logger.Info("EngineMethod " + Params.Method + " Task " + Params.TaskParameter.pwszTaskName + " Params " + Params.Parameter1 + ", " + Params.Parameter2);
                }

                try
                {
                    switch (Params.Method)
                    {
                        // Result1 carries the removable flag and Result2 whether the device was
                        // found. Success gives (flag, true) and STATUS_OBJECT_NAME_NOT_FOUND gives
                        // (false, false); any other status keeps the caller's presets.
                        // IsRemovableDevice reads Result1 on success and treats every other status
                        // as an unplugged device.
                        case EngineMethod.IsRemovableDevice:
                            {
                                try
                                {
                                    int isRemovable = 0;
                                    Params.EngineCOMServer.IsRemovableDevice((String)Params.Parameter1, out isRemovable, out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        if (FALSE != isRemovable)
                                        {
                                            Params.Result1 = true;
                                            Params.Result2 = true;
                                        }
                                        else
                                        {
                                            Params.Result1 = false;
                                            Params.Result2 = true;
                                        }
                                    }
                                    else if (STATUS_OBJECT_NAME_NOT_FOUND == Params.EngineCallResult)
                                    {
                                        Params.Result1 = false;
                                        Params.Result2 = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Result1 = false;
                                    Params.Result1 = false;
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // needsCredentials starts at 1, and a failing status sets Result1 to true.
                        // CredentialsRequiredForThisDevice reads Result1 only when the status is
                        // ERROR_SUCCESS, so for a failing status that wrapper returns false.
                        // Parameter2 must be a boxed int.
                        case EngineMethod.RequiresCredentialsForDevice:
                            {
                                try
                                {
                                    int needsCredentials = 1;
                                    Params.EngineCOMServer.RequiresCredentialsForDevice(
                                                            (String)Params.Parameter1,
                                                            (int)Params.Parameter2,
                                                            out needsCredentials,
                                                            out Params.EngineCallResult);
                                    if(ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        if (FALSE != needsCredentials)
                                        {
                                            Params.Result1 = true;
                                        }
                                        else
                                        {
                                            Params.Result1 = false;
                                        }
                                    }
                                    else
                                    {
                                        Params.Result1 = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    // The exception marks the call as failed (see finally below),
                                    // so the caller returns false without reading this value.
                                    Params.Result1 = false;
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // On success Result1 carries the encrypted string. On a failing status
                        // Result1 keeps its default, and CryptCredentials leaves its out value as
                        // an empty string.
                        case EngineMethod.CryptCredentials:
                            {
                                try
                                {
                                    String CryptCredentials;
                                    Params.EngineCOMServer.CryptCredentials((String)Params.Parameter1,
                                                                             (String)Params.Parameter2,
                                                                             out CryptCredentials,
                                                                             out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = CryptCredentials;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // The decrypted user name and password are copied into Result1 and Result2
                        // on success. Otherwise both stay unset, and DecryptCredentials returns
                        // empty strings.
                        case EngineMethod.DecryptCredentials:
                            {
                                try
                                {
                                    String UserName, Password;
                                    Params.EngineCOMServer.DecryptCredentials((String)Params.Parameter1,
                                                                               out UserName,
                                                                               out Password,
                                                                               out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = UserName;
                                        Params.Result2 = Password;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Result1 is true exactly when the service returns ERROR_SUCCESS for the
                        // device, access mode, user name and password. The server call has no out
                        // value besides the status.
                        case EngineMethod.CheckCredentialsForThisDevice:
                            {
                                try
                                {
                                    Params.EngineCOMServer.CheckCredentialsForDevice((String)Params.Parameter1,
                                                                                        (int)Params.Parameter2,
                                                                                        (String)Params.Parameter3,
                                                                                        (String)Params.Parameter4,
                                                                                        out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = true;
                                    }
                                    else
                                    {
                                        Params.Result1 = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Result1 = false;
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Both the failing-status branch and the catch block set Result1 to 0. So
                        // whenever the service call was reached, Result1 holds a boxed int for the
                        // caller's unboxing cast.
                        case EngineMethod.GetTaskCount:
                            {
                                try
                                {
                                    int iTaskCount = 0;
                                    Params.EngineCOMServer.GetTaskCount(out iTaskCount,
                                                                         out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = iTaskCount;
                                    }
                                    else
                                    {
                                        Params.Result1 = 0;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Result1 = 0;
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Parameter1 must be a boxed int index. On success the returned TaskData
                        // goes into Result1, and GetTask turns it into a model task through
                        // DeSerialize.
                        case EngineMethod.GetTask:
                            {
                                try
                                {
                                    calvalix.TaskData TaskData = new calvalix.TaskData();
                                    Params.EngineCOMServer.GetTask((int)Params.Parameter1,
                                                                    out TaskData,
                                                                    out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = TaskData;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Produces no results. The worker does not log failures here; DeleteTask
                        // rethrows the stored exception and logs it on the calling thread.
                        case EngineMethod.DeleteTask:
                            {
                                try
                                {
                                    Params.EngineCOMServer.DeleteTask((Guid)Params.Parameter1,
                                                                       out Params.EngineCallResult);
                                }
                                catch (Exception ex)
                                {
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // The two-second sleep holds the single worker before the save. Any
                        // request taken after this one waits behind both the sleep and the service
                        // call.
                        case EngineMethod.SaveTask:
                            {
                                try
                                {
                                    System.Threading.Thread.Sleep(2000);
                                    String SourceInformation;
                                    // TaskParameter goes by ref, so the server can write into the
                                    // request's copy. SaveTask reads back only the source
                                    // information that lands in Result1.
                                    Params.EngineCOMServer.SaveTask(ref Params.TaskParameter,
                                                                      out SourceInformation,
                                                                      out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = SourceInformation;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Parameter1 must be a boxed Guid task id. The report replaces Result1
                        // only on success. On failure the preset ReportData from GetLastReport
                        // stays, and that wrapper returns false without reading it.
                        case EngineMethod.GetLastReport:
                            {
                                try
                                {
                                    calvalix.ReportData ReportData = new calvalix.ReportData();
                                    Params.EngineCOMServer.GetLastReport((Guid)Params.Parameter1,
                                                                          out ReportData,
                                                                          out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = ReportData;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // An exception here is stored but not logged by the worker.
                        // GetLastTaskResult then sees only the failing status and returns false
                        // without logging.
                        case EngineMethod.GetLastTaskResult:
                            {
                                try
                                {
                                    calvalix.TaskResultData TaskResultData = new calvalix.TaskResultData();
                                    Params.EngineCOMServer.GetLastTaskResult((Guid)Params.Parameter1,
                                                                              out TaskResultData,
                                                                              out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = TaskResultData;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Result3 is boxed as ulong and Result4 as int, matching the unboxing
                        // casts in GetDeviceInformation. On failure all four stay unset, and the
                        // wrapper does not read them.
                        case EngineMethod.GetDeviceInformation:
                            {
                                try
                                {
                                    String DeviceId;
                                    String DeviceDescription;
                                    ulong DeviceOffset;
                                    int Flags;
                                    Params.EngineCOMServer.GetDeviceInformation((String)Params.Parameter1,
                                                                                 out DeviceId,
                                                                                 out DeviceDescription,
                                                                                 out DeviceOffset,
                                                                                 out Flags,
                                                                                 out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = DeviceId;
                                        Params.Result2 = DeviceDescription;
                                        Params.Result3 = DeviceOffset;
                                        Params.Result4 = Flags;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Result1 is set to an empty string before the call, so a failing status
                        // or an exception leaves a string there. Parameter2 must be a boxed ulong,
                        // which both GetDeviceName wrappers supply from their ulong argument.
                        case EngineMethod.GetDeviceName:
                            {
                                try
                                {
                                    Params.Result1 = string.Empty;
                                    String DeviceName;
                                    Params.EngineCOMServer.GetDeviceName((String)Params.Parameter1,
                                                                          (ulong)Params.Parameter2,
                                                                          out DeviceName,
                                                                          out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = DeviceName;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Opens a result session for the task Guid. Result1 receives the session
                        // handle and Result2 the result count, which GetTaskResultsAsync uses as
                        // its loop bound.
                        case EngineMethod.StartTaskResultSession:
                            {
                                try
                                {
                                    int Session;
                                    int TaskResultCount;
                                    Params.EngineCOMServer.StartTaskResultSession((Guid)Params.Parameter1,
                                                                                   out Session,
                                                                                   out TaskResultCount,
                                                                                   out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = Session;
                                        Params.Result2 = TaskResultCount;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Parameter2 is the session from StartTaskResultSession and Parameter3 the
                        // result index. The worker stores an exception here without logging it.
                        case EngineMethod.GetTaskResult:
                            {
                                try
                                {
                                    calvalix.TaskResultData TaskResultData = new calvalix.TaskResultData();
                                    Params.EngineCOMServer.GetTaskResult((Guid)Params.Parameter1,
                                                                          (int)Params.Parameter2,
                                                                          (int)Params.Parameter3,
                                                                          out TaskResultData,
                                                                          out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = TaskResultData;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Closes the session whose handle arrives as a boxed int in Parameter1.
                        case EngineMethod.FinishTaskResultSession:
                            {
                                try
                                {
                                    Params.EngineCOMServer.FinishTaskResultSession((int)Params.Parameter1,
                                                                                    out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = new calvalix.TaskResultData();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // Calls the server's DeleteReportsFromTask with the task Guid. Exceptions
                        // are stored without logging, and ClearReports looks at neither the status
                        // nor the exception.
                        case EngineMethod.ClearReports:
                            {
                                try
                                {
                                    Params.EngineCOMServer.DeleteReportsFromTask((Guid)Params.Parameter1,
                                                                                   out Params.EngineCallResult);
                                    if (ERROR_SUCCESS == Params.EngineCallResult)
                                    {
                                        Params.Result1 = new calvalix.TaskResultData();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Params.Exception = ex;
                                }
                            }
                            break;

                        // No arguments and no results: the status is the only thing that comes
                        // back.
                        case EngineMethod.CallbackTest:
                            {
                                try
                                {
                                    Params.EngineCOMServer.CallbackTest(out Params.EngineCallResult);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                    Params.Exception = ex;
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Catches what escapes the per-case handlers. Params.Exception is still null
                    // in that case, so the finally block leaves EngineCallResult as the case had
                    // set it.
                    Logger.Error(ex);
                    // Modal, so the dialog runs a message loop of its own on this worker thread.
                    ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                    d.ShowDialog();
                }
                finally
                {
                    // A call that threw counts as failed, so the callers, which read only
                    // EngineCallResult, do not take the preset results for success.
                    if (Params.Exception != null)
                        Params.EngineCallResult = (uint)Params.Exception.HResult;
                    // Releases the waiting caller, which owns the request again from here on.
                    // Nothing after this line touches Params.
                    Params.EngineThreadSignal.Set();
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
        }
        

        /// <summary>
        /// Runs the blocking wrapper on the thread pool, so the awaiting thread is free while the
        /// worker handles the request.
        /// </summary>
        public async Task<bool> CredentialsRequiredForThisDeviceAsync(String DeviceName, int OnlyReadAccess)
        {
            return await System.Threading.Tasks.Task.Run(() => CredentialsRequiredForThisDevice(DeviceName, OnlyReadAccess));
        }

        /// <summary>
        /// Goes to the low-priority collection. The method returns true only when the service
        /// reports success and says credentials are needed. Exceptions raised while queuing or
        /// waiting are logged, shown in a non-modal dialog, and turned into false.
        /// </summary>
        public bool CredentialsRequiredForThisDevice(String DeviceName, int OnlyReadAccess)
        {
            bool CredentialsRequired = false;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.RequiresCredentialsForDevice;
                Params.Parameter1 = DeviceName;
                Params.Parameter2 = OnlyReadAccess;
                // Preset to a boxed int. A successful call replaces it with a bool before the cast
                // below unboxes it.
                Params.Result1 = 0;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                // No timeout: the thread stays blocked until the worker's finally block sets the
                // event, however long the service call takes.
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    CredentialsRequired = (bool)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }

            return CredentialsRequired;
        }

        /// <summary>
        /// The out value starts as an empty string and is replaced by the encrypted text only when
        /// the service returns ERROR_SUCCESS.
        /// </summary>
        public void CryptCredentials(String UserName, String Password, out String CryptCredentials)
        {
            CryptCredentials = string.Empty;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.CryptCredentials;
                Params.Parameter1 = UserName;
                Params.Parameter2 = Password;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    CryptCredentials = (String)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Both out values start as empty strings and are replaced only on success, so a failure
        /// looks the same as empty stored credentials.
        /// </summary>
        public void DecryptCredentials(String CryptCredentials, out String UserName, out String Password)
        {
            UserName = string.Empty;
            Password = string.Empty;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.DecryptCredentials;
                Params.Parameter1 = CryptCredentials;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    UserName = (String)Params.Result1;
                    Password = (String)Params.Result2;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs the blocking credential check on the thread pool and returns its bool.
        /// </summary>
        public async Task<bool> CheckCredentialsForThisDeviceAsync(String DeviceName, int OnlyReadAccess, String UserName, String UserPwd)
        {
            return await System.Threading.Tasks.Task.Run(() => CheckCredentialsForThisDevice(DeviceName, OnlyReadAccess, UserName, UserPwd));
        }

        /// <summary>
        /// Returns true exactly when the service accepts the user name and password for the device
        /// with the given access mode. Any failing status, or an exception while queuing or
        /// waiting, gives false.
        /// </summary>
        public bool CheckCredentialsForThisDevice(String DeviceName, int OnlyReadAccess, String UserName, String UserPwd)
        {
            bool Result = false;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.CheckCredentialsForThisDevice;
                Params.Parameter1 = DeviceName;
                Params.Parameter2 = OnlyReadAccess;
                Params.Parameter3 = UserName;
                Params.Parameter4 = UserPwd;
                Params.Result1 = 0;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    Result = (bool)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }

            return Result;
        }

        /// <summary>
        /// Returns true and the report only for ERROR_SUCCESS. Otherwise Report is the new empty
        /// ReportData created here. Unlike most wrappers it leaves the cursor as it is.
        /// </summary>
        public bool GetLastReport(Guid TaskId, out calvalix.ReportData Report)
        {
            bool Result = false;
            Report = new calvalix.ReportData();
            try
            {

                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetLastReport;
                Params.Parameter1 = TaskId;
                Params.Result1 = new calvalix.ReportData();
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    Report = (calvalix.ReportData)Params.Result1;
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return Result;
        }

        /// <summary>
        /// Same pattern as GetLastReport: true plus the service's TaskResultData on success,
        /// otherwise false with a new empty record.
        /// </summary>
        public bool GetLastTaskResult(Guid TaskId, out calvalix.TaskResultData TaskResult)
        {
            bool Result = false;
            TaskResult = new calvalix.TaskResultData();
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetLastTaskResult;
                Params.Parameter1 = TaskId;
                Params.Result1 = new calvalix.TaskResultData();
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    TaskResult = (calvalix.TaskResultData)Params.Result1;
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return Result;
        }

        /// <summary>
        /// Turns a failed GetTask into null instead of the default model task, so callers can test
        /// the result for null.
        /// </summary>
        public async Task<MIVADOR.Model.Task> GetTaskAsync(int Index)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                MIVADOR.Model.Task objTask;
                if (GetTask(Index, out objTask))
                    return objTask;
                else
                    return null;
            });
        }

        /// <summary>
        /// Goes to the high-priority collection like GetTaskCount. Index is passed unchanged to the
        /// service. The model task is created here and filled only when the service returns
        /// ERROR_SUCCESS.
        /// </summary>
        public bool GetTask(int Index, out MIVADOR.Model.Task aTask)
        {
            bool Result = false;
            aTask = new MIVADOR.Model.Task();
            try
            {

                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetTask;
                Params.Parameter1 = Index;
                Params.Result1 = new calvalix.TaskData();
                _enginecallQueue[0].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    // DeSerialize appends list entries, so it has to receive this freshly created
                    // task; passing a task that already holds criteria or commands would leave
                    // them duplicated.
                    DeSerialize((calvalix.TaskData)Params.Result1, ref aTask);
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return Result;
        }

        /// <summary>
        /// Runs the blocking count on the thread pool and returns its int.
        /// </summary>
        public async Task<int> GetTaskCountAsync()
        {
            return await System.Threading.Tasks.Task.Run(() => GetTaskCount());
        }

        /// <summary>
        /// Returns 0 both for an empty task list and for a failure, so this result alone cannot
        /// tell the two apart.
        /// </summary>
        public int GetTaskCount()
        {
            int iTaskCount = 0;

            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetTaskCount;
                Params.Result1 = 0;
                _enginecallQueue[0].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    iTaskCount = (int)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return iTaskCount;

        }

        /// <summary>
        /// Bypasses the worker. The server's RunTask is called directly from a thread-pool thread,
        /// on the server object current when the lambda runs, so it can overlap a queued call. The
        /// out cookie is returned, and exceptions reach the awaiting caller rather than a dialog.
        /// </summary>
        public async Task<uint> RunTask(MIVADOR.Model.Task aTask)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                uint cookie = ERROR_SUCCESS;

                Logger.Info("EngineMethod RunTask Task " + aTask.strName);
                this.EngineCOMServer.RunTask(aTask.sTaskId, out cookie);
                return cookie;
            });
        }
        /// <summary>
        /// Has the BackgroundWorker DoWork signature. e.Argument must hold the model task, and
        /// e.Result receives the cookie. After an exception, e.Result is left unset and the error
        /// is logged and shown.
        /// </summary>
        private void RunTaskInternal(object sender, DoWorkEventArgs e)
        {
            uint uiCookie = ERROR_SUCCESS;
            MIVADOR.Model.Task aTask = (MIVADOR.Model.Task)(e.Argument);
            try
            {
                this.EngineCOMServer.RunTask(aTask.sTaskId, out uiCookie);
                e.Result = uiCookie;
                return;

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

        }

        /// <summary>
        /// Any status the service returns is ignored; only exceptions, also those of the service
        /// call, are logged and reported.
        /// </summary>
        public void DeleteTask(MIVADOR.Model.Task aTask)
        {
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.DeleteTask;
                Params.Parameter1 = aTask.sTaskId;
                _enginecallQueue[0].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);
                // Moves the worker's exception onto this thread, so the catch below logs and shows
                // it.
                if (Params.Exception != null)
                    throw Params.Exception;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Waits for the worker and returns. The status and any exception recorded in the request
        /// are left unread.
        /// </summary>
        public void ClearReports(MIVADOR.Model.Task aTask)
        {
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.ClearReports;
                Params.Parameter1 = aTask.sTaskId;
                _enginecallQueue[0].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Success here means the service reported success and returned non-empty source
        /// information.
        /// </summary>
        public async Task<bool> SaveTaskAsync(MIVADOR.Model.Task aTask)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                // && evaluates SaveTask first, so strSourceInformation has already been written
                // back by the time it is tested.
                return SaveTask(aTask) && !string.IsNullOrEmpty(aTask.strSourceInformation);
            });
        }
        /// <summary>
        /// Serializes the model into the request's TaskParameter; on success the task's source
        /// information is updated in place and true is returned.
        /// </summary>
        public bool SaveTask(MIVADOR.Model.Task aTask)
        {
            bool Result = false;
            // The wait cursor is set before queuing, and the finally block restores the default
            // whatever the outcome.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.SaveTask;
                // ref makes Serialize write into the request's own TaskParameter field, which the
                // worker later hands to the server.
                Serialize(aTask, ref Params.TaskParameter);
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    // The service's source information is written back into the caller's task
                    // object, which SaveTaskAsync then tests.
                    aTask.strSourceInformation = (String)Params.Result1;
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }

            return Result;
        }

        /// <summary>
        /// IsPluggedIn is the inverse of deviceNotPlugged. So every non-success status, not just
        /// name-not-found, reports the device as unplugged, with IsRemoveable false.
        /// </summary>
        public async Task<MIVADOR.Model.Task.HotPlugDeviceInfo> IsRemovableDeviceAsync(String DeviceName)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                bool deviceNotPlugged;
                return new MIVADOR.Model.Task.HotPlugDeviceInfo()
                {
                    IsRemoveable = IsRemovableDevice(DeviceName, out deviceNotPlugged),
                    IsPluggedIn = !deviceNotPlugged,
                };
            });
        }
        /// <summary>
        /// Example: a success status with flag 1 returns true and sets DeviceNotPlugged to false.
        /// STATUS_OBJECT_NAME_NOT_FOUND, or any other failing status, returns false with
        /// DeviceNotPlugged true. An exception while queuing or waiting leaves both at false.
        /// </summary>
        public bool IsRemovableDevice(String DeviceName, out bool DeviceNotPlugged)
        {
            bool IsRemovable = false;
            DeviceNotPlugged = false;
            try
            {

                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.IsRemovableDevice;
                Params.Parameter1 = DeviceName;
                Params.Result1 = false;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    IsRemovable = (bool)Params.Result1;
                }
                else
                {
                    DeviceNotPlugged = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }

            return IsRemovable;
        }

        /// <summary>
        /// Returns null on failure. On success the int flags are cast straight to the model's
        /// DeviceFlags enum, so undefined bits pass through unchanged.
        /// </summary>
        public async Task<MIVADOR.Model.Task.DeviceInformation> GetDeviceInformationAsync(String DeviceName)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                MIVADOR.Model.Task.DeviceInformation deviceInfo = new MIVADOR.Model.Task.DeviceInformation();
                string strDeviceId;
                string strDeviceDescription;
                ulong ullDeviceOffset;
                int iDeviceFlags;

                if (GetDeviceInformation(DeviceName, out strDeviceId, out strDeviceDescription, out ullDeviceOffset, out iDeviceFlags))
                {
                    deviceInfo.strDeviceId = strDeviceId;
                    deviceInfo.strDeviceDescription = strDeviceDescription;
                    deviceInfo.ullDeviceOffset = ullDeviceOffset;
                    deviceInfo.iDeviceFlags = (MIVADOR.Model.Task.DeviceInformation.DeviceFlags)iDeviceFlags;
                    return deviceInfo;
                }
                else
                    return null;
            });
        }
        /// <summary>
        /// All four out values start empty or zero and are overwritten only on success. At that
        /// point the boxed ulong and int results are unboxed with their matching types.
        /// </summary>
        public bool GetDeviceInformation(String DeviceName, out String DeviceId, out String DeviceDescription, out ulong DeviceOffset, out int DeviceFlags)
        {
            bool allOK = false;
            DeviceId = string.Empty;
            DeviceDescription = string.Empty;
            DeviceOffset = 0;
            DeviceFlags = 0;
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetDeviceInformation;
                Params.Parameter1 = DeviceName;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    allOK = true;
                    DeviceId = (String)Params.Result1;
                    DeviceDescription = (String)Params.Result2;
                    DeviceOffset = (ulong)Params.Result3;
                    DeviceFlags = (int)Params.Result4;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }

            return allOK;
        }

        /// <summary>
        /// Waits on either the request's signal or the token. On cancellation the request stays
        /// queued and the worker still runs it later, but its result is dropped. The
        /// OperationCanceledException is rethrown so the returned task ends canceled. Other
        /// exceptions are shown and give null. The token passed to Task.Run also cancels the task
        /// if it has not started.
        /// </summary>
        public async Task<String> GetDeviceNameAsync(String DeviceId, ulong DeviceOffset, System.Threading.CancellationToken CancelToken)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                CancelToken.ThrowIfCancellationRequested();
                EngineCallParameter Params;
                try
                {
                    Params = new EngineCallParameter();
                    Params.EngineCOMServer = EngineCOMServer;
                    Params.Method = EngineMethod.GetDeviceName;
                    Params.Parameter1 = DeviceId;
                    Params.Parameter2 = DeviceOffset;
                    _enginecallQueue[2].Add(Params);

                    WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal, CancelToken.WaitHandle };
                    // WaitAny returns as soon as either handle is set, and the token check on the
                    // next line tells the two apart.
                    WaitHandle.WaitAny(WaitHandles);
                    
                    CancelToken.ThrowIfCancellationRequested();

                    // A failing status falls through to return null. The sync variant returns an
                    // empty string in that case.
                    if (ERROR_SUCCESS == Params.EngineCallResult)
                    {
                        return (String)Params.Result1;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    if (ex is OperationCanceledException)
                        throw ex;

                    ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                    d.Show();
                }
                return null;
            }, CancelToken);
        }
        /// <summary>
        /// Synchronous variant. WaitAny on the single handle simply waits for the worker. Failure
        /// gives an empty string rather than null.
        /// </summary>
        public String GetDeviceName(String DeviceId, ulong DeviceOffset)
        {
            EngineCallParameter Params;
            try
            {
                Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetDeviceName;
                Params.Parameter1 = DeviceId;
                Params.Parameter2 = DeviceOffset;
                _enginecallQueue[2].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAny(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    return (String)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                // when the operation was canceled, ex must be propagated 
                if (ex is OperationCanceledException)
                    throw;
                
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns -1 as the session and 0 as the count when the service fails. Like the other
        /// result-session calls, it uses the mid-priority collection.
        /// </summary>
        public int StartTaskResultSession(Guid TaskId, out int TaskResultCount)
        {
            int Session = -1;
            TaskResultCount = 0;

            try
            {

                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.StartTaskResultSession;
                Params.Parameter1 = TaskId;
                Params.Result1 = 0;
                Params.Result2 = 0;
                _enginecallQueue[1].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    Session = (int)Params.Result1;
                    TaskResultCount = (int)Params.Result2;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }

            return Session;
        }

        /// <summary>
        /// Reads one result of an open session by index. On failure the out value stays the new
        /// TaskResultData created here.
        /// </summary>
        public void GetTaskResult(Guid TaskId, int Session, int ResultIndex, out calvalix.TaskResultData Result)
        {
            Result = new calvalix.TaskResultData();
            try
            {

                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.GetTaskResult;
                Params.Parameter1 = TaskId;
                Params.Parameter2 = Session;
                Params.Parameter3 = ResultIndex;
                Params.Result1 = new calvalix.TaskResultData();
                _enginecallQueue[1].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);

                if (ERROR_SUCCESS == Params.EngineCallResult)
                {
                    Result = (calvalix.TaskResultData)Params.Result1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
        }

        /// <summary>
        /// Ends the session. Neither its status nor any stored exception is examined.
        /// </summary>
        public void FinishTaskResultSession(int Session)
        {
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.FinishTaskResultSession;
                Params.Parameter1 = Session;
                _enginecallQueue[1].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
        }

        /// <summary>
        /// Fetches results of a task through one session. Example: numReports 10, startIdx 0 and
        /// maxFromEnd 3 give numReportsToLoad 3, and only i where i+3 &gt;= 10 is fetched, namely
        /// 7, 8 and 9; slots 0 to 6 keep the element default. With startIdx 2 and maxFromEnd 0,
        /// indices 2 to 9 are fetched.
        /// </summary>
        public async Task<calvalix.TaskResultData[]> GetTaskResultsAsync(Guid taskId, IProgress<WPFFramework.TaskProgress> progress = null, int startIdx = 0, int maxFromEnd = 0)
        {
            return await System.Threading.Tasks.Task.Run(() =>
            {
                int numReports = 0;

                // If the session cannot be opened, numReports stays 0. The loop does not run, an
                // empty array is returned, and FinishTaskResultSession still receives -1.
                int session = StartTaskResultSession(taskId, out numReports);

                int reportsLeft = (numReports - startIdx);
                int numReportsToLoad = maxFromEnd == 0
                                     ? reportsLeft
                                     : Math.Min(maxFromEnd, reportsLeft);
                int currentReportsLoaded = 0;

                // The array is sized by the total count and indexed by the service's result index,
                // not by how many results were loaded.
                calvalix.TaskResultData[] reports = new calvalix.TaskResultData[numReports];

                // The first report goes out before any fetch, so progress starts at 0 of
                // numReportsToLoad and then rises by one for each result loaded.
                if (progress != null)
                    progress.Report(new WPFFramework.TaskProgress { Current = 0, Maximum = numReportsToLoad });
                
                for (int i = startIdx; i < numReports; ++i)
                {
                    if ((maxFromEnd == 0) || (i + maxFromEnd >= numReports))
                    {
                        calvalix.TaskResultData reportData;
                        GetTaskResult(taskId, session, i, out reportData);
                        reports[i] = reportData;
                        ++currentReportsLoaded;
                        if (progress != null)
                            progress.Report(new WPFFramework.TaskProgress { Current = currentReportsLoaded, Maximum = numReportsToLoad });
                    }
                }
                // Closes the session after every selected result has been read on this same
                // thread.
                FinishTaskResultSession(session);

                return reports;
            });
        }

        /// <summary>
        /// Queues the no-argument CallbackTest on the mid-priority collection and waits. The status
        /// is not returned to the caller.
        /// </summary>
        public void CallbackTest()
        {
            try
            {
                EngineCallParameter Params = new EngineCallParameter();
                Params.EngineCOMServer = EngineCOMServer;
                Params.Method = EngineMethod.CallbackTest;
                _enginecallQueue[1].Add(Params);

                WaitHandle[] WaitHandles = new WaitHandle[] { Params.EngineThreadSignal };
                WaitHandle.WaitAll(WaitHandles);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ThreadExceptionDialog d = new ThreadExceptionDialog(ex);
                d.Show();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Compares by Equals against the shared instance. A value set by SetTaskResultEmpty is
        /// that instance, or a copy of it, so it compares equal.
        /// </summary>
        public static bool IsEmptyTaskResult(ref calvalix.TaskResultData TaskResultData)
        {
            return TaskResultData.Equals(EmptyTaskResultData);
        }

        public static void SetTaskResultEmpty(ref calvalix.TaskResultData TaskResultData)
        {
            TaskResultData = EmptyTaskResultData;
        }

        /// <summary>
        /// Copies the model into the service record field by field. The enums are cast to ushort
        /// and the delay and recurrence to int. The three string arrays are replaced by new ones
        /// sized from the list counts, so the record's old arrays are never reused.
        /// </summary>
        public void Serialize(MIVADOR.Model.Task aTask, ref calvalix.TaskData TaskData)
        {
            uint Index;
            TaskData.iDeviceFlags = (int)aTask.deviceInfo.iDeviceFlags;
            TaskData.lDelay = (int)aTask.lDelay;
            TaskData.lRecur = (int)aTask.lRecur;
            TaskData.pwszCryptedCredentials = aTask.strCryptedCredentials;
            TaskData.pwszDate = aTask.strDate;
            TaskData.pwszDeviceDescription = aTask.deviceInfo.strDeviceDescription;
            TaskData.pwszDeviceId = aTask.deviceInfo.strDeviceId;
            TaskData.pwszPathExtension = aTask.strPathExtension;
            TaskData.pwszSourceInformation = aTask.strSourceInformation;
            TaskData.pwszTime = aTask.strTime;
            TaskData.sTaskId = aTask.sTaskId;
            TaskData.ullDeviceOffset = aTask.deviceInfo.ullDeviceOffset;
            TaskData.usInstruction = (ushort)aTask.enInstruction;
            TaskData.usInstructionParameter = aTask.usInstructionParameter;
            TaskData.usStartEvent = (ushort)aTask.enStartEvent;
            TaskData.usWeekday = aTask.usWeekday;
            TaskData.iTaskSettings = aTask.iSettings;
            TaskData.lCriterias = new String[aTask.lCriterias.Count];
            TaskData.pwszTaskName = aTask.strName;

            // Index runs from 0 to Count-1, matching the array just sized from the same list.
            Index = 0;
            foreach (String strCriteria in aTask.lCriterias)
            {
                TaskData.lCriterias[Index++] = strCriteria;
            }
            TaskData.lPostCommands = new String[aTask.lPostCommands.Count];
            Index = 0;
            foreach (String strPostCommand in aTask.lPostCommands)
            {
                TaskData.lPostCommands[Index++] = strPostCommand;
            }
            TaskData.lPreCommands = new String[aTask.lPreCommands.Count];
            Index = 0;
            foreach (String strPreCommand in aTask.lPreCommands)
            {
                TaskData.lPreCommands[Index++] = strPreCommand;
            }
        }

        /// <summary>
        /// Inverse of Serialize for the scalar fields, with the ushort and int codes cast back to
        /// the model's enums. The three arrays are appended to the task's existing lists.
        /// </summary>
        public void DeSerialize(calvalix.TaskData TaskData, ref MIVADOR.Model.Task aTask)
        {
            aTask.sTaskId = TaskData.sTaskId;
            aTask.enInstruction = (MIVADOR.Model.Task.Instruction)TaskData.usInstruction;
            aTask.deviceInfo.strDeviceId = TaskData.pwszDeviceId;
            aTask.deviceInfo.strDeviceDescription = TaskData.pwszDeviceDescription;
            aTask.deviceInfo.ullDeviceOffset = TaskData.ullDeviceOffset;
            aTask.deviceInfo.iDeviceFlags = (MIVADOR.Model.Task.DeviceInformation.DeviceFlags)TaskData.iDeviceFlags;
            aTask.strPathExtension = TaskData.pwszPathExtension;
            aTask.strSourceInformation = TaskData.pwszSourceInformation;
            aTask.usInstructionParameter = TaskData.usInstructionParameter;
            aTask.enStartEvent = (MIVADOR.Model.Task.StartEvent)TaskData.usStartEvent;
            aTask.usWeekday = TaskData.usWeekday;
            aTask.iSettings = TaskData.iTaskSettings;
            aTask.strDate = TaskData.pwszDate;
            aTask.strTime = TaskData.pwszTime;
            aTask.lRecur = TaskData.lRecur;
            aTask.lDelay = TaskData.lDelay;
            aTask.strCryptedCredentials = TaskData.pwszCryptedCredentials;
            aTask.strName = TaskData.pwszTaskName;

            // A null array is skipped, leaving that list as it was.
            if (TaskData.lCriterias != null)
            {
                foreach (String Criteria in TaskData.lCriterias)
                {
                    aTask.lCriterias.Add(Criteria);
                }
            }

            if (TaskData.lPostCommands != null)
            {
                foreach (String PostCommand in TaskData.lPostCommands)
                {
                    aTask.lPostCommands.Add(PostCommand);
                }
            }

            if (TaskData.lPreCommands != null)
            {
                foreach (String PreCommand in TaskData.lPreCommands)
                {
                    aTask.lPreCommands.Add(PreCommand);
                }
            }
        }
    }
}
