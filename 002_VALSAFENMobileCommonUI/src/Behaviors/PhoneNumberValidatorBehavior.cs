using System.Text.RegularExpressions;

namespace VALSAFEN.Mobile.Common.UI.Behaviors
{
    /// <summary>
    /// Valid when the text is a phone number: an optional leading + and 6 to 15 digits, which spaces
    /// may group.
    /// </summary>
    public class PhoneNumberValidatorBehavior : EntryBehavior
    {
        private static readonly Regex _PhoneNumber = new Regex(@"^\+?\d{6,15}$");

        protected override bool Validate(string text) => text != null && _PhoneNumber.IsMatch(text.Replace(" ", string.Empty));
    }
}
