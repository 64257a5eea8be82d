// Stand-in for the backup service (a Windows service reached through COM, class
// calvalix.MIVADOREngine). It keeps the tasks and their results in memory, runs a task by copying
// its sources into its target on the calling thread, and takes its devices from this machine's
// mounts (/proc/mounts). The program creates it through the environment variable
// MIVADOR_ENGINE_SERVER="EngineService.EngineServer, EngineService".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using calvalix;

namespace EngineService
{
    /// <summary>
    /// One server object. All objects of a process share one state, as all COM objects talk to
    /// the one service: the tasks, their results, the result sessions and the callback subscribers.
    /// </summary>
    public class EngineServer : calvalix.MIVADOREngine
    {
        private const uint ERROR_SUCCESS = 0;
        private const uint ERROR_ACCESS_DENIED = 5;
        private const uint ERROR_INVALID_DATA = 13;
        private const uint STATUS_OBJECT_NAME_NOT_FOUND = 0xC0000034;
        private const uint STATUS_REQUEST_ABORTED = 0xC0000240;
        private const uint E_FAIL = 0x80004005;

        private const ushort INSTRUCTION_SYNC = 3;

        private static readonly object _lock = new object();
        private static readonly List<TaskData> _tasks = new List<TaskData>();
        private static readonly Dictionary<Guid, List<TaskResultData>> _results = new Dictionary<Guid, List<TaskResultData>>();
        /// <summary>
        /// The files that the last run of each task copied, for its report.
        /// </summary>
        private static readonly Dictionary<Guid, string[]> _lastCopied = new Dictionary<Guid, string[]>();
        private static readonly Dictionary<int, TaskResultData[]> _sessions = new Dictionary<int, TaskResultData[]>();
        private static int _lastSession;
        private static _ICallbackEvent_CallbackEventHandler _callback;

        /// <summary>
        /// The subscribers are shared by all server objects: every callback goes to every one.
        /// </summary>
        public event _ICallbackEvent_CallbackEventHandler Callback
        {
            add
            {
                lock (_lock)
                {
                    _callback += value;
                }
            }
            remove
            {
                lock (_lock)
                {
                    _callback -= value;
                }
            }
        }

        public void GetTaskCount(out int piTaskCount, out uint pdwResult)
        {
            lock (_lock)
            {
                piTaskCount = _tasks.Count;
            }
            pdwResult = ERROR_SUCCESS;
        }

        public void GetTask(int iIndex, out TaskData psTask, out uint pdwResult)
        {
            lock (_lock)
            {
                if (iIndex < 0 || iIndex >= _tasks.Count)
                {
                    psTask = new TaskData();
                    pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                psTask = _tasks[iIndex];
            }
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// Stores the task, or replaces the one with the same id. The source information names
        /// the task and its sources, so it is unique to the task.
        /// </summary>
        public void SaveTask(ref TaskData psTask, out string ppwszSourceInformation, out uint pdwResult)
        {
            string sources = psTask.lCriterias == null ? string.Empty : string.Join("; ", psTask.lCriterias);
            psTask.pwszSourceInformation = psTask.sTaskId.ToString("B") + " " + sources;
            lock (_lock)
            {
                int index = FindTask(psTask.sTaskId);
                if (index >= 0)
                    _tasks[index] = psTask;
                else
                    _tasks.Add(psTask);
            }
            ppwszSourceInformation = psTask.pwszSourceInformation;
            pdwResult = ERROR_SUCCESS;
        }

        public void DeleteTask(Guid sTaskId, out uint pdwResult)
        {
            lock (_lock)
            {
                int index = FindTask(sTaskId);
                if (index < 0)
                {
                    pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                _tasks.RemoveAt(index);
                _results.Remove(sTaskId);
                _lastCopied.Remove(sTaskId);
            }
            pdwResult = ERROR_SUCCESS;
        }

        public void DeleteReportsFromTask(Guid sTaskId, out uint pdwResult)
        {
            lock (_lock)
            {
                _results.Remove(sTaskId);
                _lastCopied.Remove(sTaskId);
            }
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// Runs the task on the calling thread and hands back its result as the cookie.
        /// </summary>
        public void RunTask(Guid sTaskId, out uint pdwCookie)
        {
            TaskData task;
            lock (_lock)
            {
                int index = FindTask(sTaskId);
                if (index < 0)
                {
                    pdwCookie = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                task = _tasks[index];
            }

            List<string> copied = new List<string>();
            Raise(_StatusMessage.TaskStart, 0, task.pwszSourceInformation);
            uint result;
            try
            {
                result = Run(task, copied);
            }
            catch (Exception)
            {
                result = E_FAIL;
            }
            Raise(_StatusMessage.TaskFinished, result, result + "@" + task.pwszTaskName);

            TaskResultData taskResult = new TaskResultData();
            taskResult.sTimeStamp = ToSystemTime(DateTime.Now);
            taskResult.dwResult = result;
            lock (_lock)
            {
                if (!_results.ContainsKey(sTaskId))
                    _results[sTaskId] = new List<TaskResultData>();
                _results[sTaskId].Add(taskResult);
                _lastCopied[sTaskId] = copied.ToArray();
            }
            pdwCookie = result;
        }

        /// <summary>
        /// Takes a snapshot of the task's results; GetTaskResult reads it by the session number.
        /// </summary>
        public void StartTaskResultSession(Guid sTaskId, out int piSession, out int piTaskResultCount, out uint pdwResult)
        {
            lock (_lock)
            {
                List<TaskResultData> results;
                TaskResultData[] snapshot = _results.TryGetValue(sTaskId, out results) ? results.ToArray() : new TaskResultData[0];
                piSession = ++_lastSession;
                _sessions[piSession] = snapshot;
                piTaskResultCount = snapshot.Length;
            }
            pdwResult = ERROR_SUCCESS;
        }

        public void GetTaskResult(Guid sTaskId, int iSession, int iIndex, out TaskResultData psTaskResult, out uint pdwResult)
        {
            lock (_lock)
            {
                TaskResultData[] snapshot;
                if (!_sessions.TryGetValue(iSession, out snapshot) || iIndex < 0 || iIndex >= snapshot.Length)
                {
                    psTaskResult = new TaskResultData();
                    pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                psTaskResult = snapshot[iIndex];
            }
            pdwResult = ERROR_SUCCESS;
        }

        public void FinishTaskResultSession(int iSession, out uint pdwResult)
        {
            lock (_lock)
            {
                pdwResult = _sessions.Remove(iSession) ? ERROR_SUCCESS : STATUS_OBJECT_NAME_NOT_FOUND;
            }
        }

        public void GetLastTaskResult(Guid sTaskId, out TaskResultData psTaskResult, out uint pdwResult)
        {
            lock (_lock)
            {
                List<TaskResultData> results;
                if (!_results.TryGetValue(sTaskId, out results) || results.Count == 0)
                {
                    psTaskResult = new TaskResultData();
                    pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                psTaskResult = results[results.Count - 1];
            }
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// The report of the task's last run: its task, last result and the files it copied.
        /// </summary>
        public void GetLastReport(Guid sTaskId, out ReportData psReport, out uint pdwResult)
        {
            psReport = new ReportData();
            lock (_lock)
            {
                int index = FindTask(sTaskId);
                List<TaskResultData> results;
                string[] copied;
                if (index < 0 || !_results.TryGetValue(sTaskId, out results) || results.Count == 0
                    || !_lastCopied.TryGetValue(sTaskId, out copied))
                {
                    pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                    return;
                }
                StringListMapDataEntry entry = new StringListMapDataEntry();
                entry.pwszKey = "Copied";
                entry.lValues = copied;

                psReport.sReportId = Guid.NewGuid();
                psReport.sTask = _tasks[index];
                psReport.pwszSourceInformation = _tasks[index].pwszSourceInformation;
                psReport.sTaskResult = results[results.Count - 1];
                psReport.sMessages = new StringListMapDataEntry[] { entry };
            }
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// The device of a path is the mount that holds it; its mount point is the device id.
        /// </summary>
        public void GetDeviceInformation(string pwszPath, out string ppwszDeviceId, out string ppwszDeviceDescription, out ulong pullDeviceOffset, out int piDeviceFlags, out uint pdwResult)
        {
            ppwszDeviceId = null;
            ppwszDeviceDescription = null;
            pullDeviceOffset = 0;
            piDeviceFlags = 0;
            string[] mount = Exists(pwszPath) ? FindMount(pwszPath) : null;
            if (mount == null)
            {
                pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                return;
            }
            ppwszDeviceId = mount[1];
            ppwszDeviceDescription = mount[1] + " (" + mount[2] + ")";
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// The device's current root: its mount point, while it is mounted.
        /// </summary>
        public void GetDeviceName(string pwszDeviceId, ulong ullDeviceOffset, out string ppwszDeviceName, out uint pdwResult)
        {
            ppwszDeviceName = DeviceRoot(pwszDeviceId);
            pdwResult = ppwszDeviceName == null ? STATUS_OBJECT_NAME_NOT_FOUND : ERROR_SUCCESS;
        }

        /// <summary>
        /// Removable when the disk behind the mount says so in /sys/block, or when the mount lies
        /// where the desktop mounts media.
        /// </summary>
        public void IsRemovableDevice(string pwszDeviceName, out int piIsRemovable, out uint pdwResult)
        {
            piIsRemovable = 0;
            string[] mount = Exists(pwszDeviceName) ? FindMount(pwszDeviceName) : null;
            if (mount == null)
            {
                pdwResult = STATUS_OBJECT_NAME_NOT_FOUND;
                return;
            }
            if (mount[1].StartsWith("/media/") || mount[1].StartsWith("/run/media/") || IsRemovableDisk(mount[0]))
                piIsRemovable = 1;
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// Network paths (\\server\share or //server/share) need credentials; local ones do not.
        /// </summary>
        public void RequiresCredentialsForDevice(string pwszDeviceName, int iOnlyReadAccess, out int piNeedsCredentials, out uint pdwResult)
        {
            bool network = pwszDeviceName != null && (pwszDeviceName.StartsWith(@"\\") || pwszDeviceName.StartsWith("//"));
            piNeedsCredentials = network ? 1 : 0;
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// There is no sign-in here: any user name is accepted.
        /// </summary>
        public void CheckCredentialsForDevice(string pwszDeviceName, int iOnlyReadAccess, string pwszUserName, string pwszPassword, out uint pdwResult)
        {
            pdwResult = string.IsNullOrEmpty(pwszUserName) ? ERROR_ACCESS_DENIED : ERROR_SUCCESS;
        }

        /// <summary>
        /// A reversible encoding, not an encryption: Base64 of "user\npassword".
        /// </summary>
        public void CryptCredentials(string pwszUserName, string pwszPassword, out string ppwszCryptedCredentials, out uint pdwResult)
        {
            ppwszCryptedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(pwszUserName + "\n" + pwszPassword));
            pdwResult = ERROR_SUCCESS;
        }

        public void DecryptCredentials(string pwszCryptedCredentials, out string ppwszUserName, out string ppwszPassword, out uint pdwResult)
        {
            ppwszUserName = null;
            ppwszPassword = null;
            string text = null;
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(pwszCryptedCredentials ?? string.Empty));
            }
            catch (FormatException)
            {
            }
            int separator = text == null ? -1 : text.IndexOf('\n');
            if (separator < 0)
            {
                pdwResult = ERROR_INVALID_DATA;
                return;
            }
            ppwszUserName = text.Substring(0, separator);
            ppwszPassword = text.Substring(separator + 1);
            pdwResult = ERROR_SUCCESS;
        }

        public void CallbackTest(out uint pdwResult)
        {
            Raise(_StatusMessage.CommunicatedAdvice, 0, "CallbackTest");
            pdwResult = ERROR_SUCCESS;
        }

        /// <summary>
        /// Copies the task's sources into its target and, for Sync, removes from the target what
        /// this run did not write. Adds the copied files to the list.
        /// </summary>
        private static uint Run(TaskData task, List<string> copied)
        {
            Raise(_StatusMessage.ProcessingStart, 0, task.pwszSourceInformation);
            string root = DeviceRoot(task.pwszDeviceId);
            if (root == null)
                return STATUS_OBJECT_NAME_NOT_FOUND;
            string target = Path.Combine(root, LocalPath(task.pwszPathExtension ?? string.Empty).TrimStart(Path.DirectorySeparatorChar));
            if (target.Length > 1)
                target = target.TrimEnd(Path.DirectorySeparatorChar);

            // Each source file or folder with its path below the target.
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
            foreach (string criteria in task.lCriterias ?? new string[0])
            {
                if (!Collect(LocalPath(criteria), items))
                    return STATUS_OBJECT_NAME_NOT_FOUND;
            }

            HashSet<string> written = new HashSet<string>();
            Directory.CreateDirectory(target);
            for (int i = 0; i < items.Count; i++)
            {
                if (Raise(_StatusMessage.ShouldBeCanceled, 0, task.pwszSourceInformation) != 0)
                    return STATUS_REQUEST_ABORTED;

                string source = items[i].Key;
                string destination = Path.Combine(target, items[i].Value);
                if (Directory.Exists(source))
                {
                    Directory.CreateDirectory(destination);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    File.Copy(source, destination, true);
                    copied.Add(source);
                }
                for (string path = destination; path.Length > target.Length; path = Path.GetDirectoryName(path))
                    written.Add(path);
                Raise(_StatusMessage.CopyDataProgress, (uint)((i + 1) * 100 / items.Count), destination);
            }

            if (task.usInstruction == INSTRUCTION_SYNC)
                RemoveUnwritten(target, written);
            return ERROR_SUCCESS;
        }

        /// <summary>
        /// Adds what one source names: a folder with its contents under the folder's name, a file
        /// under its name, or the files matching a wildcard in the last part with their paths
        /// below that folder. False when the source does not exist.
        /// </summary>
        private static bool Collect(string source, List<KeyValuePair<string, string>> items)
        {
            string name = Path.GetFileName(source);
            if (name.IndexOfAny(new char[] { '*', '?' }) >= 0)
            {
                string folder = Path.GetDirectoryName(source);
                if (!Directory.Exists(folder))
                    return false;
                foreach (string file in Directory.GetFiles(folder, name, SearchOption.AllDirectories))
                    items.Add(new KeyValuePair<string, string>(file, Below(folder, file)));
            }
            else if (Directory.Exists(source))
            {
                string folder = source.TrimEnd(Path.DirectorySeparatorChar);
                name = Path.GetFileName(folder);
                foreach (string directory in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories))
                    items.Add(new KeyValuePair<string, string>(directory, Path.Combine(name, Below(folder, directory))));
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    items.Add(new KeyValuePair<string, string>(file, Path.Combine(name, Below(folder, file))));
            }
            else if (File.Exists(source))
            {
                items.Add(new KeyValuePair<string, string>(source, name));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the files and folders in the target that this run did not write.
        /// </summary>
        private static void RemoveUnwritten(string target, HashSet<string> written)
        {
            foreach (string file in Directory.GetFiles(target, "*", SearchOption.AllDirectories))
            {
                if (!written.Contains(file))
                {
                    Raise(_StatusMessage.SyncDeleteProgress, 0, file);
                    File.Delete(file);
                }
            }
            string[] directories = Directory.GetDirectories(target, "*", SearchOption.AllDirectories);
            // Deepest first, so a folder is empty when it is deleted.
            Array.Sort(directories, (a, b) => b.Length.CompareTo(a.Length));
            foreach (string directory in directories)
            {
                if (!written.Contains(directory))
                {
                    Raise(_StatusMessage.SyncDeleteProgress, 0, directory);
                    Directory.Delete(directory, true);
                }
            }
        }

        private static string Below(string folder, string path)
        {
            return path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Calls every subscriber with its own answer starting at 0; returns the last non-zero
        /// answer, or 0. A subscriber that throws is passed over, as a failed COM callback is.
        /// </summary>
        private static int Raise(_StatusMessage reason, uint processingStatus, string message)
        {
            _ICallbackEvent_CallbackEventHandler callback;
            lock (_lock)
            {
                callback = _callback;
            }
            int answer = 0;
            if (callback == null)
                return answer;
            foreach (_ICallbackEvent_CallbackEventHandler subscriber in callback.GetInvocationList())
            {
                int result = 0;
                try
                {
                    subscriber((uint)reason, processingStatus, message, ref result);
                }
                catch (Exception)
                {
                }
                if (result != 0)
                    answer = result;
            }
            return answer;
        }

        /// <summary>
        /// Must be called under the lock.
        /// </summary>
        private static int FindTask(Guid id)
        {
            return _tasks.FindIndex(delegate (TaskData task) { return task.sTaskId == id; });
        }

        private static _SYSTEMTIME ToSystemTime(DateTime time)
        {
            _SYSTEMTIME systemTime = new _SYSTEMTIME();
            systemTime.wYear = (ushort)time.Year;
            systemTime.wMonth = (ushort)time.Month;
            systemTime.wDayOfWeek = (ushort)time.DayOfWeek;
            systemTime.wDay = (ushort)time.Day;
            systemTime.wHour = (ushort)time.Hour;
            systemTime.wMinute = (ushort)time.Minute;
            systemTime.wSecond = (ushort)time.Second;
            systemTime.wMilliseconds = (ushort)time.Millisecond;
            return systemTime;
        }

        /// <summary>
        /// Windows backslashes become this system's separator.
        /// </summary>
        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static bool Exists(string path)
        {
            return !string.IsNullOrEmpty(path) && (File.Exists(LocalPath(path)) || Directory.Exists(LocalPath(path)));
        }

        /// <summary>
        /// The mounts of this machine, each as { device, mount point, file system type }.
        /// </summary>
        private static List<string[]> ReadMounts()
        {
            List<string[]> mounts = new List<string[]>();
            foreach (string line in File.ReadAllLines("/proc/mounts"))
            {
                string[] fields = line.Split(' ');
                if (fields.Length < 3)
                    continue;
                // Spaces and the like in names are written as octal escapes (\040).
                for (int i = 0; i < 3; i++)
                    fields[i] = Regex.Replace(fields[i], @"\\([0-7]{3})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString());
                mounts.Add(new string[] { fields[0], fields[1], fields[2] });
            }
            return mounts;
        }

        /// <summary>
        /// The mount with the longest mount point that holds the path, or null.
        /// </summary>
        private static string[] FindMount(string path)
        {
            string fullPath = Path.GetFullPath(LocalPath(path));
            string[] found = null;
            foreach (string[] mount in ReadMounts())
            {
                string point = mount[1];
                bool holds = fullPath == point || fullPath.StartsWith(point.TrimEnd('/') + "/");
                if (holds && (found == null || point.Length >= found[1].Length))
                    found = mount;
            }
            return found;
        }

        /// <summary>
        /// The mount point of the device id while it is mounted, else null.
        /// </summary>
        private static string DeviceRoot(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
                return null;
            foreach (string[] mount in ReadMounts())
            {
                if (mount[1] == deviceId)
                    return mount[1];
            }
            return null;
        }

        /// <summary>
        /// Whether the disk that holds the block device (a disk or one of its partitions) has
        /// /sys/block/disk/removable set to 1.
        /// </summary>
        private static bool IsRemovableDisk(string device)
        {
            if (!device.StartsWith("/dev/") || !Directory.Exists("/sys/block"))
                return false;
            string name = Path.GetFileName(device);
            foreach (string disk in Directory.GetFileSystemEntries("/sys/block"))
            {
                if (Path.GetFileName(disk) == name || Directory.Exists(Path.Combine(disk, name)))
                {
                    string removable = Path.Combine(disk, "removable");
                    return File.Exists(removable) && File.ReadAllText(removable).Trim() == "1";
                }
            }
            return false;
        }
    }
}
