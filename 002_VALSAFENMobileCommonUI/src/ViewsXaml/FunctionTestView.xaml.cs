using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    /// <summary>
    ///     View tests
    /// </summary>
    public partial class FunctionTestView : BaseView<FunctionTestViewModel>
    {
        /// <summary>
        /// Function Tests
        /// </summary>
        public FunctionTestView()
        {
            // Builds the layout from FunctionTestView.xaml; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
