using VALSAFEN.Domain.Resolver.Dtos;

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

        /// <summary>
        /// Replaces the introduction with the e-mail validation page.
        /// </summary>
        void ShowValidationContent();

        /// <summary>
        /// Replaces the e-mail validation with the registration form, filled from the resolver's user.
        /// </summary>
        void ShowRegistrationContent(UserResponseDto user);

        /// <summary>
        /// Enables the Bluetooth scan modes that the settings, the application mode behaviour and the
        /// paired Dräger device call for.
        /// </summary>
        void CheckBleScanningMode();
    }
}
