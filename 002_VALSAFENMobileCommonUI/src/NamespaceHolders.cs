// Namespaces App imports of which no type is used.
namespace VALSAFEN.Mobile.Common.UI.Resources.Drawables
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.NewControls
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
