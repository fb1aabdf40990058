/*
 * Shows the splash_screen layout as the native control of a Forms view, inflating and installing a
 * fresh copy on each element change.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace VALSAFEN.Mobile.Droid.Renderers {
	public class SplashControlRenderer : ViewRenderer {
		protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.View> e)
		{
			base.OnElementChanged (e);
			// A null root inflates the layout without attaching it to a parent.
			Android.Views.View view = LayoutInflater.From(this.Context).Inflate(Resource.Layout.splash_screen, null);
			this.SetNativeControl (view);
		}
	}
}
