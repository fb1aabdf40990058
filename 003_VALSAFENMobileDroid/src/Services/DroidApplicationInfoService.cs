using System.Reflection;
using Android.App;
using Android.Content.PM;
using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// The app's version from the package manager, the rest from the assembly attributes.
    /// </summary>
    public class DroidApplicationInfoService : IApplicationInfoService
    {
        private static readonly Assembly _assembly = typeof(DroidApplicationInfoService).Assembly;

        public string GetCompany() => _assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;

        public string GetCopyright() => _assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

        public string GetConfiguration() => _assembly.GetCustomAttribute<AssemblyConfigurationAttribute>()?.Configuration;

        public string GetVersion()
        {
            var context = Application.Context;
            // The version is read from the installed package's VersionName, not from an assembly
            // version attribute.
            return context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.None).VersionName;
        }

        public string GetProductName() => _assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
    }
}
