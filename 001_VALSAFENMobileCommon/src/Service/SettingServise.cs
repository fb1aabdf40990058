namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Registered in ConfigCommon; nothing in the fragment resolves it (settings go through
    /// ISettingsProxy).
    /// </summary>
    public class SettingServise
    {
    }
}
