using System;
using System.Globalization;
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The icon of how an alarm was located (GPS, indoors by beacon, indoors without beacon coverage);
    /// none when no position is available. Takes the position type or its name.
    /// </summary>
    public class PositionTypeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Enum.TryParse(value?.ToString(), out PositionType type) || type == PositionType.NotAvailable)
            {
                return null;
            }

            return type == PositionType.GPS ? "ic_position_gps.png"
                : type == PositionType.Inhouse ? "ic_position_inhouse.png"
                : "ic_position_inhouse_missing_coverage.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
