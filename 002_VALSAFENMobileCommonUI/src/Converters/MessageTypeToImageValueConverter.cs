using System;
using System.Globalization;
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The icon of a message's MessageType (the type or its name); none for none.
    /// </summary>
    public class MessageTypeToImageValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !Enum.TryParse(value?.ToString(), out MessageType type) || type == MessageType.None ? null
            : type == MessageType.Toast ? "ic_message_toast.png" : "ic_message_dialog.png";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
