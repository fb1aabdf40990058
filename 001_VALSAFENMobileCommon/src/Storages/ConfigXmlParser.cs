/*
 * Loads configuration from an App.config resource embedded in the given assembly and keeps it as a
 * string dictionary that Get reads. The constructor reads the resource text and passes it to
 * Initialize. Initialize takes the value of the appSettings entry keyed "MobileConfig" and uses it
 * to pick the mobileConfig element with that name. For example, with value "Test" the entries of
 * mobileConfig name="Test" are loaded. Any missing step leaves the dictionary empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Common.Storages
{
    public class ConfigXmlParser : IConfigXmlParser
    {
        private const string _Tag = nameof(ConfigXmlParser);

        /// <summary>
        /// Filled only by Initialize; Get reads it.
        /// </summary>
        private readonly Dictionary<string, string> _data = new Dictionary<string, string>();
        private Assembly _configHolderAssembly;

        public ConfigXmlParser(Assembly configHolderAssembly)
        {
            _configHolderAssembly = configHolderAssembly;
            var content = getAppConfigContent();
            Initialize(content);
        }

        private string getAppConfigContent()
        {
            // The match is ordinal and so case-sensitive; if several resource names end in
            // "App.config", only the first one is used.
            var appConfigResourceName = _configHolderAssembly
                .GetManifestResourceNames().FirstOrDefault(name => name.EndsWith("App.config", StringComparison.Ordinal));

            // A null return reaches Initialize, where XDocument.Parse throws; the catch logs the
            // error and the dictionary stays empty.
            if (appConfigResourceName == null) return null;

            var managedStream = _configHolderAssembly.GetManifestResourceStream(appConfigResourceName);

            if (managedStream == null || managedStream.Length == 0) return null;

            using (var sr = new StreamReader(managedStream))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns null for any key that is not loaded.
        /// </summary>
        public string Get(string key)
        {
            if (_data.ContainsKey(key))
                return _data[key];
            return null;
        }

        /// <summary>
        /// Public, so it can be called again; each call adds to the same dictionary.
        /// </summary>
        public void Initialize(string xml)
        {
            try
            {
                var doc = XDocument.Parse(xml);
                var appSettings = doc.Descendants("appSettings").FirstOrDefault();

                if (appSettings == null) return;

                var configName = appSettings
                    .Descendants("add")
                    .FirstOrDefault(x => x.Attr("key") == "MobileConfig");

                if (configName == null) return;

                // Searches the whole document, not only beside appSettings.
                var mobileConfigElement = doc.Descendants("mobileConfig")
                    .FirstOrDefault(x => x.Attr("name") == configName.Attr("value"));

                if (mobileConfigElement == null) return;

                // Descendants also picks up add elements nested deeper inside the chosen element.
                foreach (var configValue in mobileConfigElement.Descendants("add"))
                {
                    var key = configValue.Attr("key");
                    var value = configValue.Attr("value");

                    // Entries where either Attr result is null are skipped rather than stored.
                    if (key == null || value == null) continue;

                    // A duplicate key throws here. The catch logs it, parsing stops, and any
                    // entries added earlier stay loaded.
                    _data.Add(key, value);
                }
            }
            catch (Exception e)
            {
                Lo.Error(_Tag, e, "Error during parsing app.config");
            }
        }
    }
}
