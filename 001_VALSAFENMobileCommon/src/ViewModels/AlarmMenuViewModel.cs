using VALSAFEN.Mobile.Common.Service.Interfaces;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The side menu of the alarm-only layout (accounts without the lone-worker feature): the same user
    /// heading and closing as the main menu.
    /// </summary>
    public class AlarmMenuViewModel : MenuViewModel
    {
        public AlarmMenuViewModel(IApplicationService applicationService) : base(applicationService)
        {
        }
    }
}
