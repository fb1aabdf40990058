using System;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    /// <summary>
    /// Span that starts a new line between the spans of a formatted text.
    /// </summary>
    public class TextSeparator : Span
    {
        public TextSeparator()
        {
            Text = Environment.NewLine;
        }
    }
}
