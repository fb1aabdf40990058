namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// Follows incoming calls (the platform's phone state listener).
    /// </summary>
    public interface IIncomingCallLisetener
    {
    }
}
