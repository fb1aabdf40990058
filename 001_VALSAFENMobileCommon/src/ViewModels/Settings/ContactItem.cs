using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels.Settings
{
    /// <summary>
    /// One of the three contacts called during an alarm (CallingObserver): a phone number or a
    /// Skype name, kept in the settings slot of its number.
    /// </summary>
    public class ContactItem : BaseViewModel
    {
        private readonly int _slot;
        private readonly Action _changed;
        private ContactType _contactType;
        private string _phoneNumber;
        private string _skype;

        public ContactItem(int slot, Action changed)
        {
            _slot = slot;
            _changed = changed;
            ContactPickerCommand = new Command(() => Ioc.Resolve<IPhoneService>().ShowContactList());
        }

        /// <summary>
        /// Told when the item was read again from the settings.
        /// </summary>
        public EventHandler ContactChanged { get; set; }

        /// <summary>
        /// Opens the phone's contacts to look a number up.
        /// </summary>
        public ICommand ContactPickerCommand { get; }

        public ContactType ContactType
        {
            get => _contactType;
            set
            {
                if (Equals(_contactType, value))
                {
                    return;
                }

                _contactType = value;
                save();
            }
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (Equals(_phoneNumber, value))
                {
                    return;
                }

                _phoneNumber = value;
                save();
            }
        }

        public string Skype
        {
            get => _skype;
            set
            {
                if (Equals(_skype, value))
                {
                    return;
                }

                _skype = value;
                save();
            }
        }

        /// <summary>
        /// A slot holding only a Skype name is a Skype contact.
        /// </summary>
        public void Load()
        {
            var settings = Config.Application;
            _phoneNumber = _slot == 1 ? settings.PhoneNumber1 : _slot == 2 ? settings.PhoneNumber2 : settings.PhoneNumber3;
            _skype = _slot == 1 ? settings.Skype1 : _slot == 2 ? settings.Skype2 : settings.Skype3;
            _contactType = string.IsNullOrEmpty(_phoneNumber) && !string.IsNullOrEmpty(_skype) ? ContactType.Skype : ContactType.GSMNumber;
            ContactChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the chosen kind is stored, as the calls prefer a number to a Skype name.
        /// </summary>
        private void save()
        {
            var settings = Config.Application;
            var phoneNumber = _contactType == ContactType.GSMNumber && !string.IsNullOrWhiteSpace(_phoneNumber) ? _phoneNumber.Trim() : null;
            var skype = _contactType == ContactType.Skype && !string.IsNullOrWhiteSpace(_skype) ? _skype.Trim() : null;
            switch (_slot)
            {
                case 1:
                    settings.PhoneNumber1 = phoneNumber;
                    settings.Skype1 = skype;
                    break;
                case 2:
                    settings.PhoneNumber2 = phoneNumber;
                    settings.Skype2 = skype;
                    break;
                default:
                    settings.PhoneNumber3 = phoneNumber;
                    settings.Skype3 = skype;
                    break;
            }

            _changed();
        }
    }
}
