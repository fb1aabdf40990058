namespace VALSAFEN.Mobile.Common.Enums
{    
    /// <summary>
    /// None is zero and stands for a state not yet known.
    /// </summary>
    public enum NetworkState
    {
        None = 0,
        Connected,
        Disconnected,
        Online,
        Offline,
        Lost,
        Reconnect
    }
}
