using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    /// <summary>
    /// Layout of the feature bar for the current screen: proportional bounds of its top, main and
    /// bottom rows and the icon sizes in them.
    /// </summary>
    public class FbParams
    {
        public Rectangle TopLayoutBounds { get; set; }

        public Rectangle MainLayoutBounds { get; set; }

        public Rectangle BottomLayoutBounds { get; set; }

        public double TopIconSize { get; set; }

        public double MainIconSize { get; set; }

        public double UnderlineSize { get; set; }

        public bool IsTopFrameVisible { get; set; }
    }
}
