namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IApplicationInfoService
    {
        /// <summary>
        /// Read-only information about the app build.
        /// </summary>
        string GetCompany();
        string GetCopyright();
        string GetConfiguration();
        string GetVersion();
        string GetProductName();
    }
}
