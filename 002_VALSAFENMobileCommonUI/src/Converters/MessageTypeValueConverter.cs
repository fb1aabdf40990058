using System;
using System.Globalization;
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Converters
{
    /// <summary>
    /// The heading of a message: the translated name of its MessageType (the type or its name); empty for
    /// none.
    /// </summary>
    public class MessageTypeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Enum.TryParse(value?.ToString(), out MessageType type) && type != MessageType.None ? Ioc.Resolve<ITranslateManager>().Translate(type.ToString()) : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
