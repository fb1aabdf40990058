/*
 * Declares the phone actions: calling a number or a Skype account, each returning a bool, reading
 * the phone number, and showing the contact list.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IPhoneService
    {
        bool Call(string phoneNumber);

        bool CallSkype(string account);

        string GetPhoneNumber();

        void ShowContactList();
    }
}
