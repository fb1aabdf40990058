using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSAFEN.Mobile.Common.Extensions;
using VALSAFEN.Mobile.Common.ViewModels;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailView : BaseView<MessageDetailViewModel>
    {
        private readonly MessageItemViewModel item;

        public MessageDetailView()
        {
            InitializeComponent();
        }

        public MessageDetailView(MessageItemViewModel item)
        {
            InitializeComponent();

            this.item = item;
        }

        /// <summary>
        /// Runs on every binding-context change, so Init can run repeatedly; with the parameterless
        /// constructor, item stays null and Init is skipped.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (item != null) ViewModel.Init(item);
        }
    }
}
