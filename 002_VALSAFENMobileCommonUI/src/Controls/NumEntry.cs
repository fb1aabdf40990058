/*
 * Declares an Entry subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    public class NumEntry:Entry
    {
        
    }
}
