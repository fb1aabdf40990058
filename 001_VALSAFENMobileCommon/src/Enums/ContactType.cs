namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// GSM is zero and so the default contact type.
    /// </summary>
    public enum ContactType
    {
        GSM,
        Skype,
    }
}
