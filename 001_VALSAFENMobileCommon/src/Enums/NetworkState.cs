namespace VALSAFEN.Mobile.Common.Enums
{    
    /// <summary>
    /// None is zero and stands for a state not yet known. Online and Offline, as the connection
    /// check reports them, are the same states as Connected and Disconnected.
    /// </summary>
    public enum NetworkState
    {
        None = 0,
        Connected,
        Disconnected,
        Online = Connected,
        Offline = Disconnected,
        Lost,
        Reconnect
    }
}
