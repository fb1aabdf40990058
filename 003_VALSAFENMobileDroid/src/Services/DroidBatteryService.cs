/*
 * Reads battery level and power state from the sticky battery-changed broadcast on every access.
 * The constructor registers the charging receiver for plugged and unplugged events, and both
 * events call CheckBatteryState. That method then pushes On or Off into the state machine's
 * charging state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Droid.Receivers;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Battery level and charging from the sticky battery intent; charger changes
    /// (DroidChargingReceiver) update the charging state of the state machine.
    /// </summary>
    public class DroidBatteryService : IBatteryService
    {
        public DroidBatteryService()
        {
            var chargerFilter = new IntentFilter(Intent.ActionPowerConnected);
            chargerFilter.AddAction(Intent.ActionPowerDisconnected);
            Application.Context.RegisterReceiver(DroidChargingReceiver.Instance, chargerFilter);
            // The handlers go onto static events of the receiver, so every DroidBatteryService
            // instance adds its own pair. The container registers this class as a single instance.
            DroidChargingReceiver.OnPowerConnected += (s, e) => CheckBatteryState();
            DroidChargingReceiver.OnPowerDisconnected += (s, e) => CheckBatteryState();
        }

        /// <summary>
        /// Registering a null receiver only returns the last sticky battery broadcast without
        /// subscribing. Each property read therefore gets a fresh snapshot.
        /// </summary>
        private static Intent batteryState => Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));

        public byte BatteryLevel
        {
            get
            {
                var state = batteryState;
                var level = state.GetIntExtra(BatteryManager.ExtraLevel, 0);
                var scale = state.GetIntExtra(BatteryManager.ExtraScale, 100);
                // The level is scaled to a percentage. For example, a level of 45 on a scale of 50
                // gives 45 * 100 / 50 = 90. A missing scale extra falls back to 100, so the level
                // is used as is.
                return (byte)(level * 100 / scale);
            }
        }

        /// <summary>
        /// A plugged value of 0 means no power source; any non-zero value counts as charging.
        /// </summary>
        public bool IsCharging => batteryState.GetIntExtra(BatteryManager.ExtraPlugged, 0) != 0;

        public void CheckBatteryState()
        {
            StateMachine.Manager.ChangeChargingState().To(IsCharging ? ChargingState.On : ChargingState.Off);
        }
    }
}
