namespace VALSAFEN.Mobile.Common.ViewModels.Introductions
{
    /// <summary>
    /// The first introduction slide on small screens.
    /// </summary>
    public class SmallIntroduction1ViewModel : Introduction1ViewModel
    {
    }
}
