/*
 * Supplies the Android native view for the shared ProgressBarEx element, using the platform's
 * default progress bar style. On the first element change, while no native control exists, it
 * builds the bar, makes it visible and installs it.
 */
using VALSAFEN.Mobile.Common.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Context = Android.Content.Context;
using ProgressBar = Android.Widget.ProgressBar;
using RelativeLayout = Android.Widget.RelativeLayout;

namespace VALSAFEN.Mobile.Droid.Renderers
{
    public class ProgressBarExRenderer : ViewRenderer<ProgressBarEx, ProgressBar>

        
{
        

public ProgressBarExRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBarEx> e)
        {
            base.OnElementChanged(e);


              // Control stays null only until SetNativeControl runs, so the bar is built once and
              // reused on later element changes.
              if (Control == null)
            {
                var circularProgressBar = new ProgressBar(Context, null, Android.Resource.Attribute.ProgressBarStyle);
                circularProgressBar.Visibility = Android.Views.ViewStates.Visible;
                SetNativeControl(circularProgressBar); // Sets Circular loading progress bar as a native control   
            }
        }
    }
}
