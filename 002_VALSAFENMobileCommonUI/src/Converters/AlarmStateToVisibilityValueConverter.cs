using System;
using System.Globalization;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// Visible (true) when the alarm is in the state given as parameter.
    /// </summary>
    public class AlarmStateToVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = AlarmStateValueConverter.ToState(value);
            return state != null && state == AlarmStateValueConverter.ToState(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
