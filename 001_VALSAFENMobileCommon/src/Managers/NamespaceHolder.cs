namespace VALSAFEN.Mobile.Common.Managers
{
    /// <summary>
    /// Keeps the namespace DragerSettingsView imports; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Managers.Drager
{
    /// <summary>
    /// Keeps the namespace DragerSettingsView imports; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
