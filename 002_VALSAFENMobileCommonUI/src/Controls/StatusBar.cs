using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// The place of the status bar at the top of a tab. What the status bar tells (its problems) is put
    /// into the page's toolbar by StatusBarViewModel, so this view draws nothing itself.
    /// </summary>
    public class StatusBar : ContentView
    {
    }
}
