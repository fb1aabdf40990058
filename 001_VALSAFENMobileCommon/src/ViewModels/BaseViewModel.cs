using XLabs.Forms.Mvvm;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Base of the app's view models; the status bar refresh of the home tabs looks for it.
    /// </summary>
    public class BaseViewModel : ViewModel
    {
    }
}
