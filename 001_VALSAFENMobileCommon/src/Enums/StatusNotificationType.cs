namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// What the main status notification shows; None is the plain app-mode hint.
    /// </summary>
    public enum StatusNotificationType
    {
        None,
        Lifecheck,
        Mandown,
        Prealarm
    }
}
