/*
 * Source of a position: GPS (pinned to zero), in-house, or not available.
 */
namespace VALSAFEN.Mobile.Common.Enums
{
    public enum PositionType
    {
        GPS = 0,        
        InhouseMissingCoverage,
        Inhouse,
        NotAvailable
    }
}
