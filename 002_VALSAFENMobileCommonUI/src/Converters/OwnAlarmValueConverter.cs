using System;
using System.Globalization;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The marker of the user's own alarms in the alarm list; none for the others' alarms.
    /// </summary>
    public class OwnAlarmValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool isOwn && isOwn ? "ic_own_alarm.png" : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
