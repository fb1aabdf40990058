/*
 * Creates Android `MediaPlayer` instances from a raw resource id or a URI.
 */
using Android.App;
using Android.Content;
using Android.Media;

namespace VALSAFEN.Mobile.Droid
{
    public interface IMediaPlayerFactory
    {
        MediaPlayer Create(Context context, int resid);

        MediaPlayer Create(Context context, Android.Net.Uri uri);
    }
}
