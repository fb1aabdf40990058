// Stand-in for XLabs.Forms.Controls, XLabs.Enums and XLabs.Forms.Behaviors (XLabs is not served by NuGet):
// the app derives from the radio button only; the other two namespaces are imported but none of their types used.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// A radio button view (drawn by a platform renderer).
    /// </summary>
    public class CustomRadioButton : View
    {
    }
}

namespace XLabs.Enums
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace XLabs.Forms.Behaviors
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
