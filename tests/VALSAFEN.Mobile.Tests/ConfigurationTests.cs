/*
 * Checks the configuration without starting the app: the App.config embedded in the assembly that
 * holds Config, and AccountSettings kept in a JSON file in the temp folder.
 */
using System;
using System.IO;
using Plugin.Settings;
using VALSAFEN.Domain.Resolver.Dtos;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Storages;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// How the app finds its servers: the resolver from the embedded App.config, the portal from the chosen country.
    /// </summary>
    public class ConfigurationTests
    {
        [Fact]
        public void Embedded_app_config_names_the_resolver()
        {
            var parser = new ConfigXmlParser(typeof(Config).Assembly);

            Assert.Equal("http://127.0.0.1:5080/", parser.Get("ResolverBaseUrl"));
            // Get gives null for a key the embedded file does not set.
            Assert.Null(parser.Get("MobileConfig"));
        }

        [Fact]
        public void Selected_country_sets_the_portal_address_and_is_kept()
        {
            // A unique name per run; the file is deleted in finally.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                var account = new AccountSettings(new FileSettings(path), null);
                // Before a country is chosen, the portal address is empty.
                Assert.Equal(string.Empty, account.ServerBaseUrl);

                account.SelectedCountry = new CountryDto { ID = 7, Name = "Testland", RegionUrl = "http://127.0.0.1:5080/portal/" };
                Assert.Equal("http://127.0.0.1:5080/portal/", account.ServerBaseUrl);

                // A second AccountSettings over the same file reads the country back, so the
                // setter stored the country itself and not only the address.
                var reopened = new AccountSettings(new FileSettings(path), null);
                Assert.Equal("http://127.0.0.1:5080/portal/", reopened.ServerBaseUrl);
                Assert.Equal("Testland", reopened.SelectedCountry.Name);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
