namespace VALSAFEN.Mobile.Common.Constants
{
    /// <summary>
    /// Keeps the namespace SoundPickerView imports; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
