/*
 * Declares a lookup that returns a configuration string for a key.
 */
namespace VALSAFEN.Mobile.Common.Storages
{
    public interface IConfigXmlParser
    {
        string Get(string key);
    }
}
