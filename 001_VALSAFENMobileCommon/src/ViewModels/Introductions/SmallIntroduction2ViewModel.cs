namespace VALSAFEN.Mobile.Common.ViewModels.Introductions
{
    /// <summary>
    /// The last introduction slide on small screens.
    /// </summary>
    public class SmallIntroduction2ViewModel : Introduction2ViewModel
    {
    }
}
