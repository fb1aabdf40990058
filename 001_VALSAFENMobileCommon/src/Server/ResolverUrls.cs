using VALSAFEN.Mobile.Common.Storages;

namespace VALSAFEN.Mobile.Common.Server
{
    public static class ResolverUrls
    {
        private const string _ResolverBaseUrlKey = "ResolverBaseUrl";

        /// <summary>
        /// Absolute URL of a call to the central resolver, whose base URL App.config holds.
        /// </summary>
        public static string ResolverUrl(this IConfigXmlParser configXmlParser, string path)
        {
            return configXmlParser.Get(_ResolverBaseUrlKey) + path;
        }
    }
}
