/*
 * Lowers the system screen brightness and later puts it back. The user's value is saved on the
 * first lowering only, so repeated SetMinBrightness calls keep the original value rather than 1.
 * SetDefaultBrightness restores that value once and forgets it. Both do nothing without the
 * write-settings permission.
 */
using Android.App;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;
using Settings = Android.Provider.Settings;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Dims the screen to the minimum during calls and gives the user's brightness back afterwards
    /// (system setting, needs the write-settings permission).
    /// </summary>
    public class DroidBrightnessManager : IBrightnessManager
    {
        private const string _Tag = nameof(DroidBrightnessManager);
        private const int _MinBrightness = 1;
        /// <summary>
        /// Null means nothing is saved and there is nothing to restore.
        /// </summary>
        private int? _defaultBrightness;

        public void SetMinBrightness()
        {
            var resolver = Application.Context.ContentResolver;
            if (!Settings.System.CanWrite(Application.Context))
            {
                Lo.Warn(_Tag, "no write settings permission");
                return;
            }
            // The ??= saves only when nothing is saved yet. If the setting cannot be read, 128 is
            // saved as the value to restore.
            _defaultBrightness ??= Settings.System.GetInt(resolver, Settings.System.ScreenBrightness, 128);
            Settings.System.PutInt(resolver, Settings.System.ScreenBrightness, _MinBrightness);
        }

        public void SetDefaultBrightness()
        {
            if (_defaultBrightness == null || !Settings.System.CanWrite(Application.Context))
                return;
            Settings.System.PutInt(Application.Context.ContentResolver, Settings.System.ScreenBrightness, _defaultBrightness.Value);
            // The saved value is cleared so the next SetMinBrightness saves whatever brightness is
            // current at that time.
            _defaultBrightness = null;
        }
    }
}
