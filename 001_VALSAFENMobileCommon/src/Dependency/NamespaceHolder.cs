namespace VALSAFEN.Mobile.Common.Dependency
{
    /// <summary>
    /// Keeps the namespace BackgroundPage imports; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
