namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// How the Dräger gas detector is reached: a paired PAC device (Standard) or its broadcasts.
    /// </summary>
    public enum DragerMode
    {
        Standard,
        Broadcast
    }
}
