namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The rescue plan of an alarm, a web page the alarm details open.
    /// </summary>
    public class RescuePlanViewModel : BaseViewModel
    {
        private string _rescuePlanUrl;

        public string RescuePlanUrl
        {
            get => _rescuePlanUrl;
            set => SetProperty(ref _rescuePlanUrl, value);
        }
    }
}
