/*
 * Drives TaskDescription, the editable form of a task, through its asynchronous validity checks
 * and its conversion back into a Model.Task. Each edit starts a new check, so ValidWhenSettled
 * waits until no newer check replaces the one awaited. The first test fills sources, target,
 * instruction and trigger one by one and watches the four detail results turn true. The second
 * loads a saved task, edits it and checks how CreateModelAsync writes device, path, parameters,
 * weekday, pre-commands and start-event fields back into that same task.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MIVADOR.ViewModel;
using Xunit;

namespace MIVADOR.Tests
{
    public class TaskDescriptionTests
    {
        /// <summary>
        /// Waits until the newest validity check has ended and no newer one was started.
        /// </summary>
        private static async Task<bool> ValidWhenSettled(TaskDescription description)
        {
            while (true)
            {
                // The current check is captured before awaiting, so a later comparison can tell
                // whether an edit replaced it.
                Task<bool> valid = description.Valid.ResultAsync;
                bool result = await valid;
                // The pause gives a change raised during the await time to start its own check.
                await Task.Delay(50);
                // An unchanged task reference means no newer check began. Otherwise the loop waits
                // for the replacement.
                if (valid == description.Valid.ResultAsync)
                    return result;
            }
        }

        private static bool[] Details(TaskDescription description)
        {
            // The order used by the assertions is sources, target, instruction, trigger.
            return description.ValidDetail.Select(detail => detail.Result).ToArray();
        }

        [Fact]
        public async Task ValidityNeedsSourcesTargetInstructionAndTrigger()
        {
            string source = TestFolders.Create();
            // With no task to load, all four parts start invalid.
            TaskDescription description = new TaskDescription(null, null);
            Assert.False(await ValidWhenSettled(description));
            Assert.Equal(new[] { false, false, false, false }, Details(description));

            Criteria criteria = new Criteria(source);
            description.Criterias.Add(criteria);
            // Awaiting the path evaluation lets the source detail reflect the real folder before
            // validity is read.
            await criteria.EvaluatingPathInfo.ResultAsync;
            description.Instruction = TaskDescription.EInstruction.SyncInstruction;
            description.StartEvent = TaskDescription.EStartEvent.SchedulingWeekly;
            description.DestinationPath = Path.Combine("Q:", "unknown");
            // The target check is asynchronous. Awaiting it before reading validity keeps the
            // result from being stale.
            await description.Destination.ResultAsync;
            Assert.False(await ValidWhenSettled(description));
            Assert.Equal(new[] { true, false, true, false }, Details(description));

            // A weekly start stays invalid until at least one weekday is chosen. Fixing it and the
            // target turns every detail true.
            description.TriggerFriday = true;
            description.DestinationPath = TestFolders.Create();
            await description.Destination.ResultAsync;
            Assert.True(await ValidWhenSettled(description));
            Assert.Equal(new[] { true, true, true, true }, Details(description));

            // A single source with an empty path makes the sources detail false, even though the
            // others are valid.
            description.Criterias.Add(new Criteria(""));
            Assert.False(await ValidWhenSettled(description));
            Assert.False(description.ValidDetail[0].Result);
        }

        [Fact]
        public async Task ModelIsCreatedFromTheEditedTask()
        {
            string target = TestFolders.Create();
            Model.Task saved = EngineTests.NewTask("saved", target, "/data/a");
            saved.usInstructionParameter = 1;
            saved.usWeekday = 2;
            // Loading a saved task rebuilds DestinationPath from the task's stored device and
            // path, as the next assertion shows.
            TaskDescription description = new TaskDescription(null, saved);
            await description.Destination.ResultAsync;
            Assert.Equal(target, description.DestinationPath);

            string newTarget = TestFolders.Create();
            description.DestinationPath = newTarget;
            await description.Destination.ResultAsync;

            description.AddComputerName = false;
            description.AddDriveLetter = true;
            description.PreCommand = "first\r\n\r\nsecond\r\n";
            description.StartEvent = TaskDescription.EStartEvent.SchedulingDaily;
            Model.Task daily = await description.CreateModelAsync();
            // CreateModelAsync fills the task it was given rather than creating a new one.
            Assert.Same(saved, daily);
            Assert.True(MIVADOREngine.Instance.GetDeviceInformation(Path.GetPathRoot(newTarget), out string deviceId, out string deviceDescription, out ulong offset, out int flags));
            Assert.Equal(deviceId, daily.deviceInfo.strDeviceId);
            // The path extension is the target without its root. For example, a target such as
            // C:\tmp\x is stored as tmp\x.
            Assert.Equal(newTarget.Substring(Path.GetPathRoot(newTarget).Length), daily.strPathExtension);
            // The parameter is rebuilt from the edited flags rather than kept from the saved task:
            // 1 becomes 6 here.
            Assert.Equal(6, daily.usInstructionParameter);
            // A daily start clears the weekday. Switching back to weekly below restores the saved
            // value 2.
            Assert.Equal(0, daily.usWeekday);
            // The pre-command text is split into lines, and empty lines are dropped.
            Assert.Equal(new[] { "first", "second" }, daily.lPreCommands);
            Assert.Equal(new[] { "/data/a" }, daily.lCriterias);

            description.StartEvent = TaskDescription.EStartEvent.SchedulingWeekly;
            Assert.Equal(2, (await description.CreateModelAsync()).usWeekday);

            description.StartEvent = TaskDescription.EStartEvent.NetShareEvent;
            description.NetTriggerFrequency = 2;
            Model.Task netShare = await description.CreateModelAsync();
            Assert.Equal(Model.Task.StartEvent.NetShareEvent, netShare.enStartEvent);
            // A net-share frequency of 2 yields a delay of 5, and the date is cleared.
            Assert.Equal(5, netShare.lDelay);
            Assert.Equal("", netShare.strDate);

            // A source loaded with the task revalidates when its path is edited.
            description.Criterias[0].Path = "";
            Assert.False(await ValidWhenSettled(description));
            Assert.False(description.ValidDetail[0].Result);
        }
    }
}
