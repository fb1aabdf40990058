namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	using ViewModels;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class AboutView : BaseView<AboutViewModel>
	{
		public AboutView()
		{
			InitializeComponent();

			// The tap command is read from ViewModel, which is set only after the binding context
			// arrives, so the recognizer cannot be created in the constructor.
			BindingContextChanged += (sender, args) =>
			{
				var tapper = new TapGestureRecognizer
				{
					NumberOfTapsRequired = 2,
					Command = ViewModel.OpenLogViewCommand
				};

				// A binding context change replaces the double-tap recognizer of the one before.
				domaimUrlLabel.GestureRecognizers.Clear();
				domaimUrlLabel.GestureRecognizers.Add(tapper);
			};
		}
	}
}
