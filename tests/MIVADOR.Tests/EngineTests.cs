/*
 * Tests MIVADOREngine.Instance against its service: saving and reading back tasks, running a copy
 * task with its results and reports, failed service calls through a substituted server, and device
 * and credential queries. NewTask builds tasks the service accepts by taking the target folder's
 * device from the service itself. The tests share the one engine instance and its stored tasks, so
 * they compare counts with values read at their start instead of fixed numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xunit;

namespace MIVADOR.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// A task that copies the given sources into the target folder, on the target's device as
        /// the service names it.
        /// </summary>
        internal static Model.Task NewTask(string name, string target, params string[] sources)
        {
            // For example, a target C:\tmp\t1 has the root C:\, the device information is asked
            // for that root and strPathExtension becomes tmp\t1; the test fails at once if the
            // service knows no device for the root.
            string root = Path.GetPathRoot(target);
            Model.Task task = new Model.Task { strName = name, enInstruction = Model.Task.Instruction.CopyInstruction, enStartEvent = Model.Task.StartEvent.SchedulingDaily };
            Assert.True(MIVADOREngine.Instance.GetDeviceInformation(root, out task.deviceInfo.strDeviceId, out task.deviceInfo.strDeviceDescription, out task.deviceInfo.ullDeviceOffset, out int flags));
            task.strPathExtension = target.Substring(root.Length);
            task.lCriterias.AddRange(sources);
            return task;
        }

        [Fact]
        public void SavedTasksAreCountedAndReadBackWithEveryField()
        {
            MIVADOREngine engine = MIVADOREngine.Instance;
            int before = engine.GetTaskCount();
            // The first task's sources are stored as given; saving doesn't need them to exist.
            Model.Task first = NewTask("first", TestFolders.Create(), "/data/a", "/data/b/*.txt");
            Model.Task second = new Model.Task
            {
                strName = "second", enInstruction = Model.Task.Instruction.SyncInstruction, strPathExtension = "backup",
                usInstructionParameter = 5, enStartEvent = Model.Task.StartEvent.SchedulingWeekly, usWeekday = 34, iSettings = 1,
                strDate = "07.03.2024", strTime = "14:05:00", lRecur = 2, lDelay = 7, strCryptedCredentials = "secret",
                lCriterias = { "/data/c" }, lPreCommands = { "pre 1", "pre 2" }, lPostCommands = { "post" }
            };
            second.deviceInfo.strDeviceId = "device";
            second.deviceInfo.strDeviceDescription = "Device";
            // An offset above 32 bits checks that the full 64-bit value survives the round trip.
            second.deviceInfo.ullDeviceOffset = 1UL << 40;

            engine.SaveTask(first);
            engine.SaveTask(second);

            Assert.Equal(before + 2, engine.GetTaskCount());
            // SaveTask fills strSourceInformation, and it differs between the two tasks.
            Assert.False(string.IsNullOrEmpty(second.strSourceInformation));
            Assert.NotEqual(first.strSourceInformation, second.strSourceInformation);
            // Reads at index before + 1, which relies on saved tasks being appended in save order.
            Assert.True(engine.GetTask(before + 1, out Model.Task read));
            // Every public value-type and string field is compared by reflection, so a field added
            // to Model.Task is checked without changing the test; the lists are compared
            // separately below.
            foreach (var field in typeof(Model.Task).GetFields().Where(f => f.FieldType.IsValueType || f.FieldType == typeof(string)))
                Assert.Equal(field.GetValue(second), field.GetValue(read));
            foreach (var field in typeof(Model.Task.DeviceInformation).GetFields())
                Assert.Equal(field.GetValue(second.deviceInfo), field.GetValue(read.deviceInfo));
            Assert.Equal(second.lCriterias, read.lCriterias);
            Assert.Equal(second.lPreCommands, read.lPreCommands);
            Assert.Equal(second.lPostCommands, read.lPostCommands);
        }

        [Fact]
        public async Task RunCopiesTheSourcesAndKeepsItsResultUntilCleared()
        {
            MIVADOREngine engine = MIVADOREngine.Instance;
            string source = TestFolders.Create();
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            string target = TestFolders.Create();
            // With the source given as a folder path ending in a separator, the file is expected
            // under the source folder's own name inside the target.
            Model.Task task = NewTask("run", target, source + Path.DirectorySeparatorChar);
            engine.SaveTask(task);

            Assert.Equal(0u, await engine.RunTask(task));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, Path.GetFileName(source), "a.txt")));

            // One run gives one result, code 0 and stamped this year; the last result and the last
            // report agree with it.
            calvalix.TaskResultData[] results = await engine.GetTaskResultsAsync(task.sTaskId);
            Assert.Single(results);
            Assert.Equal(0u, results[0].dwResult);
            Assert.Equal(DateTime.Today.Year, results[0].sTimeStamp.wYear);
            Assert.True(engine.GetLastTaskResult(task.sTaskId, out calvalix.TaskResultData last));
            Assert.Equal(results[0].sTimeStamp, last.sTimeStamp);
            Assert.True(engine.GetLastReport(task.sTaskId, out calvalix.ReportData report));
            Assert.Equal(task.sTaskId, report.sTask.sTaskId);

            // Clearing reports leaves no results, and deleting the task lowers the count by one.
            engine.ClearReports(task);
            Assert.Empty(await engine.GetTaskResultsAsync(task.sTaskId));

            int count = engine.GetTaskCount();
            engine.DeleteTask(task);
            Assert.Equal(count - 1, engine.GetTaskCount());
        }

        /// <summary>
        /// The service refuses to save, and reading a task breaks off as a lost connection does.
        /// </summary>
        public class RefusingServer : EngineService.EngineServer, calvalix.MIVADOREngine
        {
            /// <summary>
            /// The class lists the interface again and declares these methods with new, so calls
            /// through calvalix.MIVADOREngine reach them instead of the base server's.
            /// </summary>
            public new void GetTask(int iIndex, out calvalix.TaskData psTask, out uint pdwResult)
            {
                // The engine has to catch this exception and return false from GetTask, or the
                // test fails.
                throw new COMException("The RPC server is unavailable.", unchecked((int)0x800706BA));
            }

            public new void SaveTask(ref calvalix.TaskData psTask, out string ppwszSourceInformation, out uint pdwResult)
            {
                ppwszSourceInformation = null;
                // A nonzero result with no source information; SaveTaskAsync must report it as
                // false.
                pdwResult = 5;
            }
        }

        [Fact]
        public async Task FailedServiceCallsAreNotTakenForSuccess()
        {
            MIVADOREngine engine = MIVADOREngine.Instance;
            Model.Task loaded = NewTask("loaded", TestFolders.Create(), "/data/a");
            loaded.strSourceInformation = "loaded before";
            // The engine takes its server type from this variable, by assembly-qualified name,
            // when it restarts; the previous value is kept to be put back.
            string server = Environment.GetEnvironmentVariable("MIVADOR_ENGINE_SERVER");
            Environment.SetEnvironmentVariable("MIVADOR_ENGINE_SERVER", typeof(RefusingServer).AssemblyQualifiedName);
            try
            {
                engine.Restart();
                Assert.False(engine.GetTask(0, out Model.Task read));
                Assert.False(await engine.SaveTaskAsync(loaded));
            }
            finally
            {
                // Restores the earlier value, which removes the variable if it was unset, and
                // restarts so later tests use the usual server again.
                Environment.SetEnvironmentVariable("MIVADOR_ENGINE_SERVER", server);
                engine.Restart();
            }
        }

        [Fact]
        public async Task DevicesAndCredentialsAreAskedOfTheService()
        {
            MIVADOREngine engine = MIVADOREngine.Instance;
            string folder = TestFolders.Create();

            // The device name the service gives for the folder's device is a prefix of the folder
            // path; a missing path has no device information and is not plugged in.
            Model.Task.DeviceInformation device = await engine.GetDeviceInformationAsync(folder);
            Assert.NotNull(device);
            Assert.StartsWith(await engine.GetDeviceNameAsync(device.strDeviceId, device.ullDeviceOffset, default(System.Threading.CancellationToken)), folder);
            Assert.Null(await engine.GetDeviceInformationAsync(Path.Combine(folder, "missing")));
            Model.Task.HotPlugDeviceInfo missing = await engine.IsRemovableDeviceAsync(Path.Combine(folder, "missing"));
            Assert.False(missing.IsPluggedIn);

            // A UNC share needs credentials and a local folder doesn't; a check with a user name
            // and password passes, and one with empty values fails.
            Assert.True(engine.CredentialsRequiredForThisDevice(@"\\server\share", (int)MIVADOREngine.TRUE));
            Assert.False(engine.CredentialsRequiredForThisDevice(folder, (int)MIVADOREngine.TRUE));
            Assert.True(engine.CheckCredentialsForThisDevice(@"\\server\share", (int)MIVADOREngine.TRUE, "user", "pass word"));
            Assert.False(engine.CheckCredentialsForThisDevice(@"\\server\share", (int)MIVADOREngine.TRUE, "", ""));
            // Crypting and decrypting round-trip the values, keeping the space inside the
            // password.
            engine.CryptCredentials("user", "pass word", out string crypted);
            Assert.NotEqual("", crypted);
            engine.DecryptCredentials(crypted, out string user, out string password);
            Assert.Equal("user", user);
            Assert.Equal("pass word", password);
        }
    }
}
