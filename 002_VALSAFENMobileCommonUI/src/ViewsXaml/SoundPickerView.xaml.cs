/*
 * Code-behind for a XAML view whose base is parameterized by SoundPickerViewModel; it only loads
 * its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VALSAFEN.Mobile.Common.ViewModels;
using XLabs.Ioc;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public partial class SoundPickerView : BaseView<SoundPickerViewModel>
    {
        public SoundPickerView()
        {
            // Builds the XAML-declared elements; they stay unset until this runs.
            InitializeComponent();
        }
    }
}
