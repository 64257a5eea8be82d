/*
 * Keeps a single shared list of TaskStatus items, filled from the engine, and follows which of
 * them the engine is running. The list is loaded by Refresh. Engine messages are moved onto the
 * dispatcher thread captured at construction. A Notify message whose text matches a task's
 * strSourceInformation makes that task current and raises TaskStarted. Every later message goes to
 * the current task. CmdComplete builds a TaskFinishResult, raises TaskFinished and clears the
 * current task. After a Refresh or any list change, a flag makes the next message re-find the
 * current task by its saved source string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using MIVADOR.ViewModel.Commands;
using WPFFramework;


namespace MIVADOR.ViewModel
{

    public class TaskList : ModelBase
    {
        /// <summary>
        /// Splits on '@', with the part before it as the result and the part after it as the name:
        /// "3@Backup" gives TaskResult "3" and TaskName "Backup". An empty input leaves both
        /// outputs empty.
        /// </summary>
        void SplitStatusMessage(string ProcessingEndString, out string TaskName, out string TaskResult)
        {
            TaskName = string.Empty;
            TaskResult = string.Empty;
            char[] splitCharacters = { '@' };
            if (ProcessingEndString != string.Empty)
            {
                string[] splitResult = ProcessingEndString.Split(splitCharacters);

                TaskName = splitResult[1];
                TaskResult = splitResult[0];
            }

        }
        #region Private & Protected Fields
        Dispatcher _mainDispatcher;
        ObservableCollection<TaskStatus> _tasks;
        readonly AddCommand<TaskStatus> _addCommand;
        readonly RemoveCommand<TaskStatus> _removeCommand;
        /// <summary>
        /// Source string of the running task, kept so that the task can be found again after
        /// Refresh replaces the TaskStatus objects.
        /// </summary>
        private string _taskInProgressSource;
        private bool _refreshInProgress;
        /// <summary>
        /// Set by Refresh and by every collection change, and read and cleared at the start of the
        /// next engine message.
        /// </summary>
        private bool _checkTaskInProgress;

        #endregion Private Fields
        public event EventHandler<TaskStatus> TaskStarted;
        public event EventHandler<TaskFinishResult> TaskFinished;
        public ICommand RemoveCommand
        {
            get
            {
                return _removeCommand;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }

        }

        #region Public Properties
        /// <summary>
        /// Built when the class is first used. The constructor captures that thread's dispatcher,
        /// and all message handling is later moved onto it.
        /// </summary>
        public static readonly TaskList Instance = new TaskList();
        Observable<TaskStatus> _taskInProgress = new Observable<TaskStatus>(null);
        public Observable<TaskStatus> TaskInProgress
        {
            get { return _taskInProgress; }
        }

        public ObservableCollection<TaskStatus> Tasks
        {
            get { return _tasks; }
        }

        bool _isAnyTaskRunning;
        public bool AnyTaskRunning
        {
            get
            {
                return _isAnyTaskRunning;
            }
            set
            {
                // NoTaskRunning is derived from the same field, so its change is raised as well.
                SetProperty(ref _isAnyTaskRunning, value, "AnyTaskRunning");
                OnPropertyChanged("NoTaskRunning");
            }
        }

        public bool NoTaskRunning
        {
            get
            {
                return !_isAnyTaskRunning;
            }

        }


        #endregion Public Properties

        #region Constructors

        private TaskList()
        {
            _tasks = new ObservableCollection<TaskStatus>();
            _addCommand = new AddCommand<TaskStatus>(_tasks, () => new TaskStatus());
            _removeCommand = new RemoveCommand<TaskStatus>(_tasks);

            // Refresh runs before the CollectionChanged subscription, so the first fill does not
            // reach TasksOnCollectionChanged.
            Refresh();

            _tasks.CollectionChanged += TasksOnCollectionChanged;

            _mainDispatcher = Dispatcher.CurrentDispatcher;
            MIVADOREngineCommunication.Instance.MessageHandler += OnTaskMessageHandler;
        }

        private void OnTaskMessageHandler(MIVADOREngineCommunication engineCommunication, EngineMessage message)
        {
            // A call from another thread is posted asynchronously to the captured dispatcher with
            // the same arguments, then returns. This keeps _tasks and the flags on one thread.
            if (_mainDispatcher.CheckAccess() == false)
            {
                _mainDispatcher.BeginInvoke(new Action<MIVADOREngineCommunication, EngineMessage>(OnTaskMessageHandler), new object[] { engineCommunication, message });
                return;
            }
            // After a reload the old current object is no longer in _tasks. For example, if
            // _taskInProgressSource is "A", the new TaskStatus whose model source is "A" becomes
            // current again.
            if (_checkTaskInProgress == true)
            {
                if (string.IsNullOrEmpty(_taskInProgressSource) == false)
                {
                    foreach (TaskStatus taskStatus in _tasks.Where(task => task.Model != null) )
                    {
                            if (_taskInProgressSource == taskStatus.Model.strSourceInformation)
                            {
                                _taskInProgress.Value = taskStatus;
                                break;
                            }
                    }

                }
                _checkTaskInProgress = false;
            }
            switch (message.Reason)
            {
                case(uint)MIVADOR.EngineMessage_reason.Notify:
                    // Only the first task whose source matches the message text becomes current.
                    // Tasks without a model are skipped.
                    foreach (TaskStatus task in _tasks)
                    {
                        if (task.Model != null)
                        {
                            if (message.MessageString == task.Model.strSourceInformation)
                            {
                                _taskInProgressSource = message.MessageString;
                                _taskInProgress.Value = task;
                                if (TaskStarted != null)
                                {
                                    TaskStarted(this, task);
                                }
                                break;
                            }
                        }
                    }
                    break;
            }
            // This runs for every message, including Notify and CmdComplete. The current task sees
            // the completion before it is cleared below.
            if (_taskInProgress.Value != null)
            {
                _taskInProgress.Value.OnTaskStatusMessage(engineCommunication, message);
            }

            switch (message.Reason)
            {
                case (uint)MIVADOR.EngineMessage_reason.CmdComplete:

                    TaskFinishResult result = new TaskFinishResult();
                    // This stays null if no Notify message matched a task before completion.
                    result.Task = _taskInProgress.Value;
                    String taskNameEnd;
                    String taskResultEnd; 
                    SplitStatusMessage(message.MessageString, out taskNameEnd, out taskResultEnd);

                    // Success only when both the engine status and the result parsed from the
                    // message are zero; an empty result part counts as 0, and Convert.ToInt32
                    // throws on a non-numeric one.
                    if (message.ProcessingStatus == 0 && (string.IsNullOrEmpty(taskResultEnd) || Convert.ToInt32(taskResultEnd) == 0))
                    {
                        result.Error = 0;
                    }
                    else
                    {
                        // A non-zero engine status wins. Otherwise the parsed result is used, so
                        // with status 0 and "5@Copy" the Error is 5.
                        result.Error = message.ProcessingStatus != 0 ? message.ProcessingStatus : Convert.ToUInt32(taskResultEnd);
                    }

                    if (TaskFinished != null)
                    {
                        TaskFinished(this, result);
                    }
                    // Clearing both fields means later messages reach no task until the next
                    // matching Notify.
                    _taskInProgress.Value = null;
                    _taskInProgressSource = null;
                    AnyTaskRunning = false;

                    break;
            }
        }

        public void Refresh()
        {
            // Guards against re-entry: a Refresh triggered while one is running returns at once.
            if (_refreshInProgress == true)
            {
                return;
            }
            _refreshInProgress = true;
            // Clear raises a Reset with no OldItems, so the cleared items are not passed to Delete
            // in TasksOnCollectionChanged.
            Tasks.Clear();
            Int32 taskCount = MIVADOREngine.Instance.GetTaskCount();
            // All tasks are fetched before any is added; null entries from the engine are skipped,
            // so Tasks can hold fewer than taskCount items.
            Model.Task[] tasks = new Model.Task[taskCount];
            for (int i = 0; i < taskCount; i++)
            {
                MIVADOREngine.Instance.GetTask(i, out tasks[i]);
            }
            for (int i = 0; i < taskCount; i++)
            {
                if (tasks[i] != null)
                {

                    Tasks.Add(new TaskStatus(tasks[i]));
                }
            }
            _refreshInProgress = false;
            // The rebuilt list holds new TaskStatus objects, so the next message re-finds the
            // current task.
            _checkTaskInProgress = true;
        }


        void TasksOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // OldItems is filled for removals and replacements, and each removed TaskStatus gets
            // Delete. A Reset, such as the one from Clear, skips this.
            if (notifyCollectionChangedEventArgs.OldItems != null)
            {
                foreach (TaskStatus task in notifyCollectionChangedEventArgs.OldItems)
                {
                    task.Delete();
                }
            }
            _checkTaskInProgress = true;

        }



        #endregion Constructors
    }

}
