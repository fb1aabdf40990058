using System;
using System.Globalization;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The location line of an alarm in the list: its location name, or "-" when it has none.
    /// </summary>
    public class AlarmItemLocationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value?.ToString()) ? "-" : value.ToString().Trim();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
