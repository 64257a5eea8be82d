using System;
using System.Collections.Generic;

namespace MIVADOR.Model
{
    /// <summary>
    /// One backup task as the service stores it: what to copy (lCriterias), where to (deviceInfo
    /// and strPathExtension), how (enInstruction) and when (enStartEvent and the schedule).
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Values equal those of TaskDescription.EInstruction.
        /// </summary>
        public enum Instruction
        {
            NoInstruction = 0,
            CopyInstruction,
            AddInstruction,
            SyncInstruction
        }

        /// <summary>
        /// Bits of usInstructionParameter.
        /// </summary>
        public enum InstructionParameters : ushort
        {
            ParameterComputerName = 1,
            ParameterUseSubFolder = 2,
            ParameterDriveLetter = 4
        }

        public enum StartEvent
        {
            UnknownStartEvent = 0,
            SchedulingOnce,
            PlugInEvent,
            SchedulingDaily,
            DataChangeEvent,
            SchedulingWeekly,
            NetShareEvent
        }

        /// <summary>
        /// Bits of usWeekday.
        /// </summary>
        public enum Weekday : ushort
        {
            Weekday_Sunday = 1,
            Weekday_Monday = 2,
            Weekday_Tuesday = 4,
            Weekday_Wednesday = 8,
            Weekday_Thursday = 16,
            Weekday_Friday = 32,
            Weekday_Saturday = 64
        }

        /// <summary>
        /// Bits of iSettings.
        /// </summary>
        public enum TaskSettings
        {
            StartWhenAvailable = 1
        }

        /// <summary>
        /// The target device as the service identifies it.
        /// </summary>
        public class DeviceInformation
        {
            /// <summary>
            /// The bits the service reports for the device.
            /// </summary>
            [Flags]
            public enum DeviceFlags
            {
            }

            public string strDeviceId;
            public string strDeviceDescription;
            public ulong ullDeviceOffset;
            public DeviceFlags iDeviceFlags;
        }

        public class HotPlugDeviceInfo
        {
            public bool IsRemoveable { get; set; }
            public bool IsPluggedIn { get; set; }
        }

        public Guid sTaskId = Guid.NewGuid();
        public string strName;
        public Instruction enInstruction;
        public DeviceInformation deviceInfo = new DeviceInformation();
        public string strPathExtension;
        public string strSourceInformation;
        public ushort usInstructionParameter;
        public StartEvent enStartEvent;
        public ushort usWeekday;
        public int iSettings;
        public string strDate;
        public string strTime;
        public long lRecur;
        public long lDelay;
        public string strCryptedCredentials;
        public List<string> lCriterias = new List<string>();
        public List<string> lPreCommands = new List<string>();
        public List<string> lPostCommands = new List<string>();

        /// <summary>
        /// The checks of TaskDescription's validity, made on the model: sources without an empty
        /// one, a known target device, an instruction, and a trigger (weekly needs a day).
        /// </summary>
        public bool IsValid()
        {
            return lCriterias.Count > 0 && lCriterias.TrueForAll(criteria => !string.IsNullOrEmpty(criteria))
                && !string.IsNullOrEmpty(deviceInfo.strDeviceId)
                && enInstruction != Instruction.NoInstruction
                && enStartEvent != StartEvent.UnknownStartEvent
                && (enStartEvent != StartEvent.SchedulingWeekly || usWeekday != 0);
        }
    }
}
