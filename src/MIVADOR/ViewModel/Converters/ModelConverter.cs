/*
 * Translates between the model's Task.StartEvent values and the view model's
 * TaskDescription.EStartEvent values, and turns stored date and time strings into a DateTime for
 * the view model. The two enum switches mirror each other member by member, so a start event added
 * to one side must be added to both or it becomes UnknownStartEvent on the way through. Time
 * parsing falls back to a time five minutes ahead instead of throwing.
 */
using System;
using System.Globalization;
using MIVADOR.Resources;
using static MIVADOR.Model.Task;
using WPFFramework;

namespace MIVADOR.ViewModel.Converters
{
    /// <summary>
    /// Converter for convert View-friendly to Model-friendly values
    /// ViewModel Frontend <=> ViewModel <=> ViewModel Backend <=> Model 
    /// </summary>
    public static class ModelConverter
    {
        /// <summary>
        /// Converts the start event to view model.
        /// </summary>
        /// <param name="startEvent">The start event.</param>
        /// <returns></returns>
        public static TaskDescription.EStartEvent StartEventToViewModel(StartEvent startEvent)
        {
            // Each known model value maps to the view model member of the same name; any other
            // value, including the model's own unknown value, lands on the default branch.
            switch (startEvent)
            {
                case StartEvent.SchedulingOnce       : return TaskDescription.EStartEvent.SchedulingOnce;
                case StartEvent.SchedulingDaily      : return TaskDescription.EStartEvent.SchedulingDaily;
                case StartEvent.SchedulingWeekly     : return TaskDescription.EStartEvent.SchedulingWeekly;
                case StartEvent.PlugInEvent          : return TaskDescription.EStartEvent.PlugInEvent;
                case StartEvent.DataChangeEvent      : return TaskDescription.EStartEvent.DataChangeEvent;
                case StartEvent.NetShareEvent        : return TaskDescription.EStartEvent.NetShareEvent;
                default                              : return TaskDescription.EStartEvent.UnknownStartEvent;
            }
        }

        /// <summary>
        /// Converts the start event to model.
        /// </summary>
        /// <param name="startEvent">The start event.</param>
        /// <returns></returns>
        public static StartEvent StartEventToModel(TaskDescription.EStartEvent startEvent)
        {
            // Inverse of StartEventToViewModel; view model values without a matching case become
            // StartEvent.UnknownStartEvent.
            switch (startEvent)
            {
                case TaskDescription.EStartEvent.SchedulingOnce   : return StartEvent.SchedulingOnce;
                case TaskDescription.EStartEvent.SchedulingDaily  : return StartEvent.SchedulingDaily;
                case TaskDescription.EStartEvent.SchedulingWeekly : return StartEvent.SchedulingWeekly;
                case TaskDescription.EStartEvent.PlugInEvent      : return StartEvent.PlugInEvent;
                case TaskDescription.EStartEvent.DataChangeEvent  : return StartEvent.DataChangeEvent;
                case TaskDescription.EStartEvent.NetShareEvent    : return StartEvent.NetShareEvent;
                default                                           : return StartEvent.UnknownStartEvent;
            }

        }

        /// <summary>
        /// Converts the start time to view model.
        /// </summary>
        /// <param name="strDate">The string date.</param>
        /// <param name="strTime">The string time.</param>
        /// <returns></returns>
        public static DateTime StartTimeToViewModel(string strDate, string strTime)
        {
            Logger.Info("From model start time: '" + strDate + "'");
            DateTime time;
            if (!String.IsNullOrEmpty(strDate))
            {
                try
                {
                    // Date and time are joined with one space so the result can match the exact
                    // pattern below: day.month.year with dots, then a 24-hour time with seconds. A
                    // null strTime leaves a trailing space, which fails the parse and takes the
                    // fallback.
                    String toParse = strDate + " " + strTime;
                    Logger.Info("Time to parse: '" + toParse + "'");
                    time = DateTime.ParseExact(toParse, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    Logger.Info("Parsed time: '" + time + "'");
                }
                catch
                {
                    // Any parse failure, whatever the exception type, yields now plus five
                    // minutes; the TimeSpan arguments are days, hours, minutes, seconds.
                    time = DateTime.Now + new TimeSpan(0, 0, 5, 0);
                }
            }
            else
            {
                // A null or empty date takes the same five-minute-ahead default, so callers get a
                // future time rather than an exception.
                time = DateTime.Now + new TimeSpan(0, 0, 5, 0);
            }

            Logger.Info("From model start time parsed: '" + time + "'");
            return time;
        }
    }
}
