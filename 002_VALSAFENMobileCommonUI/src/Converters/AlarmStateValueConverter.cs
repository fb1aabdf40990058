using System;
using System.Globalization;
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The icon of an alarm's state in the alarm list: accepted, ended (closed, resolved or canceled)
    /// or open; none for an unknown state. Takes the state or its name.
    /// </summary>
    public class AlarmStateValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (ToState(value))
            {
                case null:
                case AlarmState.Unknown:
                    return null;
                case AlarmState.Accepted:
                    return "ic_alarm_accepted.png";
                case AlarmState.Closed:
                case AlarmState.Resolved:
                case AlarmState.Canceled:
                    return "ic_alarm_closed.png";
                default:
                    return "ic_alarm_open.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        internal static AlarmState? ToState(object value) => Enum.TryParse(value?.ToString(), out AlarmState state) ? state : (AlarmState?)null;
    }
}
