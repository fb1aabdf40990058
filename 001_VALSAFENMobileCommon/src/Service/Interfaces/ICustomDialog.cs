/*
 * Handle to a shown dialog; IDialogService returns it so callers can close it.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ICustomDialog
    {
        void Show();
        void Close();
    }
}
