/*
 * Subclasses the XLabs CustomRadioButton without adding behavior.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class CustomRadioButtonEx : XLabs.Forms.Controls.CustomRadioButton
    {
        public CustomRadioButtonEx() : base() { }
    }
}
