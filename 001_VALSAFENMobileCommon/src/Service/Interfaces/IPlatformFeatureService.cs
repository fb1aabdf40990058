/*
 * Declares email, browser and map hand-offs, each taking one string and returning a bool.
 */
namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IPlatformFeatureService
    {
        bool Email(string emailAddress);

        bool Browse(string websiteUrl);

        bool Map(string address);
    }
}
