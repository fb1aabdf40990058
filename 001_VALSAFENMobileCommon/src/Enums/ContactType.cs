namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// GSMNumber is zero and so the default contact type.
    /// </summary>
    public enum ContactType
    {
        GSMNumber,
        Skype,
    }
}
