/*
 * Handles the tap, accept and decline actions of the confirmation notification. It first clears
 * the notification, then, if a confirmation id is configured, sends Yes for accept or No for
 * decline through ConfirmationMessageHelper.
 */
using Android.App;
using Android.Content;

using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Helpers;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Service.Interfaces;

using System;

namespace VALSAFEN.Mobile.Droid.Receivers
{
  [BroadcastReceiver(Exported = false)]
  [IntentFilter(new[] { TapAction, AcceptAction, DeclineAction })]
  public class DroidConfirmationNotificationReceiver : BroadcastReceiver
  {
    public static DroidConfirmationNotificationReceiver Instance { get; } = new DroidConfirmationNotificationReceiver();

    // These strings are both the intent filter entries and the values compared in OnReceive.
    public const string TapAction = "TAP_ACTION";
    public const string AcceptAction = "ACCEPT_ACTION";
    public const string DeclineAction = "DECLINE_ACTION";

    // Being async void, OnReceive can return to Android at the first incomplete await, while the
    // answer is still being sent.
    public async override void OnReceive(Context context, Intent intent)
    {
      // The notification is cleared for every action, including a tap, which sends no answer.
      Ioc.Resolve<INotificationService>()?.ClearConfirmationNotification();

      // Without a configured confirmation id, no answer is sent, but the notification has already
      // been cleared.
      if (!string.IsNullOrWhiteSpace(Config.Application.ConfirmationNotificationId))
      {
        if (AcceptAction.Equals(intent.Action))
        {
          await ConfirmationMessageHelper.SendAnswer(ConfirmationOption.Yes);
        }
        else if (DeclineAction.Equals(intent.Action))
        {
          await ConfirmationMessageHelper.SendAnswer(ConfirmationOption.No);
        }
      }
    }
  }
}
