/*
 * Lets the user enter a contact either as a GSM number or, when the device service reports Skype
 * installed, as a Skype name, kept in a two-way bound ContactItem. Picker selection toggles which
 * entry is shown and writes the contact type into the item. Each text change in an entry is copied
 * into the item. Binding a new item hooks its ContactChanged callback to push the item's values
 * back into the picker and entries, and wires the phone-contact button to the item's command.
 */
using System;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.ViewModels.Settings;
using XLabs.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPicker : ContentView
    {

        public ContactPicker()
        {
           

			InitializeComponent();

            // Picker indexes map to ContactType by cast, so the order of these Add calls has to
            // match the enum values. A lone GSM item leaves the picker disabled.
            TypePicker.Items.Add(VALSAFEN.Mobile.Common.Properties.Resources.GSMNumberTitle);
            if (Ioc.Resolve<IDeviceInfoService>().IsSkypeInstalled())
                TypePicker.Items.Add(VALSAFEN.Mobile.Common.Properties.Resources.SkypeTitle);
            if (TypePicker.Items.Count == 1)
                TypePicker.IsEnabled = false;

            TypePicker.SelectedIndexChanged +=
                (s, e) =>
                {
                    // Any index other than the GSM one shows the Skype entry and sets the type to
                    // Skype.
                    if (TypePicker.SelectedIndex == (int)ContactType.GSMNumber)
                    {
                        SkypeEntry.IsVisible = false;
                        PhoneNumberEntry.IsVisible = true;
                        PhoneContactButton.IsVisible = PhoneNumberEntry.IsVisible;
                        PhoneNumberEntry.Text = PhoneNumberEntry.Text;
                        ContactData.ContactType = ContactType.GSMNumber;
                    }
                    else
                    {
                        SkypeEntry.IsVisible = true;
                        PhoneNumberEntry.IsVisible = false;
                        PhoneContactButton.IsVisible = PhoneNumberEntry.IsVisible;
                        ContactData.ContactType = ContactType.Skype;
                    }
                    // Off Android the contact button stays hidden whatever the selection.
                    if (Device.OS != TargetPlatform.Android)
                        PhoneContactButton.IsVisible = false;
                };

            // Every keystroke is copied into the bound item, including text set by fillEntries.
            SkypeEntry.TextChanged += (sender, args) =>
            {
                ContactData.Skype = args.NewTextValue;
            };

            PhoneNumberEntry.TextChanged += (sender, args) =>
            {
                ContactData.PhoneNumber = args.NewTextValue;
            };
        }

        /// <summary>
        /// Plain pass-through to the XAML label with no bindable backing, like the two placeholder
        /// properties below, so it can be set but not bound.
        /// </summary>
        public string NumberLabel
        {
            get
            {
                return this.NumberLabelView.Text;
            }

            set
            {
                this.NumberLabelView.Text = value;
            }
        }

        public string SkypePlaceholder
        {
            get
            {
                return this.SkypeEntry.Placeholder;
            }

            set
            {
                this.SkypeEntry.Placeholder = value;
            }
        }

        public string PhonePlaceholder
        {
            get
            {
                return PhoneNumberEntry.Placeholder;
            }

            set
            {
                this.PhoneNumberEntry.Placeholder = value;
            }
        }

        /// <summary>
        /// Two-way by default; every assignment, whether from code or a binding, goes through
        /// contactDataPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ContactDataProperty = BindableProperty.Create<ContactPicker, ContactItem>(p => p.ContactData, default(ContactItem), defaultBindingMode: BindingMode.TwoWay, propertyChanged: contactDataPropertyChanged);

        private static void contactDataPropertyChanged(BindableObject bindable, ContactItem oldvalue, ContactItem newvalue)
        {
            var ctrl = bindable as ContactPicker;
            // A null item changes nothing here, and the previous item's callback then returns
            // early because that item no longer equals ContactData.
            if (ctrl != null && newvalue != null)
            {
                // Assignment replaces any callback already on the item, so an item drives only one
                // picker at a time.
                newvalue.ContactChanged = (o, e) =>
                {
                    var changedItem = o as ContactItem;
                    // An item replaced since by another one leaves this control alone.
                    if (ctrl.ContactData != changedItem)
                        return;
                    // The type is derived from the Skype text: blank or whitespace selects GSM,
                    // and any other text selects Skype. The index is set only when it differs, so
                    // the selection handler runs only on a real change.
                    var newIndex = String.IsNullOrWhiteSpace(changedItem.Skype) ? (int)ContactType.GSMNumber : (int)ContactType.Skype;
                    if (ctrl.TypePicker.SelectedIndex != newIndex)
                        ctrl.TypePicker.SelectedIndex = newIndex;
                    fillEntries(ctrl, changedItem);
                };

                // The initial selection follows ContactType rather than the Skype text, and
                // setting it runs the selection handler. Entry text is filled only when the item
                // raises ContactChanged.
                if (newvalue.ContactType == ContactType.GSMNumber)
                    ctrl.TypePicker.SelectedIndex = (int)ContactType.GSMNumber;
                else
                    ctrl.TypePicker.SelectedIndex = (int)ContactType.Skype;

                // The recognizer of the item bound before is replaced, so a tap runs this item's
                // command only.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Command = newvalue.ContactPickerCommand;
                ctrl.PhoneContactButton.GestureRecognizers.Clear();
                ctrl.PhoneContactButton.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        public ContactItem ContactData
        {
            // Bindings call GetValue and SetValue directly, so any extra logic belongs in the
            // changed callback, not in this setter.
            get { return (ContactItem)GetValue(ContactDataProperty); }
            set
            {
                SetValue(ContactDataProperty, value);
            }
        }

        /// <summary>
        /// Setting Text raises the entries' TextChanged handlers, which copy these same values back
        /// into ContactData.
        /// </summary>
        static internal void fillEntries(ContactPicker picker, ContactItem item)
        {
            picker.PhoneNumberEntry.Text = item.PhoneNumber;
            picker.SkypeEntry.Text = item.Skype;
        }
    }
}
