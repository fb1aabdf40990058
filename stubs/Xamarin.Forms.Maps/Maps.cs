// Stand-in for Xamarin.Forms.Maps (not served by NuGet here): written from the app's calls.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
