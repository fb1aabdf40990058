/*
 * Base for platform dialog helpers: subclasses implement the full alert, confirm and progress
 * dialogs. The short overloads fill in the OK and Cancel button labels from Resources.
 */
using System;
using VALSAFEN.Mobile.Common.Properties;

namespace VALSAFEN.Mobile.Common.Utilities
{
    public abstract class BaseAlertTask : IAlertTask
    {
        public abstract void ShowAlertDialog(string text, string buttonText, Action action);

        /// <summary>
        /// Passes a null action, so implementations must accept a button with no callback.
        /// </summary>
        public void ShowAlertDialog(string text)
        {
            ShowAlertDialog(text, Resources.OK, null);
        }

        public abstract void ShowConfirmDialog(string text, string firstButtonText, string secondButtonText, Action firstButtonAction,
            Action secondButtonAction = null);

        /// <summary>
        /// The positive action goes on the OK button and the optional negative action on Cancel.
        /// </summary>
        public void ShowConfirmDialog(string text, Action positiveAction, Action negativeAction = null)
        {
            ShowConfirmDialog(text, Resources.OK, Resources.Cancel, positiveAction, negativeAction);
        }

        public abstract void ShowAlertProgress(string text, Action onCanceled = null);

        public abstract void CloseDialog();

        public abstract bool IsVisible { get; }
    }
}
