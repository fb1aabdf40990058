using System.Text.RegularExpressions;

namespace VALSAFEN.Mobile.Common.UI.Behaviors
{
    /// <summary>
    /// Valid when the text is an e-mail address (name@domain.tld).
    /// </summary>
    public class EmailValidatorBehavior : EntryBehavior
    {
        private static readonly Regex _Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        protected override bool Validate(string text) => text != null && _Email.IsMatch(text.Trim());
    }
}
