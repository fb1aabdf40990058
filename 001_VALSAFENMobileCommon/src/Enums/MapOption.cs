namespace VALSAFEN.Mobile.Common.Enums
{
    /// <summary>
    /// OpenStreetMaps is zero and so the default map.
    /// </summary>
    public enum MapOption
    {
        OpenStreetMaps,
        RailwayMaps
    }
}
