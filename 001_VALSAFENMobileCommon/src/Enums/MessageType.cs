/*
 * How a message is shown: None (zero), as a toast, or as a dialog.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum MessageType
    {
        None = 0,
        Toast,
        Dialog        
    }
}
