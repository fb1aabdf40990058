using System;
using Xamarin.Forms;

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

        NamedSize FbMainTextNamedSize { get; }
    }
}
