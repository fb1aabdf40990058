/*
 * Checks the local log end to end: a FileService over a fresh temporary folder writes an entry,
 * clears the file and stops writing once the configured timeout has passed. The log switch and
 * timeout live in Config.Application, so Global.Init must run before they are set. The finally
 * block disposes that Global and deletes the folder even when an assertion fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using PCLStorage;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Configuration.Intf;
using VALSAFEN.Mobile.Common.Service;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The local log behind the log screen and the log button.
    /// </summary>
    [Collection("Global")]
    public class FileServiceTests
    {
        [Fact]
        public async Task Local_log_is_written_cleared_and_switched_off_after_its_timeout()
        {
            // A folder named by a new GUID keeps runs apart, so the log file starts absent and no
            // earlier output can satisfy the Contains check.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var global = Global.Init(b => b.RegisterType<ApplicationSettings>().As<IApplicationSettings>());
            try
            {
                Config.Application.IsLogLocal = true;
                // One hour ahead, so the first Write falls inside the allowed window.
                Config.Application.LogTimeout = DateTime.Now.AddHours(1);
                var service = new FileService(new FileSystemFolder(dir));
                service.SetStorageMode(true);

                await service.Write("Info", "Test", "hello log");

                var logFile = Path.Combine(dir, "valsafen.mobile.log.txt");
                Assert.Contains("[Info] Test hello log", File.ReadAllText(logFile));

                await service.Clear();
                Assert.Equal(string.Empty, File.ReadAllText(logFile));
                Assert.Equal(string.Empty, service.Read());

                // Past its timeout, local logging switches itself off.
                Config.Application.LogTimeout = DateTime.Now.AddMinutes(-1);
                await service.Write("Info", "Test", "too late");
                Assert.False(Config.Application.IsLogLocal);
                Assert.DoesNotContain("too late", File.ReadAllText(logFile));
            }
            finally
            {
                global.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
