// Stand-in for Xamarin.CommunityToolkit (not served by NuGet): the app imports these namespaces and declares
// the toolkit xmlns in XAML, but uses none of the toolkit's types.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Core")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Extensions")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Helpers")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.Core
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
