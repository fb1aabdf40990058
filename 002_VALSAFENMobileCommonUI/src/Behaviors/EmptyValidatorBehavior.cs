namespace VALSAFEN.Mobile.Common.UI.Behaviors
{
    /// <summary>
    /// Valid when the text is not empty or blank.
    /// </summary>
    public class EmptyValidatorBehavior : EntryBehavior
    {
        protected override bool Validate(string text) => !string.IsNullOrWhiteSpace(text);
    }
}
