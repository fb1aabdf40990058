using System;
using System.Globalization;
using VALSAFEN.Mobile.Common.Utilities;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// Hands the bound value on unchanged and writes it to the trace log, to follow a binding.
    /// </summary>
    public class DebugValueConveter : IValueConverter
    {
        private const string _Tag = nameof(DebugValueConveter);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Lo.Trace(_Tag, "Convert {0} to {1}", value, targetType);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Lo.Trace(_Tag, "ConvertBack {0} to {1}", value, targetType);
            return value;
        }
    }
}
