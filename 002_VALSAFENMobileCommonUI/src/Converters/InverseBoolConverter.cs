using System;
using System.Globalization;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// True for false and false for true, both ways.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
