/*
 * Shows toasts and dialogs: general and input dialogs that return an ICustomDialog handle, map
 * layer and map type pickers, group size dialogs, and permission, policy, volume, speakerphone and
 * mode-change notices. Most of its methods can be awaited.
 */
using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models.Notifications;
using Xamarin.Forms.Maps;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IDialogService
    {
        void ShowToast(string text);

        /// <summary>
        /// Only title, message and okText are required; every other button text and callback
        /// defaults to null.
        /// </summary>
        Task<ICustomDialog> ShowDialog(
            string title,
            string message,
            string okText,
            Action OnOk = null,
            string cancelText = null,
            Action OnCancel = null,
            string abortText = null,
            Action OnAbort = null,
            Action<bool> OnDontShow = null);

        /// <summary>
        /// OnOk receives the entered string; hint defaults to null.
        /// </summary>
        Task<ICustomDialog> ShowInputDialog(
            string title,
            string message,
            string okText,
            Action<string> OnOk = null,
            string cancelText = null,
            string hint = null);

        void ShowChangeMapLayerDialog(MapType selectedMapType);

        void ShowChangeMapTypeDialog(MapOption mapOption);

        /// <summary>
        /// Returns the chosen group size as an int, given the current size and the maximum size.
        /// </summary>
        Task<int> ShowGroupSizeDialog(int currentSize, int maxSize);

        Task ShowGroupSizeAndSendToServerDialog(int currentSize, int maxSize);

        void ShowLowVolumeDialog();

        void ShowConformationNotificationDialog(DialogData dialogData);

        Task ShowBackgroundLocationDialog();

        Task ShowPrivacyPolicyDialog(Action action);

        Task ShowBackgroundLocationDialogWithAwait();

        Task ShowReadPhoneStateDialog();

        Task ShowSettingDialog(string message);

        void CloseReadPhoneStateDialog();

        Task ShowLoneworkModeChangedDialog();

        Task ShowSpeakerphoneMessageDialog(bool newtState, bool prevState);
    }
}
