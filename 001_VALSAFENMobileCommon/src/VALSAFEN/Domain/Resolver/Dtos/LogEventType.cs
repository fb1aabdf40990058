namespace VALSAFEN.Domain.Resolver.Dtos
{
    /// <summary>
    /// Why a country choice is logged at the resolver.
    /// </summary>
    public enum LogEventType
    {
        Registration,
        RegionChanged
    }
}
