/*
 * Declares alert dialogs and a visibility flag. It covers a plain alert with or without one button
 * and action, and a confirm dialog with either two button texts or only positive and negative
 * actions, where the second action is optional. It also covers a progress alert with an optional
 * cancel callback, and a call to close the dialog.
 */
using System;

namespace VALSAFEN.Mobile.Common.Utilities
{
    public interface IAlertTask
    {
        void ShowAlertDialog(string text, string buttonText, Action action);

        void ShowAlertDialog(string text);

        void ShowConfirmDialog(string text, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction = null);

        void ShowConfirmDialog(string text, Action positiveAction, Action negativeAction = null);

        void ShowAlertProgress(string text, Action onCanceled = null);

        void CloseDialog();

        bool IsVisible { get; }
    }
}
