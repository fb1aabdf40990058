/*
 * Declares a progress dialog that can be shown, hidden and given a new message.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IProgressDialog
    {
        void ChangeMessage(string message);

        void Show();

        void Hide();
    }
}
