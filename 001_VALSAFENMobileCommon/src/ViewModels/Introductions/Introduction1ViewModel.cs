namespace VALSAFEN.Mobile.Common.ViewModels.Introductions
{
    /// <summary>
    /// The first introduction slide: a welcome text, nothing to tap.
    /// </summary>
    public class Introduction1ViewModel : BaseViewModel
    {
    }
}
