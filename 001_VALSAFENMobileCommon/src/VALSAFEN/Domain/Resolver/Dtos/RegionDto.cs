/*
 * Data for a region: ID, name, base URL and a hidden flag.
 */
namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class RegionDto
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string BaseUrl { get; set; }
        public bool IsHiden { get; set; }
    }
}
