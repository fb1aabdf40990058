// Stand-in for FFImageLoading.Svg.Forms (not served by NuGet): the introduction XAML declares this namespace
// but uses none of its types.
namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// Keeps the declared namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
