/*
 * Tests how LogEntry turns a task result into a history entry, with its type, message and time,
 * and how TimestampText is chosen. Result builds a TaskResultData from a DateTime, down to the
 * second.
 */
using System;
using calvalix;
using MIVADOR.Resources;
using MIVADOR.ViewModel;
using Xunit;

namespace MIVADOR.Tests
{
    public class LogEntryTests
    {
        private static TaskResultData Result(uint code, DateTime time)
        {
            return new TaskResultData
            {
                dwResult = code,
                sTimeStamp = new _SYSTEMTIME { wYear = (ushort)time.Year, wMonth = (ushort)time.Month, wDay = (ushort)time.Day, wHour = (ushort)time.Hour, wMinute = (ushort)time.Minute, wSecond = (ushort)time.Second }
            };
        }

        [Fact]
        public void ResultsBecomeHistoryEntries()
        {
            DateTime time = new DateTime(2024, 3, 7, 14, 5, 9);

            // Code 0 becomes a success with the success text, and the timestamp converts back to
            // the same DateTime.
            LogEntry success = LogEntry.CreateLogEntryFromResult(Result(0, time));
            Assert.Equal(LogEntry.LogEntryType.Success, success.EntryType);
            Assert.Equal(Strings.IDS_BACKUP_SUCCESSFUL, success.Message);
            Assert.Equal(time, success.Timestamp);

            // The cancel code becomes an error whose text comes from ErrorCodes.
            LogEntry cancelled = LogEntry.CreateLogEntryFromResult(Result(0xC0000240, time));
            Assert.Equal(LogEntry.LogEntryType.Error, cancelled.EntryType);
            Assert.Equal(ErrorCodes.ResourceManager.GetString("IDS_ERROR_C0000240"), cancelled.Message);

            // No resource text and no system text: the generic error with the code.
            Assert.Equal(string.Format(Strings.IDS_BACKUP_ERROR, 0x12345678u), LogEntry.CreateErrorMessage(0x12345678));

            // Month 13 can't form a date, so the entry falls back to information with the text
            // ???.
            LogEntry broken = LogEntry.CreateLogEntryFromResult(new TaskResultData { dwResult = 0, sTimeStamp = new _SYSTEMTIME { wYear = 2024, wMonth = 13, wDay = 1 } });
            Assert.Equal(LogEntry.LogEntryType.Information, broken.EntryType);
            Assert.Equal("???", broken.Message);
        }

        [Fact]
        public void TimestampTextShowsTheDateOnlyForAnotherDay()
        {
            // Nine o'clock today keeps the first case on today's date, where only the time is
            // shown; three days earlier is surely another day, so the date comes first.
            DateTime today = DateTime.Today.AddHours(9);
            DateTime earlier = today.AddDays(-3);

            Assert.Equal(today.ToShortTimeString(), new LogEntry { Timestamp = today }.TimestampText);
            Assert.Equal(earlier.ToShortDateString() + " " + earlier.ToShortTimeString(), new LogEntry { Timestamp = earlier }.TimestampText);
            Assert.Equal(Strings.IDS_TIME_NOW, new LogEntry { Timestamp = earlier, IsAlwaysNow = true }.TimestampText);
            // IsAlwaysNow replaces the time with the now text, and HasNoTimestamp wins over both
            // with an empty text.
            Assert.Equal("", new LogEntry { Timestamp = earlier, IsAlwaysNow = true, HasNoTimestamp = true }.TimestampText);
        }
    }
}
