/*
 * Holds the editable form of one task and turns it back into a Model.Task. The constructor copies
 * the model into backing fields, starts an async evaluation of the destination, and attaches
 * handlers. From then on, property changes, criteria edits and destination results each rerun
 * CheckValidity, which refreshes Valid and its four ValidDetail parts. Save first awaits Valid,
 * then calls CreateModelAsync, which writes the current values into the model instance held since
 * construction and hands it to the engine. Weekday and settings bits are kept in bitmasks beside
 * their boolean properties so the model can be written back without rebuilding them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using calvalix;
using MIVADOR.Model;
using MIVADOR.Resources;
using MIVADOR.ViewModel.Commands;
using MIVADOR.ViewModel.Converters;
using WPFFramework;

namespace MIVADOR.ViewModel
{
    public class TaskDescription : ModelBase
    {
        #region Enums
        /// <summary>
        /// The constructor and CreateModelAsync cast this enum to and from Model.Task.Instruction
        /// by number, so its values must keep the same order as that enum.
        /// </summary>
        public enum EInstruction
        {
            NoInstruction = 0,
            CopyInstruction,
            AddInstruction,
            SyncInstruction
        }

        /// <summary>
        /// Mapped to and from the model through ModelConverter rather than by cast;
        /// UnknownStartEvent always fails the trigger check in HasTrigger.
        /// </summary>
        public enum EStartEvent
        {
           UnknownStartEvent = -1,
           SchedulingOnce,
           PlugInEvent,
           SchedulingDaily,
           DataChangeEvent,
           SchedulingWeekly,
           NetShareEvent
        }

        public enum ESettings
        {
            NoTaskSettings = 0,
            StartWhenAvailable  = 1
        }

        #endregion
        // Members
        private readonly TaskStatus _taskStatus;

        /// <summary>
        /// One shared entry that SaveAsync pushes onto and removes from the task status by
        /// reference around each save.
        /// </summary>
        private readonly LogEntry _saveStatus = new LogEntry { EntryType = LogEntry.LogEntryType.Status, IsAlwaysNow = true, Message = Strings.IDS_TASK_STATUS_SAVING };

        public TaskStatus TaskStatus
        {
            get { return _taskStatus; }
        }

        #region Property "Name"

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _name, value);
            }
        }

        #endregion //Property "Name"


        #region Property "Criterias"

        private readonly ObservableCollection<Criteria> _criterias = new ObservableCollection<Criteria>();

        public ObservableCollection<Criteria> Criterias
        {
            get { return _criterias; }
        }
        #endregion //Property "Criterias"

        #region Property "Instruction"

        private EInstruction _instruction;

        public EInstruction Instruction
        {
            get { return _instruction; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _instruction, value); 
            }
        }
        #endregion //Property "Instruction"

        #region Property "Destination"
        /// <summary>
        /// Starts with a null result; it is replaced by the constructor's evaluation and again by
        /// each DestinationPath assignment.
        /// </summary>
        private readonly ObservableTask<DestinationInfo> _evaluatingDestination = new ObservableTask<DestinationInfo>(null) { DebugTag = "Destination" };
        public ObservableTask<DestinationInfo> Destination { get { return _evaluatingDestination; } }

        /// <summary>
        /// Holds the full path as typed or as reported back by a finished destination evaluation.
        /// </summary>
        private string _destinationFullPath;
        public string DestinationPath
        {
            get { return _destinationFullPath; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _destinationFullPath, value);
                // Each set starts a fresh evaluation from the path alone, with no stored
                // credentials, and replaces the pending one. Validity is rechecked when
                // ResultChanged reports the new result.
                _evaluatingDestination.ResultAsync = new DestinationInfo()
                                                     .EvaluateFrom(
                                                                  _destinationFullPath,
                                                                  _evaluatingDestination.NewCancelToken
                                                                  );
            }
        }
        #endregion //Property "Destination"

        #region Property "IsNewInvalidTask"

        /// <summary>
        /// True only when the constructor got no model; SaveAsync clears it once the engine call
        /// returns.
        /// </summary>
        private bool _isNewInvalidTask;

        public bool IsNewInvalidTask
        {
            get { return _isNewInvalidTask; }
        }
        #endregion //Property "IsNewInvalidTask"

        #region Property "StartEvent"

        private EStartEvent _startEvent;

        public EStartEvent StartEvent
        {
            get { return _startEvent; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _startEvent, value); 
            }
        }
        #endregion //Property "StartEvent"

        #region Property "StartTime"
        private DateTime _startTime;

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _startTime, value);
            }
        }
        #endregion //Property "StartTime"

        #region Property "StartTimeDelay"
        /// <summary>
        /// Used only for DataChangeEvent; the constructor overwrites this default of 1 from lDelay
        /// only for that event.
        /// </summary>
        private long _startTimeDelay = 1;

        public long StartTimeDelay
        {
            get { return _startTimeDelay; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _startTimeDelay, value);
            }
        }
        #endregion //Property "StartTimeDelay"

        #region Property "NetTriggerFrequency"
        /// <summary>
        /// Used only for NetShareEvent; CreateModelAsync never writes less than 5.
        /// </summary>
        private long _triggerFrequency = 5;

        public long NetTriggerFrequency
        {
            get { return _triggerFrequency; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerFrequency, value);
            }
        }
        #endregion //Property "NetTriggerFrequency"

        #region Property "TriggerMonday", "TriggerTuesday", "TriggerWednesday", "TriggerThursday", "TriggerFriday", "TriggerSaturday", "TriggerSunday"
        /// <summary>
        /// Bitmask of Model.Task.Weekday flags kept in step with the seven booleans below.
        /// HasTrigger tests it for weekly schedules, and CreateModelAsync writes it to the model.
        /// </summary>
        private ushort _usWeekday;

        public bool TriggerMonday
        {
            get { return _triggerMonday; }
            set
            {
                // Updates the mask before SetProperty, so the validity run triggered by the change
                // already sees the new weekday bit.
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Monday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerMonday, value);
            }
        }
        private bool _triggerMonday;

        public bool TriggerTuesday
        {
            get { return _triggerTuesday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Tuesday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerTuesday, value);
            }
        }
        private bool _triggerTuesday;

        public bool TriggerWednesday
        {
            get { return _triggerWednesday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Wednesday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerWednesday, value);
            }
        }
        private bool _triggerWednesday;

        public bool TriggerThursday
        {
            get { return _triggerThursday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Thursday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerThursday, value);
            }
        }
        private bool _triggerThursday;

        public bool TriggerFriday
        {
            get { return _triggerFriday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Friday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerFriday, value);
            }
        }
        private bool _triggerFriday;

        public bool TriggerSaturday
        {
            get { return _triggerSaturday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Saturday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerSaturday, value);
            }
        }
        private bool _triggerSaturday;

        public bool TriggerSunday
        {
            get { return _triggerSunday; }
            set
            {
                SetWeekdayFlag(ref _usWeekday, value, Model.Task.Weekday.Weekday_Sunday);

                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _triggerSunday, value);
            }
        }
        private bool _triggerSunday;

        /// <summary>
        /// Sets the given bit when enable is true and clears only that bit otherwise, leaving other
        /// days as they were. For example, enabling Friday on a mask holding Monday keeps both bits
        /// set.
        /// </summary>
        public void SetWeekdayFlag(ref ushort usWeekday, bool enable, Model.Task.Weekday weekday)
        {
            if (enable)
            {
                usWeekday |= (ushort)weekday;
                return;
            }


            // now disable
            usWeekday &= (ushort)~weekday;
        }
        #endregion //Property "TriggerMonday", "TriggerTuesday", "TriggerWednesday", "TriggerThursday", "TriggerFriday", "TriggerSaturday", "TriggerSunday"

        #region Property "Recurring"
        private int _recurring;

        public int Recurring
        {
            // Values below 1 read back as 1, for example 0 or -3 give 1, while the stored field
            // keeps what was set.
            get { return _recurring < 1 ? 1 : _recurring; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _recurring, value);
            }
        }
        #endregion //Property "Recurring"

        #region Property "AddDriveLetter"
        private bool _addDriveLetter;

        public bool AddDriveLetter
        {
            get { return _addDriveLetter; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _addDriveLetter, value);
            }
        }
        #endregion //Property "AddDriveLetter"

        #region Property "AddComputerName"
        private bool _addComputerName;

        public bool AddComputerName
        {
            get { return _addComputerName; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _addComputerName, value);
            }
        }
        #endregion //Property "AddComputerName"

        #region Property "StartWhenAvailable"
        /// <summary>
        /// Settings bitmask loaded from the model; bits other than StartWhenAvailable pass through
        /// unchanged to CreateModelAsync.
        /// </summary>
        private int _iSettings;

        private bool _settingsStartWhenAvailable;

        public bool StartWhenAvailable
        {
            get { return _settingsStartWhenAvailable; }
            // SetSettings runs before SetProperty so the mask is already updated when the change
            // notification fires.
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetSettings(ref _iSettings, value, Model.Task.TaskSettings.StartWhenAvailable);
                SetProperty(ref _settingsStartWhenAvailable, value);
            }
        }
        #endregion //Property "StartWhenAvailable"

        #region Property "PreCommand"
        private string _preCommand;

        public string PreCommand
        {
            get { return _preCommand; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _preCommand, value);
            }
        }
        #endregion //Property "PreCommand"

        #region Property "PostCommand"
        private string _postCommand;

        public string PostCommand
        {
            get { return _postCommand; }
            set
            {
                // Changes are validated after the value is changed (PropertyChanged)
                SetProperty(ref _postCommand, value);
            }
        }
        #endregion //Property "PostCommand"

        #region Property "SourceInformationAvailable"

        /// <summary>
        /// Set once in the constructor to whether the model carries non-empty source information.
        /// </summary>
        private readonly ObservableTask<bool> _sourceInformationAvailable = new ObservableTask<bool> { DebugTag = "SourceInfoAvailable" };

        #endregion //Property "SourceInformationAvailable"

        #region Property "HistoryText"

        /// <summary>
        /// Filled by the ResultFunction assigned in the constructor; ClearHistory sets it to empty
        /// directly.
        /// </summary>
        private readonly ObservableTask<string> _gettingHistoryText = new ObservableTask<string> { DebugTag = "HistoryText" };

        public ObservableTask<string> HistoryText
        {
            get
            {
                return _gettingHistoryText;
            }
        }

        #endregion //Property "HistoryText"

        #region Property "ValidDetail"

        /// <summary>
        /// Index 0 is criteria, 1 destination, 2 instruction and 3 trigger, as set in
        /// CheckValidity; each starts false.
        /// </summary>
        private readonly ObservableTask<bool>[] _validDetailTasks =
            {
            new ObservableTask<bool>(false) { DebugTag = "ValidDetail_0" },
            new ObservableTask<bool>(false) { DebugTag = "ValidDetail_1" },
            new ObservableTask<bool>(false) { DebugTag = "ValidDetail_2" },
            new ObservableTask<bool>(false) { DebugTag = "ValidDetail_3" }
        };

        public ObservableTask<bool>[] ValidDetail
        {
            get { return _validDetailTasks; }
        }
        #endregion //Property "ValidDetail"

        #region Property "Valid"

        private readonly ObservableTask<bool> _isValidTask = new ObservableTask<bool> { DebugTag = "IsValid" };
        public ObservableTask<bool> Valid
        {
            get { return _isValidTask; }
        }

        #endregion //Property "Valid"

        #region Constructor
        /// <summary>
        /// Fields are written directly rather than through the setters, so no change notification
        /// or validation fires while loading. Validation runs once at the end, after every handler
        /// is attached.
        /// </summary>
        public TaskDescription(
            TaskStatus taskStatus,
            Model.Task model
            )
        {
            _taskStatus = taskStatus;

            // A null model gives a blank task that is marked as new.
            if (model == null)
            {
                _isNewInvalidTask = true;
                model = new Model.Task();
            }

            _model = model;
            // A null or empty model name becomes string.Empty.
            _name = string.IsNullOrEmpty(model.strName) ? string.Empty : model.strName;

            _criterias.Clear();
            foreach (var criteria in model.lCriterias)
                _criterias.Add(new Criteria(criteria)); // bulk

            // Unlike the DestinationPath setter, this evaluation starts from the model's device
            // info and crypted credentials as well as the path extension.
            _evaluatingDestination.ResultAsync = new DestinationInfo(model.deviceInfo)
                .EvaluateFrom(
                    model.strPathExtension,
                    model.strCryptedCredentials,
                    _evaluatingDestination.NewCancelToken
                );
            
            // Numeric cast; see EInstruction.
            _instruction = (EInstruction)model.enInstruction;
            _startEvent = ModelConverter.StartEventToViewModel(model.enStartEvent);
            // The model keeps one lDelay value whose meaning depends on the event. For other
            // events the defaults of 1 and 5 stay in place.
            if (_startEvent == EStartEvent.DataChangeEvent)
            {
                _startTimeDelay = model.lDelay;
            }
            else if(_startEvent == EStartEvent.NetShareEvent)
            {
                _triggerFrequency = model.lDelay;
            }
            // Built from the model's separate date and time strings.
            _startTime = ModelConverter.StartTimeToViewModel(model.strDate, model.strTime);
            _recurring = (int)model.lRecur;

            // The mask and all seven booleans come from the same model value, so they start in
            // step.
            _usWeekday = model.usWeekday;
            _triggerSunday    = !(0 == ((ushort)Model.Task.Weekday.Weekday_Sunday    & model.usWeekday));
            _triggerMonday    = !(0 == ((ushort)Model.Task.Weekday.Weekday_Monday    & model.usWeekday));
            _triggerTuesday   = !(0 == ((ushort)Model.Task.Weekday.Weekday_Tuesday   & model.usWeekday));
            _triggerWednesday = !(0 == ((ushort)Model.Task.Weekday.Weekday_Wednesday & model.usWeekday));
            _triggerThursday  = !(0 == ((ushort)Model.Task.Weekday.Weekday_Thursday  & model.usWeekday));
            _triggerFriday    = !(0 == ((ushort)Model.Task.Weekday.Weekday_Friday    & model.usWeekday));
            _triggerSaturday  = !(0 == ((ushort)Model.Task.Weekday.Weekday_Saturday  & model.usWeekday));

            // Keeps the full settings mask and reads only the StartWhenAvailable bit out of it.
            _iSettings = model.iSettings;
            _settingsStartWhenAvailable = !(0 == ((int)Model.Task.TaskSettings.StartWhenAvailable & model.iSettings));

            // PARAMETER 1
            _addComputerName = 0 != ((ushort)Model.Task.InstructionParameters.ParameterComputerName & model.usInstructionParameter);
            // These two bits are read here and written back in the TaskParameter region of
            // CreateModelAsync.
            _addDriveLetter = 0 != ((ushort)Model.Task.InstructionParameters.ParameterDriveLetter & model.usInstructionParameter);
            // Each command is followed by CRLF, so ["a","b"] becomes "a\r\nb\r\n" and an empty
            // list becomes "". CreateModelAsync splits on CRLF and drops empty entries, giving
            // ["a","b"] again.
            _preCommand = model.lPreCommands.Aggregate(string.Empty, (current, next) => current + next + "\r\n");
            _postCommand = model.lPostCommands.Aggregate(string.Empty, (current, next) => current + next + "\r\n");

            // validate
            _sourceInformationAvailable.Result = !string.IsNullOrEmpty(model.strSourceInformation);

            // Removes criteria from _criterias itself, so each removal raises CollectionChanged
            // and reruns validation.
            _removeCriteriaCommand = new RemoveCommand<Criteria>(_criterias);

            // Any other property change reruns the whole check. Changes named Valid, ValidDetail
            // or Name do not, so Valid updating itself never starts another check.
            PropertyChanged += (object s, PropertyChangedEventArgs e) =>
                {
                    if(e.PropertyName != "Valid"
                        && e.PropertyName != "ValidDetail"
                        && e.PropertyName != "Name")
                        Valid.ResultAsync = CheckValidity();
                };
            
            // Runs whenever a destination evaluation delivers its result. A non-null result gets
            // its own change handler, so later edits inside it are rechecked as well.
            _evaluatingDestination.ResultChanged += (object s, DestinationInfo e) =>
                {
                    if (e != null)
                    {
                        e.PropertyChanged += (object si, PropertyChangedEventArgs ei) => Valid.ResultAsync = CheckValidity();
                        // Written to the backing field rather than the setter, because the setter
                        // would start yet another evaluation; the notification is raised by hand
                        // instead.
                        _destinationFullPath = e.FullPath;
                        OnPropertyChanged("DestinationPath");
                    }
                    Valid.ResultAsync = CheckValidity();
                };

            // Computed on demand: fetches the engine's results for this task's id and turns each
            // one into a log entry.
            _gettingHistoryText.ResultFunction = async () =>
                {
                    var results = await MIVADOREngine.Instance.GetTaskResultsAsync(_model.sTaskId, _gettingHistoryText, 0, 0);
                    var coll = new Collection<LogEntry>();
                    for (var index = 0; index < results.Length; index++)
                    {
                        var entry = LogEntry.CreateLogEntryFromResult(results[index]);
                        // Only the last result is checked for the code 0xC0000240. When it
                        // matches, that entry becomes an information entry carrying the message
                        // from ErrorCodes.
                        if (index == results.Length - 1
                            && results[index].dwResult == 0xC0000240)
                        {
                            entry.EntryType = LogEntry.LogEntryType.Information;
                            entry.Message = ErrorCodes.IDS_ERROR_C0000240_2;
                        }
                        coll.Add(entry);
                    }

                    // Each entry's Text is followed by CRLF; no results give "".
                    return coll.Aggregate(string.Empty, (current, next) => current + next.Text + "\r\n");
                };
            // Newly added criteria get a recheck handler; every add, remove or reset also triggers
            // one recheck right away.
            _criterias.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                if (args.NewItems != null)
                    foreach (Criteria criteria in args.NewItems)
                        criteria.PropertyChanged += (object s, PropertyChangedEventArgs e) => Valid.ResultAsync = CheckValidity();

                // Runs for removals too, so deleting the last criterion turns detail 0 false.
                Valid.ResultAsync = CheckValidity();
            };
            // The criteria loaded from the model above get the same handler.
            foreach (Criteria criteria in _criterias)
                criteria.PropertyChanged += (object s, PropertyChangedEventArgs e) => Valid.ResultAsync = CheckValidity();

            // call at the end, since some validation depend on values, that are not set when constructor don't have ended
            Valid.ResultAsync = CheckValidity();
        }
        #endregion //Constructor

        #region Functions using Properties
        /// <summary>
        /// Details 0 and 2 are computed at once; 1 and 3 are started as tasks. The awaits run in
        /// order and stop at the first false, but tasks 1 and 3 still finish and update their own
        /// details. With one criterion whose Path is empty, detail 0 is false and the result is
        /// false whatever the others give.
        /// </summary>
        private async Task<bool> CheckValidity()
        {
            // now do the individual tests
            ValidDetail[0].Result = Criterias.Count > 0 && Criterias.Aggregate(true, (current, next) => current && !String.IsNullOrEmpty(next.Path));
            // Aggregate over an empty list yields true, hence the separate Count check.
            ValidDetail[2].Result = Instruction != EInstruction.NoInstruction;

            // Both are assigned before any await, so all four details get refreshed on every run.
            ValidDetail[1].ResultAsync = HasDestinationAsync();
            ValidDetail[3].ResultAsync = HasTrigger();

            return (
                        await ValidDetail[0].ResultAsync &&
                        await ValidDetail[1].ResultAsync &&
                        await ValidDetail[2].ResultAsync &&
                        await ValidDetail[3].ResultAsync
                   );
        }

        /// <summary>
        /// Valid only when the current evaluation gives a non-null DestinationInfo whose IsValid is
        /// true.
        /// </summary>
        private async Task<bool> HasDestinationAsync()
        {
            var destinationInfo = await _evaluatingDestination.ResultAsync;
            return destinationInfo != null && destinationInfo.IsValid;
        }

        /// <summary>
        /// Weekly schedules need at least one weekday bit, and plug-in triggers need a removable
        /// destination device. Every other known event passes.
        /// </summary>
        private async Task<bool> HasTrigger()
        {
            // Captures the pending evaluation before the checks, so the plug-in case awaits the
            // destination that was current when the check began.
            var evaluatingDestination = _evaluatingDestination.ResultAsync;
            if (StartEvent == EStartEvent.UnknownStartEvent)
                return false;
            if (StartEvent == EStartEvent.SchedulingWeekly
                &&  _usWeekday == 0)
            {
                return false;
            }
            if (StartEvent == EStartEvent.PlugInEvent)
            {
                var destinationInfo = await evaluatingDestination;
                return destinationInfo != null && destinationInfo.PluggableDeviceInfo.IsRemoveable;
            }

            return true;
        }
        #endregion //Functions using Properties

        #region Member "_model"
        /// <summary>
        /// The same instance is kept from the constructor and written over by each CreateModelAsync
        /// call.
        /// </summary>
        private Model.Task _model;

        /// <summary>
        /// Same pattern as SetWeekdayFlag for the int settings mask. Enabling a flag ORs it in, and
        /// disabling ANDs with its complement, so only that bit changes.
        /// </summary>
        public void SetSettings(ref int iSettings, bool enable, Model.Task.TaskSettings settings)
        {
            if (enable)
            {
                iSettings = ((int)settings) | iSettings;
                return;
            }

            
            // now disable
            iSettings = (~((int)settings)) & iSettings;
        }

        /// <summary>
        /// Name is written before the destination is awaited, so a null destination returns null
        /// but leaves the new name in the model. Every other field is written only when a
        /// destination exists.
        /// </summary>
        public async Task<Model.Task> CreateModelAsync()
        {
            _model.strName = Name;

            // Waits for the current evaluation, including one started by a late DestinationPath
            // change.
            var destinationInfo = await _evaluatingDestination.ResultAsync;
            if (destinationInfo == null)
                return null;
            
            // Device, extension path and credentials all come from the same evaluated destination.
            _model.deviceInfo = destinationInfo.Model;
            _model.strPathExtension = destinationInfo.ExtensionPath;
            _model.strCryptedCredentials = destinationInfo.CryptedCredentials;

            #region Instruction Parameter
            // The sub folder bit mirrors whether the destination carries an extension path: set
            // when ExtensionPath is non-empty, cleared when it is null or empty. Other bits are
            // left as they were.
            if (string.IsNullOrEmpty(destinationInfo.ExtensionPath))
            {
                _model.usInstructionParameter &= (ushort)~Model.Task.InstructionParameters.ParameterUseSubFolder;
            }
            else
            {
                _model.usInstructionParameter |= (ushort)Model.Task.InstructionParameters.ParameterUseSubFolder;
            }
            #endregion

            // Numeric cast back; see EInstruction.
            _model.enInstruction = (Model.Task.Instruction)Instruction;

            #region Trigger
            // Every branch sets lRecur, strTime, strDate and lDelay, so no value left from an
            // earlier trigger type survives.
            _model.enStartEvent = ModelConverter.StartEventToModel(StartEvent);
            // at first clear everything
            if (StartEvent == EStartEvent.DataChangeEvent)
            {
                _model.lRecur = 0;
                _model.strTime = "";
                _model.strDate = "";
                _model.lDelay = StartTimeDelay;
            }
            else if (StartEvent == EStartEvent.PlugInEvent)
            {
                _model.lRecur = 0;
                _model.strTime = "";
                _model.strDate = "";
                _model.lDelay = 0;
            }
            else if (StartEvent == EStartEvent.NetShareEvent)
            {
                _model.lRecur = 0;
                _model.strTime = "";
                _model.strDate = "";
                // NetTriggerFrequency below 5 is raised to 5, for example 3 gives 5 and 10 stays
                // 10.
                _model.lDelay = Math.Max(NetTriggerFrequency, 5);
            }
            else
            {
                // Scheduling*
                _model.lRecur = Recurring;
                // In a .NET custom format the dots are literal; the time below uses invariant
                // culture, because ':' would otherwise become the current culture's time
                // separator. For example, 2:05 PM gives "14:05:00".
                _model.strDate = StartTime.ToString("dd.MM.yyyy");
                _model.strTime = StartTime.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                _model.lDelay = 0;
            }

            // Weekday bits are stored only for weekly schedules; every other event writes 0.
            _model.usWeekday = StartEvent == EStartEvent.SchedulingWeekly ?
                                _usWeekday
                                :
                                (ushort)0;
            #endregion //Trigger

            #region Settings
            // Includes StartWhenAvailable as last set through SetSettings.
            _model.iSettings = _iSettings;
            #endregion //Settings


            #region Critera
            // The list is rebuilt in full, so criteria removed in the view are gone from the
            // model.
            _model.lCriterias.Clear();

            foreach (var criteria in _criterias)
            {
                // Every criterion's path evaluation is awaited first, so PathUNC is read only
                // after each one has finished.
                await criteria.EvaluatingPathInfo.ResultAsync;
            }
            //bulk
            _model.lCriterias.AddRange(_criterias.Select(criteria => criteria.PathUNC));
            #endregion //Critera


            #region TaskParameter
            // The drive-letter and computer-name options, matching how the constructor reads them
            // back. XOR with 0xFFFF gives the clearing mask, e.g. 0xFFFF ^ 0x04 = 0xFFFB.
            if (AddDriveLetter)
            {
                _model.usInstructionParameter |= (ushort)Model.Task.InstructionParameters.ParameterDriveLetter;
            }
            else
            {
                _model.usInstructionParameter = (ushort)((0xFFFF ^ (ushort)Model.Task.InstructionParameters.ParameterDriveLetter) & _model.usInstructionParameter);
            }
            if (AddComputerName)
            {
                _model.usInstructionParameter |= (ushort)Model.Task.InstructionParameters.ParameterComputerName;
            }
            else
            {
                _model.usInstructionParameter = (ushort)((0xFFFF ^ (ushort)Model.Task.InstructionParameters.ParameterComputerName) & _model.usInstructionParameter);
            }
            #endregion //TaskParameter

            #region Command
            // Blank lines, including the trailing CRLF added in the constructor, are dropped.
            var preCommand = PreCommand.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var postCommand = PostCommand.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            _model.lPreCommands = new List<string>(preCommand);
            _model.lPostCommands = new List<string>(postCommand);
            #endregion //Command

            return _model;
        }
        #endregion //Member "_model"

        #region Member "Save"
        /// <summary>
        /// Returns at once; progress and the final result go through the task status's Saving task.
        /// </summary>
        public void Save()
        {
            _taskStatus.Saving.ResultAsync = SaveAsync();

        }

        /// <summary>
        /// Saving is refused while the task is invalid. The saving status is shown only around the
        /// engine call and removed after it, also when building the model or the engine call
        /// throws.
        /// </summary>
        private async Task<bool> SaveAsync()
        {
            // Awaits whatever validity check is current, so a check still in progress decides the
            // save.
            if (!await Valid.ResultAsync)
                return false;

            // Pushed only after validity has passed, so a refused save never shows the saving
            // status.
            _taskStatus.PushStatus(_saveStatus);
            try
            {
                var model = await CreateModelAsync();

                Logger.Debug("Saving Now '" + Name + "'");
                // The model built here is the same instance the view model keeps editing
                // afterwards.
                var result = await MIVADOREngine.Instance.SaveTaskAsync(model);
                Logger.Debug("Saving Done '" + Name + "'");

                // Cleared once the engine call has returned, so the task counts as existing from
                // here on even if the engine returned false; an exception leaves it new.
                _isNewInvalidTask = false;
                // The task status takes the saved model and refreshes its default status line.
                _taskStatus.Model = model;
                _taskStatus.UpdateDefaultStatus();
                return result;
            }
            finally
            {
                _taskStatus.RemoveStatus(_saveStatus);
            }
        }
        #endregion // Member "Save"

        /// <summary>
        /// Delegates the clearing to the task status. It then blanks the history text directly,
        /// without running the fetch function again.
        /// </summary>
        public void ClearHistory()
        {
            Logger.Info("ClearHistory TaskDescription");
            TaskStatus.ClearHistory();
            _gettingHistoryText.Result = "";
        }

        #region ICommand
        /// <summary>
        /// Created in the constructor over _criterias; see the comment there.
        /// </summary>
        private readonly RemoveCommand<Criteria> _removeCriteriaCommand;
        public ICommand RemoveCriteriaCommand { get { return _removeCriteriaCommand; } }
        #endregion //ICommand
    }
}
