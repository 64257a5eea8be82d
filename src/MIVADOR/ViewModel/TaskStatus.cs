/*
 * A view model for one Model.Task that exposes its name, running and cancelling flags, taskbar
 * progress, a current status line and a history of past results. Status always shows only the top
 * entry of an ordered stack. A default entry sits at the bottom, and engine messages push, mutate
 * or remove a shared internal entry above it. OnTaskStatusMessage, called by the engine
 * communication layer, drives progress and status during a run, while Run and Stop start and
 * cancel through the engine singletons. History is loaded asynchronously, and a count of already
 * seen results lets later refreshes append only new entries.
 */
namespace MIVADOR.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Shell;
    using MIVADOR.ViewModel.Converters;
    using calvalix;
    using MIVADOREngine = MIVADOR.MIVADOREngine;
    using WPFFramework;

    /// <summary>
    /// Describe the state of the task.
    /// </summary>
    public class TaskStatus : ModelBase
    {
        #region Fields

        /// <summary>
        /// Ordered stack whose last element is the single entry shown in Status. PushStatus removes
        /// an earlier occurrence before adding, so an entry appears at most once.
        /// </summary>
        private readonly Collection<LogEntry> _statusStack = new Collection<LogEntry>();

        /// <summary>
        /// One reused entry for engine progress. TaskStart pushes it, later messages change its
        /// EntryType and Message in place, and TaskFinished removes it.
        /// </summary>
        private LogEntry _statusInternal;
        /// <summary>
        /// Bottom entry, pushed by the default constructor; UpdateDefaultStatus rewrites its
        /// message from the task's start settings.
        /// </summary>
        private LogEntry _defaultStatus;
        private ObservableTask<ObservableCollection<LogEntry>> _history = new ObservableTask<ObservableCollection<LogEntry>> { DebugTag = "History" };
        private ObservableCollection<LogEntry> _status = new ObservableCollection<LogEntry>();
        /// <summary>
        /// Number of results returned by the last fetch. UpdateHistory appends only results at or
        /// beyond this index.
        /// </summary>
        private int _oldHistoryLength;

        private bool _isRunning;
        private bool _isCancelling;
        /// <summary>
        /// A percentage; RunProgressD divides it by 100, so 45 becomes 0.45 for a 0 to 1 progress
        /// value.
        /// </summary>
        private uint _runProgress;
        private TaskbarItemProgressState _runProgressState;

        private readonly ObservableTask<bool> _saving = new ObservableTask<bool> { DebugTag = "Saving" };

        #endregion

        #region Properties

        public Model.Task Model
        {
            get
            {
                return _model;
            }

            set
            {
                // The setter updates the field, rebuilds the default status from the new model,
                // then raises change with an empty name, which signals all bound properties to
                // refresh.
                SetProperty(ref _model, value);
                UpdateDefaultStatus();
                OnPropertyChanged(string.Empty);
            }
        }
        private Model.Task _model;

        public ObservableTask<bool> Saving
        {
            get
            {
                return _saving;
            }
        }

        /// <summary>
        /// Gets the name of the task.
        /// </summary>
        public string Name
        {
            get
            {
                if (_model != null)
                {
                    return _model.strName;
                }

                return System.String.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the task. Never returns an empty string
        /// </summary>
        public string NameNeverEmpty
        {
            get
            {
                if (_model != null)
                {
                    // A model with a blank name gets the default name resource. Without a model,
                    // this property still returns an empty string.
                    if (System.String.IsNullOrEmpty(Name))
                    {
                        return Resources.Strings.IDS_TASK_DEFAULTNAME;
                    }
                    else
                    {
                        return Name;
                    }
                }

                return System.String.Empty;
            }
        }

        public ObservableCollection<LogEntry> Status
        {
            get
            {
                return _status;
            }
        }

        public ObservableTask<ObservableCollection<LogEntry>> History
        {
            get
            {
                return _history;
            }
        }

        public bool IsRunning
        {
            get
            {
                return _isRunning;
            }
            private set
            {
                SetProperty(ref _isRunning, value);

                // IsNotRunning is computed from the same field, so its change must be raised by
                // hand here.
                OnPropertyChanged("IsNotRunning");
            }
        }

        public bool IsNotRunning
        {
            get { return !_isRunning; }
        }

        public bool IsCancelling
        {
            get
            {
                return _isCancelling;
            }
            private set
            {
                SetProperty(ref _isCancelling, value);

                OnPropertyChanged("IsNotCancelling");
            }
        }

        public uint RunProgress
        {
            get
            {
                return _runProgress;
            }
            private set
            {
                SetProperty(ref _runProgress, value);

                // RunProgressD is derived from _runProgress and must be notified alongside it.
                OnPropertyChanged("RunProgressD");
            }
        }

        public System.Double RunProgressD
        {
            get { return _runProgress / 100.0; }
        }

        public bool IsNotCancelling
        {
            get { return !_isCancelling; }
        }

        public TaskbarItemProgressState RunProgressState
        {
            get
            {
                return _runProgressState;
            }
            private set
            {
                SetProperty(ref _runProgressState, value);
            }
        }
        #endregion

        #region Constructors and destructors
        public TaskStatus(Model.Task model)
            : this()
        {
            // The chained default constructor has already pushed the default status, so the model
            // is set before its message is computed and history is fetched.
            _model = model;

            // Run awaits Saving and proceeds only on true, so a newly loaded task starts in the
            // saved state.
            this.Saving.Result = true;

            this.UpdateDefaultStatus();

            this.RefreshHistory();
        }

        /// <summary>
        /// Default constructor for WPF DataContext
        /// </summary>
        public TaskStatus()
        {
            _model = null;
            // The internal and default entries are separate objects, so removing one from the
            // stack leaves the other visible.
            _statusInternal = new LogEntry { EntryType = LogEntry.LogEntryType.Status, Timestamp = System.DateTime.Now, IsAlwaysNow = true };
            _defaultStatus = new LogEntry { EntryType = LogEntry.LogEntryType.Status, Timestamp = System.DateTime.Now, IsAlwaysNow = true };

            this.PushStatus(_defaultStatus);

            // Gives History a non-null empty collection until RefreshHistory replaces it.
            this._history.Result = new ObservableCollection<LogEntry>();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Refreshes all history entries
        /// </summary>
        private void RefreshHistory()
        {
            // The async lambda is invoked immediately by the trailing call, so ResultAsync holds
            // the running fetch.
            this._history.ResultAsync = new Func<System.Threading.Tasks.Task<ObservableCollection<LogEntry>>>(async delegate
            {
                calvalix.TaskResultData[] results =
                    await MIVADOREngine.Instance.GetTaskResultsAsync(this._model.sTaskId, this._history, 0, 3);

                ObservableCollection<LogEntry> history = new ObservableCollection<LogEntry>();

                // Keeps only the last three results. Five results give a start of 2 and keep
                // indexes 2 to 4, while two results give a start of 0 and keep both.
                int start = Math.Max(results.Length - 3, 0);

                for (int i = start; i < results.Length; ++i)
                {
                    history.Add(LogEntry.CreateLogEntryFromResult(results[i]));
                }

                // Stores the full result count, not the number kept, because UpdateHistory indexes
                // into the full result array.
                this._oldHistoryLength = results.Length;

                return history;
            })();
        }

        /// <summary>
        /// Called without awaiting from TaskFinished, so new entries are added to the current
        /// history collection whenever the fetch completes.
        /// </summary>
        private async void UpdateHistory()
        {
            ObservableCollection<LogEntry> history = this._history.Result;

            // Count minus one, clamped at zero: a count of 3 gives 2, and a count of 0 or 1 gives
            // 0.
            int index = (history.Count - 1 > 0) ? history.Count - 1 : 0;

            calvalix.TaskResultData[] results =
                await MIVADOREngine.Instance.GetTaskResultsAsync(this._model.sTaskId, this._history, index, 3);

            // Appends only results past the previous count. If the last fetch returned 3 and this
            // one returns 4, only results[3] is added.
            for (int i = this._oldHistoryLength; i < results.Length; ++i)
            {
                LogEntry entry = LogEntry.CreateLogEntryFromResult(results[i]);
                history.Add(entry);
            }
            this._oldHistoryLength = results.Length;
        }

        /// <summary>
        /// Updates the default status based on the task parameters
        /// </summary>
        public void UpdateDefaultStatus()
        {
            // Reset first, because only the expired one-time schedule below turns the timestamp
            // off.
            this._defaultStatus.HasNoTimestamp = false;

            // Converts the model's start event and its date and time strings into view-model
            // values used by the switch.
            TaskDescription.EStartEvent enStartEvent = ModelConverter.StartEventToViewModel(this._model.enStartEvent);
            DateTime time = ModelConverter.StartTimeToViewModel(this._model.strDate, this._model.strTime);

            switch (enStartEvent)
            {
                case TaskDescription.EStartEvent.DataChangeEvent:
                    {
                        this._defaultStatus.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_DATA;
                    } break;

                case TaskDescription.EStartEvent.PlugInEvent:
                    {
                        this._defaultStatus.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_DEVICE;
                    } break;

                case TaskDescription.EStartEvent.SchedulingOnce:
                    {
                        // A one-time schedule already in the past shows the expired message
                        // without a timestamp. Start events not listed in this switch leave the
                        // previous message unchanged.
                        if (time < DateTime.Now)
                        {
                            this._defaultStatus.HasNoTimestamp = true;
                            this._defaultStatus.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_TIME_EXPIRED;
                        }
                        else
                        {
                            this._defaultStatus.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_TIME;
                        }
                    } break;

                case TaskDescription.EStartEvent.SchedulingWeekly:
                case TaskDescription.EStartEvent.SchedulingDaily:
                    {
                        this._defaultStatus.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_TIME;
                    } break;
            }
        }

        /// <summary>
        /// handles status messages from backend. this method is called from MIVADOREngineCommuniation!
        /// </summary>
        public void OnTaskStatusMessage(MIVADOREngineCommunication engineCommunication,
                                        EngineMessage message)
        {
            // Messages arriving for a status object without a model are ignored.
            if (_model == null)
            {
                return;
            }

            switch ((_StatusMessage)message.Reason)
            {
                case _StatusMessage.TaskStart:
                    {
                        // A fresh run starts at 0% with an indeterminate bar until the first
                        // CopyDataProgress message reports an amount.
                        RunProgress = 0;
                        RunProgressState = TaskbarItemProgressState.Indeterminate;

                        IsRunning = true;

                        // This shared flag makes Run on any task return early while this task is
                        // active.
                        TaskList.Instance.AnyTaskRunning = true;

                        _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                        _statusInternal.Message = Resources.Strings.IDS_TASK_STATUS_STARTED;
                        // Pushing puts the internal entry on top; the following message cases only
                        // change its text.
                        this.PushStatus(_statusInternal);
                    }
                    break;

                case _StatusMessage.DevicePluggedInEvent:
                    _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                    _statusInternal.Message = Resources.Strings.IDS_TASK_STATUS_DEVICE_PLUGIN;
                    break;

                case _StatusMessage.WaitForDevice:
                    _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                    _statusInternal.Message = Resources.Strings.IDS_TASK_STATUS_WAITING_FOR_DEVICE;
                    RunProgressState = TaskbarItemProgressState.Indeterminate;
                    break;

                case _StatusMessage.ProcessingStart:
                    _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                    _statusInternal.Message = Resources.Strings.IDS_TASK_STATUS_DETERMINE_AMOUNT;
                    RunProgressState = TaskbarItemProgressState.Indeterminate;
                    break;

                case _StatusMessage.CopyDataProgress:
                    // The engine's ProcessingStatus becomes the percentage shown in both the
                    // taskbar and the copying message, for example 45 percent giving RunProgressD
                    // 0.45.
                    RunProgress = message.ProcessingStatus;
                    RunProgressState = TaskbarItemProgressState.Normal;
                    _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                    _statusInternal.Message = string.Format(Resources.Strings.IDS_TASK_STATUS_COPYING, RunProgress);
                    break;

                case _StatusMessage.SyncDeleteProgress:
                    // Progress for synchronizing is not reported, so the bar goes back to 0 and
                    // indeterminate.
                    RunProgress = 0;
                    RunProgressState = TaskbarItemProgressState.Indeterminate;
                    _statusInternal.EntryType = LogEntry.LogEntryType.Status;
                    _statusInternal.Message = Resources.Strings.IDS_TASK_STATUS_SYNCHRONIZING;
                    break;

                case _StatusMessage.ProcessingEnd:
                case _StatusMessage.SyncingEnd:
                    // These end messages change nothing shown here; they are only logged.
                    Logger.Info("Message not handled: " + ((_StatusMessage)message.Reason).ToString());
                    break;

                case _StatusMessage.TaskFinished:
                    // Clearing progress and the shared running flag first lets another task start.
                    RunProgress = 0;
                    RunProgressState = TaskbarItemProgressState.None;

                    IsRunning = false;

                    TaskList.Instance.AnyTaskRunning = false;

                    // The default message is recomputed first, because a one-time schedule may now
                    // have expired. New history entries are then fetched, and removing the
                    // internal entry lets the default status show again.
                    UpdateDefaultStatus();

                    UpdateHistory();

                    this.RemoveStatus(_statusInternal);

                    IsCancelling = false;
                    break;
            }
        }

        public void PushStatus(LogEntry statusMessage)
        {
            Logger.Info("PushStatus " + statusMessage.Text + " Bef " + _statusStack.Count);

            // Removing before adding moves an entry that is already on the stack to the top
            // instead of duplicating it.
            _statusStack.Remove(statusMessage);
            _statusStack.Add(statusMessage);

            Logger.Info("PushStatus " + statusMessage.Text + " " + _statusStack.Count);

            // Status is emptied and refilled with just the top entry, so it holds one item after
            // every push.
            while (Status.Count > 0)
            {
                Status.RemoveAt(0);
            }

            Status.Add(_statusStack[_statusStack.Count - 1]);
        }

        public void RemoveStatus(LogEntry statusMessage)
        {
            Logger.Info("RemoveStatus " + statusMessage.Text + " Bef " + _statusStack.Count);
            
            // This is checked before removal. Removing an entry that is not on top changes the
            // stack but not what is shown.
            bool statusMessageAtTop = _statusStack.IndexOf(statusMessage) + 1 == _statusStack.Count;

            if (_statusStack.Remove(statusMessage))
            {
                if (statusMessageAtTop)
                {
                    while (Status.Count > 0)
                    {
                        Status.RemoveAt(0);
                    }

                    // If the stack became empty, Status is left empty.
                    if (_statusStack.Count > 0)
                    {
                        Status.Add(_statusStack[_statusStack.Count - 1]);
                    }
                }
            }

            Logger.Info("RemoveStatus " + statusMessage.Text + " " + _statusStack.Count);
        }

        /// <summary>
        /// Runs the task
        /// </summary>
        public async void Run()
        {
            // Task should only run when no other task is running.
            if (TaskList.Instance.AnyTaskRunning)
            {
                return;
            }

            // Waits for any pending save, and does not run when the save result is false.
            bool savedSuccessfully = await Saving.ResultAsync;
            if (!savedSuccessfully)
            {
                // Something went wrong.
                return;
            }

            // Without source information, the task is silently not run.
            if (System.String.IsNullOrEmpty(this._model.strSourceInformation))
            {
                return;
            }

            // Both flags are set before the engine call so the UI and other tasks see the run
            // immediately. The finally block resets them however the call ends.
            TaskList.Instance.AnyTaskRunning = true;
            IsRunning = true;

            try
            {
                await MIVADOREngine.Instance.RunTask(this._model);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                LogEntry entry = new LogEntry();
                entry.EntryType = LogEntry.LogEntryType.Error;
                entry.HasNoTimestamp = true;
                entry.Message = Resources.Strings.IDS_TASKRUN_ERROR;

                // The error entry is added only when the history load has completed; otherwise it
                // is dropped.
                if (this.History.IsCompleted)
                {
                    this.History.Result.Add(entry);
                }
            }
            finally
            {
                IsCancelling = false;
                IsRunning = false;

                TaskList.Instance.AnyTaskRunning = false;
            }
        }

        /// <summary>
        /// Cancels the task
        /// </summary>
        public async void Stop()
        {
            IsCancelling = true;

            // The cancel flag is only reset by the end of Run or by a TaskFinished message.
            MIVADOREngineCommunication.Instance.NotifyCancelEvent();

            // A temporary cancelling entry is pushed on top for one second and then removed. If
            // another entry is pushed above it during that time, removing it leaves the display
            // unchanged.
            LogEntry entry = new LogEntry();
            entry.Message = Resources.Strings.IDS_TASK_HISTORY_CANCELLING;
            entry.EntryType = LogEntry.LogEntryType.Status;
            entry.IsAlwaysNow = true;
            PushStatus(entry);

            await System.Threading.Tasks.Task.Delay(1000);
            this.RemoveStatus(entry);
        }

        /// <summary>
        /// Clears the task history
        /// </summary>
        public void ClearHistory()
        {
            Logger.Info("ClearHistory TaskStatus");

            if (this.Model != null)
            {
                // The engine clears the stored reports, and the view then swaps in a new empty
                // collection rather than clearing the old one.
                MIVADOREngine.Instance.ClearReports(this.Model);

                _history.Result = new ObservableCollection<LogEntry>();
            }
        }

        public void Delete()
        {
            if (this.Model == null)
            {
                return;
            }

            // Tasks without source information are not deleted through this path.
            if (string.IsNullOrEmpty(this.Model.strSourceInformation))
            {
                return;
            }

            // Delete history to make MIVADOREngineCommunication.History lister for MIVADOREngine deletion to happen.
            // Dirty hack.
            ClearHistory();

            MIVADOREngine.Instance.DeleteTask(this.Model);
        }
        #endregion
    }
}
