/*
 * Logs power-connected and power-disconnected broadcasts and passes each one on to subscribers
 * through static events, with the shared Instance available for registration.
 */
using System;

using Android.App;
using Android.Content;

using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Droid.Receivers
{
  /// <summary>
  /// Broadcast receiver für den Ladezustand
  /// </summary>
  [BroadcastReceiver(Enabled = false)]
  [IntentFilter(new[] { Intent.ActionPowerConnected, Intent.ActionPowerDisconnected })]
  public class DroidChargingReceiver : BroadcastReceiver
  {
    public static DroidChargingReceiver Instance { get; } = new DroidChargingReceiver();

    // The events are static, so handlers hear broadcasts received by any instance, and the class
    // keeps a reference to every handler until it unsubscribes.
    public static event EventHandler OnPowerConnected;
    public static event EventHandler OnPowerDisconnected;

    public override void OnReceive(Context context, Intent intent)
    {
      // The label is used only for the log; any action other than the two filtered ones logs
      // "-other-" and raises no event.
      var action = intent.Action == Intent.ActionPowerConnected ? "connected"
                   : intent.Action == Intent.ActionPowerDisconnected ? "disconnected"
                   : "-other-";
      Lo.Info(nameof(DroidChargingReceiver), $"Charger state changed to: {action}");

      switch (intent.Action)
      {
        case Intent.ActionPowerConnected:
          OnPowerConnected?.Invoke(this, EventArgs.Empty);
          break;
        case Intent.ActionPowerDisconnected:
          OnPowerDisconnected?.Invoke(this, EventArgs.Empty);
          break;
      }
    }
  }
}
