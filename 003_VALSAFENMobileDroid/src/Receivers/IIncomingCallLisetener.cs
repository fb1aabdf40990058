namespace VALSAFEN.Mobile.Droid.Receivers
{
    /// <summary>
    /// Tells whether a call is coming in.
    /// </summary>
    public interface IIncomingCallLisetener
    {
        bool IsRinging { get; }
    }
}
