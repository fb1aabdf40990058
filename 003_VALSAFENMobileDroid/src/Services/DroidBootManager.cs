using Android.App;
using Android.Content;
using Android.Content.PM;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Droid.Receivers;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Starting the app at boot: the boot receiver is switched on or off in the package manager.
    /// </summary>
    public class DroidBootManager : IBootManager
    {
        public void EnableAutostart() => setBootReceiver(ComponentEnabledState.Enabled);

        public void DisableAutostart() => setBootReceiver(ComponentEnabledState.Disabled);

        private static void setBootReceiver(ComponentEnabledState state)
        {
            var context = Application.Context;
            var receiver = new ComponentName(context, Java.Lang.Class.FromType(typeof(BootReceiver)));
            context.PackageManager.SetComponentEnabledSetting(receiver, state, ComponentEnableOption.DontKillApp);
        }
    }
}
