using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Heading of a group of menu or settings items.
    /// </summary>
    public class MenuHeader : Label
    {
        public MenuHeader()
        {
            FontAttributes = FontAttributes.Bold;
            TextColor = Color.Gray;
            Margin = new Thickness(10, 10, 10, 4);
        }
    }
}
