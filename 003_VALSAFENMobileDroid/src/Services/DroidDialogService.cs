/*
 * Shows Android dialogs, toasts and pick-lists over the current activity. Every dialog is built
 * and shown on the main thread by show, is not cancelable, and closes only through its buttons or
 * items. Answers come back through callbacks or task completion sources that the button handlers
 * complete. Map and group-size choices are also stored in the app configuration, then sent on
 * through MessagingCenter or the auth service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using XLabs;
using AlertDialog = Android.App.AlertDialog;
using Application = Android.App.Application;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Android dialogs on the current activity, built and shown on the main thread.
    /// </summary>
    public class DroidDialogService : IDialogService
    {
        /// <summary>
        /// This keeps the permission dialog so CloseReadPhoneStateDialog can dismiss it from
        /// elsewhere.
        /// </summary>
        private AlertDialog _readPhoneStateDialog;

        /// <summary>
        /// Dialogs need an activity context, not the application context, so the current activity
        /// at call time is used.
        /// </summary>
        private static Context context => CrossCurrentActivity.Current.Activity;

        private class CustomDialog : ICustomDialog
        {
            private readonly AlertDialog _dialog;

            /// <summary>
            /// This lets shared code reopen or close a dialog that is already built, always on the
            /// main thread.
            /// </summary>
            public CustomDialog(AlertDialog dialog) => _dialog = dialog;

            public void Show() => Device.BeginInvokeOnMainThread(_dialog.Show);

            public void Close() => Device.BeginInvokeOnMainThread(_dialog.Dismiss);
        }

        /// <summary>
        /// The returned task ends once the dialog is created and shown, not when the user answers.
        /// Callers that need the answer wait on their own completion source instead.
        /// </summary>
        private static Task<AlertDialog> show(Func<AlertDialog.Builder, AlertDialog.Builder> build)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                var dialog = build(new AlertDialog.Builder(context).SetCancelable(false)).Create();
                dialog.Show();
                return dialog;
            });
        }

        /// <summary>
        /// A message with an OK button; the task ends when it is pressed.
        /// </summary>
        private static Task showMessage(string title, string message, Action onOk = null)
        {
            var answered = new TaskCompletionSource<bool>();
            // The show task is not awaited; the returned task follows the OK press only.
            show(b => b.SetTitle(title).SetMessage(message).SetPositiveButton(Resources.OK, (s, a) =>
            {
                onOk?.Invoke();
                answered.TrySetResult(true);
            }));
            return answered.Task;
        }

        public void ShowToast(string text)
        {
            // A toast can use the application context, so it does not depend on a current
            // activity.
            Device.BeginInvokeOnMainThread(() => Toast.MakeText(Application.Context, text, ToastLength.Short).Show());
        }

        public async Task<ICustomDialog> ShowDialog(string title, string message, string okText, Action OnOk = null, string cancelText = null,
            Action OnCancel = null, string abortText = null, Action OnAbort = null, Action<bool> OnDontShow = null)
        {
            Android.Widget.CheckBox dontShow = null;
            // The checkbox state goes to OnDontShow before the button's own action runs. The
            // checkbox exists only when OnDontShow was given, so the null test also guards that
            // call.
            void answer(Action action)
            {
                if (dontShow != null)
                    OnDontShow(dontShow.Checked);
                action?.Invoke();
            }

            var dialog = await show(b =>
            {
                b.SetTitle(title).SetMessage(message).SetPositiveButton(okText, (s, a) => answer(OnOk));
                if (cancelText != null)
                    b.SetNegativeButton(cancelText, (s, a) => answer(OnCancel));
                if (abortText != null)
                    b.SetNeutralButton(abortText, (s, a) => answer(OnAbort));
                // The checkbox is created inside the builder callback, on the main thread, and
                // replaces any custom view.
                if (OnDontShow != null)
                    b.SetView(dontShow = new Android.Widget.CheckBox(context));
                return b;
            });
            return new CustomDialog(dialog);
        }

        public async Task<ICustomDialog> ShowInputDialog(string title, string message, string okText, Action<string> OnOk = null, string cancelText = null, string hint = null)
        {
            var input = new EditText(context) { Hint = hint };
            var dialog = await show(b =>
            {
                // The text is read when OK is pressed, not when the dialog is built. Cancel has no
                // handler and only closes the dialog.
                b.SetTitle(title).SetMessage(message).SetView(input).SetPositiveButton(okText, (s, a) => OnOk?.Invoke(input.Text));
                if (cancelText != null)
                    b.SetNegativeButton(cancelText, null);
                return b;
            });
            return new CustomDialog(dialog);
        }

        /// <summary>
        /// The choice is stored and sent to the map view under "ChangeMapType".
        /// </summary>
        public void ShowChangeMapLayerDialog(MapType selectedMapType)
        {
            var types = Enum.GetValues(typeof(MapType)).Cast<MapType>().ToArray();
            show(b => b.SetTitle(Resources.LocationTrackingTitle).SetItems(types.Select(t => t.ToString()).ToArray(), (s, a) =>
            {
                // a.Which is the tapped row, and it indexes the same array the labels came from.
                // The choice is stored as its integer enum value.
                Config.Application.MapType = (int)types[a.Which];
                MessagingCenter.Send(new EventArgs<MapType>(types[a.Which]), "ChangeMapType");
            }).SetNegativeButton(Resources.Cancel, null));
        }

        public void ShowChangeMapTypeDialog(MapOption mapOption)
        {
            var options = Enum.GetValues(typeof(MapOption)).Cast<MapOption>().ToArray();
            show(b => b.SetTitle(Resources.LocationTrackingTitle).SetItems(options.Select(o => o.ToString()).ToArray(), (s, a) =>
            {
                Config.Application.MapOption = (int)options[a.Which];
                // Map options go out under the same message name as map types. Receivers tell them
                // apart by the EventArgs type.
                MessagingCenter.Send(new EventArgs<MapOption>(options[a.Which]), "ChangeMapType");
            }).SetNegativeButton(Resources.Cancel, null));
        }

        /// <summary>
        /// Sizes 1 to maxSize; cancelling keeps currentSize.
        /// </summary>
        public Task<int> ShowGroupSizeDialog(int currentSize, int maxSize)
        {
            var picked = new TaskCompletionSource<int>();
            // The rows run from 1 to maxSize, so row index a.Which gives size a.Which + 1. For
            // example, with maxSize 4 the rows are "1" to "4", and tapping the third returns 3. A
            // maxSize below 1 still shows a single row, "1".
            show(b => b.SetItems(Enumerable.Range(1, Math.Max(1, maxSize)).Select(i => i.ToString()).ToArray(), (s, a) => picked.TrySetResult(a.Which + 1))
                .SetNegativeButton(Resources.Cancel, (s, a) => picked.TrySetResult(currentSize)));
            return picked.Task;
        }

        public async Task ShowGroupSizeAndSendToServerDialog(int currentSize, int maxSize)
        {
            var size = await ShowGroupSizeDialog(currentSize, maxSize);
            // Picking the current size, or cancelling, skips the server call.
            if (size == currentSize)
                return;

            var profile = Config.Account.UserProfile;
            // The profile is sent again with only the group size changed, taken from the saved
            // profile and application settings. The disconnection interval is multiplied by 60
            // before it is sent.
            await Ioc.Resolve<IAuthService>().UpdateUserProfile(profile.FirstName, profile.LastName, profile.PhoneNumber,
                Config.Application.IsLifecheckOnDisconnection, Config.Application.LifecheckOnDisconnectionInterval * 60, size);
        }

        public void ShowLowVolumeDialog()
        {
            showMessage(Resources.SoundTitle, Resources.LoudNotification);
        }

        public void ShowConformationNotificationDialog(DialogData dialogData)
        {
            // Each button sends its answer through ConfirmationMessageHelper rather than through a
            // returned task.
            show(b => b.SetTitle(dialogData.Title).SetMessage(dialogData.Message)
                .SetPositiveButton(dialogData.AcceptBtnCaption, (s, a) => ConfirmationMessageHelper.SendAnswer(ConfirmationOption.Yes))
                .SetNegativeButton(dialogData.DeclineBtnCaption, (s, a) => ConfirmationMessageHelper.SendAnswer(ConfirmationOption.No)));
        }

        public Task ShowBackgroundLocationDialog() => showMessage(Resources.LocationTrackingTitle, Resources.MapPermissionHint);

        public Task ShowBackgroundLocationDialogWithAwait() => ShowBackgroundLocationDialog();

        /// <summary>
        /// The action runs when the user agrees.
        /// </summary>
        public Task ShowPrivacyPolicyDialog(Action action) => showMessage(Resources.PrivacyPolicy, Resources.PrivacyPolicyUrl, action);

        public async Task ShowReadPhoneStateDialog()
        {
            var answered = new TaskCompletionSource<bool>();
            // Only OK completes the task, so a caller awaiting this method keeps waiting if the
            // dialog is dismissed through CloseReadPhoneStateDialog.
            _readPhoneStateDialog = await show(b => b.SetTitle(Resources.CallingTitle).SetMessage(Resources.RestrictedPermissions)
                .SetPositiveButton(Resources.OK, (s, a) => answered.TrySetResult(true)));
            await answered.Task;
        }

        public void CloseReadPhoneStateDialog()
        {
            var dialog = _readPhoneStateDialog;
            if (dialog != null)
                Device.BeginInvokeOnMainThread(dialog.Dismiss);
        }

        public Task ShowSettingDialog(string message) => showMessage(Resources.SettingsTitle, message);

        public Task ShowLoneworkModeChangedDialog() => showMessage(Resources.ApplicationNameTitle, Resources.ApplicationModeText);

        /// <summary>
        /// For example, prevState false and newtState true shows "AudioSystem: Disabled -&gt;
        /// Enabled", using the localized words.
        /// </summary>
        public Task ShowSpeakerphoneMessageDialog(bool newtState, bool prevState) =>
            showMessage(Resources.AudioSystem, $"{Resources.AudioSystem}: {(prevState ? Resources.Enabled : Resources.Disabled)} -> {(newtState ? Resources.Enabled : Resources.Disabled)}");
    }
}
