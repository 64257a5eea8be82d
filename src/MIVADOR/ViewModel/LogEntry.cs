/*
 * Models one line of a log list, holding its message, timestamp and kind. Its display text shows
 * the time part according to two flags and whether the timestamp falls today. It also turns backup
 * task results into entries. Result 0 is a success. Any other code is looked up as a resource
 * keyed by its hex value, then in NTdll's message table through FormatMessage, and finally
 * replaced by a generic formatted message. Changes are raised through ModelBase so bindings
 * refresh.
 */
using System;
using System.Text;
using System.Windows.Threading;
using calvalix;
using WPFFramework;
using System.Runtime.InteropServices;
using MIVADOR.Resources;

namespace MIVADOR.ViewModel
{
    public class LogEntry : ModelBase
    {
        public enum LogEntryType : int
        {
            Information,
            Error,
            Success,
            Status
        }

        [DllImport("kernel32.dll")]

        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Loaded once when the type initializes; CreateErrorMessage uses it as the message source
        /// with FORMAT_MESSAGE_FROM_HMODULE.
        /// </summary>
        private static readonly IntPtr _NTdllHandle = LoadLibrary(@"NTdll.dll");

        const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
        const uint FORMAT_MESSAGE_ARGUMENT_ARRAY = 0x00002000;
        const uint FORMAT_MESSAGE_FROM_HMODULE = 0x00000800;
        const uint FORMAT_MESSAGE_FROM_STRING = 0x00000400;

        /// <summary>
        /// With FORMAT_MESSAGE_ALLOCATE_BUFFER, lpBuffer receives a system-allocated string that
        /// has to be released with LocalFree.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        private static extern uint FormatMessage(
            uint dwFlags,
            IntPtr lpSource,
            uint dwMessageId,
            uint dwLanguageId,
            ref IntPtr lpBuffer,
            uint nSize,
            IntPtr pArguments);

        [DllImport("Kernel32.dll", SetLastError = true)]
        private static extern IntPtr LocalFree(IntPtr mem);

        private string _message;
        private DateTime _timestamp;
        private LogEntryType _entryType;

        /// <summary>
        /// These flags raise no change notification, so they should be set before the text is first
        /// displayed.
        /// </summary>
        public bool IsAlwaysNow { get; set; }
        public bool HasNoTimestamp { get; set; }

        private bool _newEntry = true;

        public LogEntry()
        {
            this.IsAlwaysNow = false;
            this._newEntry = true;
        }

        /// <summary>
        /// Copies the message, timestamp and flags but not EntryType, which stays Information. The
        /// copy counts as a new entry again.
        /// </summary>
        public LogEntry(LogEntry original)
        {
            this.HasNoTimestamp = original.HasNoTimestamp;
            this.IsAlwaysNow = original.IsAlwaysNow;
            this._message = original._message;
            this._timestamp = original._timestamp;
            this._newEntry = true;
        }

        /// <summary>
        /// setting the new flag to false will disable future calls, returning true only once
        /// </summary>
        public bool NewEntry
        {
            // The getter has a side effect: the first read returns true and clears the flag, and
            // every later read returns false. A binding that reads it twice sees true, then false.
            get
            {
                if (_newEntry)
                {
                    _newEntry = false;
                    OnPropertyChanged("NewEntry");
                    return true;
                }
                return false;
            }
            protected set
            {
                _newEntry = value;
                OnPropertyChanged("NewEntry");
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                SetProperty(ref _timestamp, value, "Timestamp");
                // Text and TimestampText are derived from the timestamp, so bindings to them are
                // told to refresh as well.
                OnPropertyChanged("TimestampText");
                OnPropertyChanged("Text");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }

        public LogEntryType EntryType
        {
            get
            {
                return _entryType;
            }
            set
            {
                SetProperty(ref _entryType, value);
            }
        }

        public string TimestampText
        {
            get
            {
                // HasNoTimestamp takes precedence over IsAlwaysNow. A timestamp from today shows
                // only the short time, such as "14:05". Any other day shows the short date plus
                // the short time, whether or not the year matches.
                if (this.HasNoTimestamp)
                    return "";
                if (this.IsAlwaysNow)
                    return Strings.IDS_TIME_NOW;

                if (Timestamp.Date == DateTime.Today)
                    return Timestamp.ToShortTimeString();


                if (Timestamp.Date != DateTime.Today)
                {
                    if (Timestamp.Date.Year == DateTime.Now.Year)
                        return Timestamp.ToShortDateString() + " " + Timestamp.ToShortTimeString();
                    else
                        return Timestamp.ToShortDateString() + " " + Timestamp.ToShortTimeString();
                }
                return Timestamp.ToString(System.Globalization.CultureInfo.CurrentUICulture);
            }
        }

        public string Text
        {
            get
            {
                // With HasNoTimestamp set, the text starts with ": ".
                return TimestampText + ": " + Message;
            }
        }

        static private string GetErrorMessage(uint errorCode)
        {
            // Eight uppercase hex digits, so 5 gives the key "IDS_ERROR_00000005" and 0xC0000022
            // gives "IDS_ERROR_C0000022".
            string errorCodeText = string.Format("{0:X8}", errorCode).ToUpper();
            string resourceKey = "IDS_ERROR_" + errorCodeText;
            try
            {
                // A missing key yields null and a lookup exception yields an empty string; both
                // send CreateErrorMessage to the system message fallback.
                return ErrorCodes.ResourceManager.GetString(resourceKey);
            }
            catch
            {
                return string.Empty;
            }
        }

        static public string CreateErrorMessage(uint errorCode)
        {
            string resourceMessage = LogEntry.GetErrorMessage(errorCode);
            string message;

            if (!string.IsNullOrEmpty(resourceMessage))
            {
                message = resourceMessage;
            }
            else
            {
                IntPtr ptrBuffer = IntPtr.Zero;

                // The current UI culture's LCID selects the language of the text.
                FormatMessage(FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_FROM_HMODULE,
                    _NTdllHandle,
                    errorCode,
                    (uint)System.Threading.Thread.CurrentThread.CurrentUICulture.LCID,
                    ref ptrBuffer,
                    0,
                    IntPtr.Zero);

                // If FormatMessage failed, ptrBuffer is still zero and the text is null, so the
                // generic message is used. LocalFree returns zero on success, so the system text
                // is used only when it was freed and is non-empty. Trim removes the trailing line
                // break that system messages carry.
                var text = Marshal.PtrToStringAnsi(ptrBuffer);
                ptrBuffer = LocalFree(ptrBuffer);
                if (IntPtr.Zero == ptrBuffer && !string.IsNullOrEmpty(text))
                    message = text.Trim();
                else
                    message = string.Format(Strings.IDS_BACKUP_ERROR, errorCode);
            }
            return message;
        }

        /// <summary>
        /// Milliseconds from the SYSTEMTIME are dropped. Out-of-range fields, such as month 13,
        /// make the DateTime constructor throw. The entry then becomes an Information entry with
        /// the message "???", overwriting the EntryType already set.
        /// </summary>
        static public LogEntry CreateLogEntryFromResult(TaskResultData data)
        {
            LogEntry logEntry = new LogEntry();

            try
            {
                _SYSTEMTIME systemTime = data.sTimeStamp;

                logEntry.EntryType = data.dwResult == 0 ? LogEntryType.Success : LogEntryType.Error;
                logEntry.Timestamp = new DateTime(systemTime.wYear, systemTime.wMonth,
                    systemTime.wDay, systemTime.wHour, systemTime.wMinute, systemTime.wSecond);
                if (data.dwResult == 0)
                    logEntry.Message = Strings.IDS_BACKUP_SUCCESSFUL;
                else
                    logEntry.Message = LogEntry.CreateErrorMessage(data.dwResult);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                logEntry.EntryType = LogEntryType.Information;
                logEntry.Message = "???";
            }
            return logEntry;
        }
    }
}
