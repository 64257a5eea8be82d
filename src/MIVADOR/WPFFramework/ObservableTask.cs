using System;
using System.Threading;
using System.Threading.Tasks;

namespace WPFFramework
{
    /// <summary>
    /// A value that may still be computed. ResultAsync takes the task that computes it; Result
    /// gives the value once it is there, and the last one before while a newer task still runs. A
    /// task that was replaced before it completed does not overwrite the newer value.
    /// </summary>
    public class ObservableTask<T> : ModelBase, IProgress<TaskProgress>, ICloneable
    {
        private readonly object _lock = new object();
        private Task<T> _task;
        private T _result;
        private Func<Task<T>> _resultFunction;
        private CancellationTokenSource _cancelSource;
        private TaskProgress _progress;

        public ObservableTask()
        {
        }

        public ObservableTask(T result)
        {
            _result = result;
            _task = System.Threading.Tasks.Task.FromResult(result);
        }

        /// <summary>
        /// Raised with each value that arrives.
        /// </summary>
        public event EventHandler<T> ResultChanged;

        public string DebugTag { get; set; }

        /// <summary>
        /// Computes the value on the first use of Result or ResultAsync, when none was set before.
        /// </summary>
        public Func<Task<T>> ResultFunction
        {
            get { return _resultFunction; }
            set { _resultFunction = value; }
        }

        public T Result
        {
            get
            {
                Task<T> task = CurrentTask();
                return task != null && task.Status == TaskStatus.RanToCompletion ? task.Result : _result;
            }
            set { ResultAsync = System.Threading.Tasks.Task.FromResult(value); }
        }

        public Task<T> ResultAsync
        {
            get { return CurrentTask() ?? System.Threading.Tasks.Task.FromResult(_result); }
            set
            {
                lock (_lock)
                {
                    _task = value;
                }
                Follow(value);
            }
        }

        public bool IsCompleted
        {
            get { return ResultAsync.IsCompleted; }
        }

        /// <summary>
        /// Cancels the token handed out before and hands out a new one.
        /// </summary>
        public CancellationToken NewCancelToken
        {
            get
            {
                lock (_lock)
                {
                    if (_cancelSource != null)
                        _cancelSource.Cancel();
                    _cancelSource = new CancellationTokenSource();
                    return _cancelSource.Token;
                }
            }
        }

        public TaskProgress Progress
        {
            get { return _progress; }
        }

        public void Report(TaskProgress value)
        {
            SetProperty(ref _progress, value, "Progress");
        }

        public object Clone()
        {
            ObservableTask<T> clone = new ObservableTask<T> { DebugTag = DebugTag, _result = _result, _resultFunction = _resultFunction };
            if (_task != null)
                clone.ResultAsync = _task;
            return clone;
        }

        private Task<T> CurrentTask()
        {
            Task<T> task;
            lock (_lock)
            {
                if (_task != null || _resultFunction == null)
                    return _task;
                task = _task = _resultFunction();
            }
            Follow(task);
            return task;
        }

        private void Follow(Task<T> task)
        {
            OnPropertyChanged("IsCompleted");
            task.ContinueWith(Complete, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void Complete(Task<T> task)
        {
            if (task.IsFaulted)
                Logger.Error("ObservableTask " + DebugTag, task.Exception);
            if (task.Status != TaskStatus.RanToCompletion)
                return;

            lock (_lock)
            {
                if (_task != task)
                    return;
                _result = task.Result;
            }
            OnPropertyChanged("Result");
            OnPropertyChanged("IsCompleted");
            ResultChanged?.Invoke(this, task.Result);
        }
    }
}
