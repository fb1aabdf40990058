/*
 * Shows alarm details from XAML; an item given to the constructor is kept and, each time the
 * binding context changes, passed to the view's ViewModel through Init.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmDetailsView : BaseView<AlarmDetailsViewModel>
    {
        readonly AlarmDetailsViewModel item;
        public AlarmDetailsView()
        {
            InitializeComponent();
        }

        public AlarmDetailsView(AlarmDetailsViewModel item)
        {
            InitializeComponent();
            this.item = item;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only views built with an item call Init; the parameterless constructor leaves item
            // null, so Init is skipped.
            if (this.item != null) ViewModel.Init(item);
        }
    }
}
