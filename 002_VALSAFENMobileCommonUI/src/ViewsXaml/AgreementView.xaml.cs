/*
 * Code-behind for a XAML page, typed on AgreementViewModel through BaseView, that only loads its
 * compiled markup.
 */
using VALSAFEN.Mobile.Common.ViewModels;
using XLabs.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementView : BaseView<AgreementViewModel>
    {
        #region Constructors

        public AgreementView()
        {
            // Builds the controls declared in the XAML markup; run before touching any of them.
            InitializeComponent();
        }

        #endregion
    }
}
