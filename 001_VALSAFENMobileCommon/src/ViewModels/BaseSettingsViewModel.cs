using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// Base of the settings screens' view models: a settings screen shows the base status bar items.
    /// </summary>
    public class BaseSettingsViewModel : BaseViewModel
    {
        private readonly IStatusBarService _statusBarService;
        private bool _isChanged;

        public BaseSettingsViewModel(IStatusBarService statusBarService)
        {
            _statusBarService = statusBarService;
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            _statusBarService.ShowBaseStatusBarItems();
        }

        /// <summary>
        /// The settings changed on the screen reach the portal when the screen is left.
        /// </summary>
        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            if (_isChanged)
            {
                _isChanged = false;
                _ = Ioc.Resolve<ISettingsProxy>().SendSettings();
            }
        }

        /// <summary>
        /// A restricted user sees the settings but cannot change them.
        /// </summary>
        public bool IsEditable => !StateMachineHelper.IsRestrictedMode;

        /// <summary>
        /// Marks a stored setting of the screen as changed.
        /// </summary>
        protected void Changed([CallerMemberName] string propertyName = null)
        {
            _isChanged = true;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Picker options of whole seconds or minutes, shown as mm:ss or hh:mm.
        /// </summary>
        protected static List<KeyValuePair<string, int>> TimeOptions(bool minutes, params int[] values)
        {
            return values.Select(v => new KeyValuePair<string, int>(minutes ? TimeSpan.FromMinutes(v).ToString(@"hh\:mm") : TimeSpan.FromSeconds(v).ToString(@"mm\:ss"), v)).ToList();
        }

        /// <summary>
        /// The index of the option holding the value; -1 when none does.
        /// </summary>
        protected static int IndexOf<T>(List<KeyValuePair<string, T>> options, T value)
        {
            return options.FindIndex(o => EqualityComparer<T>.Default.Equals(o.Value, value));
        }

        /// <summary>
        /// Stores the option at the index as a changed setting. An index off the list (a picker
        /// without items gives -1) is refused, the current one ignored; both return false.
        /// </summary>
        protected bool Select<T>(List<KeyValuePair<string, T>> options, int index, int currentIndex, Action<T> store, [CallerMemberName] string propertyName = null)
        {
            if (index < 0 || index >= options.Count || index == currentIndex)
            {
                return false;
            }

            store(options[index].Value);
            Changed(propertyName);
            return true;
        }
    }
}
