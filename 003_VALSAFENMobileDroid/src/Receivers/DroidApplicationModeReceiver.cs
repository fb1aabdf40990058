/*
 * Puts the application into Locked mode through the shared state machine when a broadcast reaches
 * this receiver.
 */
using Android.Content;

using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

namespace VALSAFEN.Mobile.Droid.Receivers
{
    [BroadcastReceiver(Enabled = false)]
    public class DroidApplicationModeReceiver : BroadcastReceiver
    {
        public static DroidApplicationModeReceiver Instance { get; } = new DroidApplicationModeReceiver();

        public override void OnReceive(Context context, Intent intent)
        {
            // The intent is not inspected, so any broadcast delivered here locks the app.
            StateMachine.Manager.ChangeApplicationModeState().To(ApplicationMode.Locked);
        }
    }
}
