/*
 * Declares view models that supply a list of StatusBarItem for the status bar.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    public interface IViewModelStatusBar
    {
        List<StatusBarItem> GetStatusBarItems();
    }
}
