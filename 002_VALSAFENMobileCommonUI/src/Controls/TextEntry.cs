using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// The app's text entry (the platform renderer draws it without an underline).
    /// </summary>
    public class TextEntry : Entry
    {
    }
}
