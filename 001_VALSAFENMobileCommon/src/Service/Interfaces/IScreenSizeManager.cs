using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface IScreenSizeManager
    {
        /// <summary>
        /// Raised when the top feature bar changes; listeners get the new parameters in the event.
        /// </summary>
        event EventHandler<FbParams> TopFeatureBarChanged;

        FbParams GetFbParams();

        void OnTopFeatureBarChanged();
        /// <summary>
        /// Text size of the feature bar for this screen.
        /// </summary>
        Xamarin.Forms.NamedSize FbMainTextNamedSize { get; }
    }
}
