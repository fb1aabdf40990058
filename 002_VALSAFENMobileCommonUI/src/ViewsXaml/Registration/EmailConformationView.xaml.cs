using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration
{
    // Informa o XAMARIN que os arquivos XAML serao compilados
    [XamlCompilation(XamlCompilationOptions.Compile)]

    // Classe para controlar a full page de email: Codigo em C# da XAML: ContentPage
    public partial class EmailConformationView : BaseView<ViewModels.Registration.EmailConformationViewModel>
    {
        // Construtor padrao quando chama a EmailConformationView
        public EmailConformationView()
        {
            // Builds both grids from the XAML; IsWaitingForValidation shows exactly one, the
            // e-mail form or the code form.
            InitializeComponent();
        }
    }
}
