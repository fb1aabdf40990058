/*
 * Data for a country: ID, name, its region's ID and URL, and a CRM flag.
 */
namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class CountryDto
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int RegionId { get; set; }
        public string RegionUrl { get; set; }
        public bool IsCrmEnabled { get; set; }
    }
}
