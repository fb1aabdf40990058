namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// Connection of the paired Dräger PAC device; None until one is paired.
    /// </summary>
    public enum DragerPacState
    {
        None,
        Connected,
        Disconnected
    }
}
