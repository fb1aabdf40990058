/*
 * Shows Android alert, confirm and progress dialogs on the current activity and keeps one shared
 * `_currentDialog` field. Each show first queues `CloseDialog`, then queues creation of the new
 * dialog on the main thread. Because both calls go through `BeginInvokeOnMainThread`, the close of
 * the old dialog runs before the new one replaces the field. Alert and confirm dialogs come from a
 * themed builder that cannot be cancelled. Failures to post work to the main thread are logged and
 * rethrown.
 */
using System;
using Android.App;
using Android.Content;
using Plugin.CurrentActivity;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Utilities;
using Device = Xamarin.Forms.Device;

namespace VALSAFEN.Mobile.Droid.Alert
{
	public class DroidAlertTask : BaseAlertTask
	{
		AlertDialog _currentDialog;

		#region Overrides of BaseAlertTask

		/// <summary>
		/// The field is not cleared after a dismissal, so visibility depends on `IsShowing`. It is
		/// false before any dialog exists.
		/// </summary>
		public override bool IsVisible => _currentDialog != null && _currentDialog.IsShowing;

		public override void ShowAlertDialog(string text, string buttonText, Action acceptAction = null)
		{
			var builder = getBuilder(text)
				.SetPositiveButton(buttonText, (sender, args) => { acceptAction?.Invoke(); });

			showDialogInUiThread(builder);
		}

		/// <summary>
		/// `firstButtonAction` is required because it is invoked without a null check.
		/// `secondButtonAction` may be null.
		/// </summary>
		public override void ShowConfirmDialog(string text, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction = null)
		{
			var builder = getBuilder(text)
				.SetPositiveButton(firstButtonText, (sender, args) => firstButtonAction())
				.SetNegativeButton(secondButtonText, (sender, args) => { secondButtonAction?.Invoke(); });

			showDialogInUiThread(builder);
		}

		public override void ShowAlertProgress(string text, Action onCanceled = null)
		{
			CloseDialog();

			invokeOnUi(() =>
			{
				if (onCanceled != null)
					_currentDialog = ProgressDialog.Show(getContext(), string.Empty, text, false, true, (sender, args) => onCanceled());
				else
					_currentDialog = ProgressDialog.Show(getContext(), string.Empty, text, false, false);
			});
		}

		public override void CloseDialog()
		{
			// The field is read on the UI thread, after the creation callbacks queued before this one.
			invokeOnUi(() =>
			{
				if (_currentDialog == null)
					return;

				try
				{
					_currentDialog.Dismiss();
				}
				catch (Exception ex)
				{
					// A failed dismiss is only logged, so callers continue as if the dialog had
					// closed.
					Lo.Debug("_currentDialog.Dismiss {0}", ex.ToStr());
				}
			});
		}

		#endregion
		
		void showDialogInUiThread(AlertDialog.Builder builder)
		{
			CloseDialog();

			invokeOnUi(() =>
			{
				// The dialog is created inside the UI callback, after the close queued just before.
				_currentDialog = builder.Create();
				_currentDialog.Show();
			});
		}
		
		/// <summary>
		/// `SetCancelable(false)` means back cannot dismiss these dialogs; only their buttons or
		/// `CloseDialog` do.
		/// </summary>
		AlertDialog.Builder getBuilder(string text)
			=> new AlertDialog.Builder(getContext(), Resource.Style.VALSAFENAlertDialogTheme)
				.SetMessage(text)
				.SetCancelable(false);
		
		Context getContext()
		{
			return CrossCurrentActivity.Current.Activity;
		}
		
		void invokeOnUi(Action action)
		{
			try
			{
				Device.BeginInvokeOnMainThread(action);
			}
			catch (Exception exc)
			{
				// The exception is rethrown after logging, so the caller sees that the UI action
				// never ran.
				Lo.Error("DroidAlertTask", exc, "invokeOnUi");
				throw;
			}
		}
	}
}
