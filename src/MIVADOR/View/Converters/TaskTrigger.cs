/*
 * Converters that let a group of WPF controls bound to one property each represent a single member
 * of the TaskDescription.EStartEvent or TaskDescription.ESettings enum, passed as
 * ConverterParameter. Convert reports whether the bound value equals the control's member, and
 * ConvertBack writes that member back only when the control becomes true. This is the usual
 * pattern for a radio-button group bound to one enum property.
 */
namespace MIVADOR.View.Converters
{
    using System;
    using System.Windows.Data;

    internal class TaskTriggerConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Both casts throw if value or parameter is null or is not an EStartEvent, so the binding
        /// must pass an enum member as ConverterParameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ViewModel.TaskDescription.EStartEvent trigger = (ViewModel.TaskDescription.EStartEvent)value;
            ViewModel.TaskDescription.EStartEvent triggerToCheckAgainst = (ViewModel.TaskDescription.EStartEvent)parameter;

            // The result is true only for the control whose parameter equals the current value.
            // For example, a value of SchedulingDaily checks only the control whose parameter is
            // SchedulingDaily.
            return (triggerToCheckAgainst == trigger);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value arrives as a boxed bool from the control, so the cast throws on any
            // other type.
            if ((bool)value)
            {
                return parameter;
            }

            // Binding.DoNothing leaves the source unchanged, so a control turning false cannot
            // overwrite the member just written by the newly checked control.
            return Binding.DoNothing;
        }

        #endregion
    }

    internal class TaskSettingsConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // As above, both casts require ESettings values, and the result is true only when they
            // are equal.
            ViewModel.TaskDescription.ESettings settings = (ViewModel.TaskDescription.ESettings)value;
            ViewModel.TaskDescription.ESettings settingsToCheckAgainst = (ViewModel.TaskDescription.ESettings)parameter;

            return (settingsToCheckAgainst == settings);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the control that becomes true writes its ESettings member back to the source.
            if ((bool)value)
            {
                return parameter;
            }

            return Binding.DoNothing;
        }

        #endregion
    }


    internal class TaskTriggerEnumConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Compares the bound EStartEvent with the control's parameter, giving true only on
            // equality.
            ViewModel.TaskDescription.EStartEvent trigger = (ViewModel.TaskDescription.EStartEvent)value;
            ViewModel.TaskDescription.EStartEvent triggerToCheckAgainst = (ViewModel.TaskDescription.EStartEvent)parameter;

            return triggerToCheckAgainst == trigger;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return parameter;
            }

            return Binding.DoNothing;
        }

        #endregion
    }

    internal class TaskSettingsEnumConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Compares the bound ESettings with the control's parameter, giving true only on
            // equality.
            ViewModel.TaskDescription.ESettings settings = (ViewModel.TaskDescription.ESettings)value;
            ViewModel.TaskDescription.ESettings settingsToCheckAgainst = (ViewModel.TaskDescription.ESettings)parameter;

            return settingsToCheckAgainst == settings;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return parameter;
            }

            return Binding.DoNothing;
        }

        #endregion
    }
}
