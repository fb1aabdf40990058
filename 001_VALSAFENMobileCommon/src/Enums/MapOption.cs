namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// GoogleMap is zero and so the default map.
    /// </summary>
    public enum MapOption
    {
        GoogleMap,
        RailwayMap
    }
}
