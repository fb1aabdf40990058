namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// The running app, as the view models see it.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Replaces the introduction with the main pages.
        /// </summary>
        void ShowMainContent();
    }
}
