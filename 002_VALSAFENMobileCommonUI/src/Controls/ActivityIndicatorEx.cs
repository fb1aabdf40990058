using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// The app's busy indicator (the platform renderer draws it in the app's style).
    /// </summary>
    public class ActivityIndicatorEx : ActivityIndicator
    {
    }
}
