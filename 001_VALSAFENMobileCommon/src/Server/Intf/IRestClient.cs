/*
 * Starts a REST request for a URL with one of four HTTP verbs.
 */
namespace VALSAFEN.Mobile.Common.Server.Intf
{
    public interface IRestClient
    {
        IRestRequest Get(string url);
        IRestRequest Post(string url);
        IRestRequest Put(string url);
        IRestRequest Delete(string url);
    }
}
