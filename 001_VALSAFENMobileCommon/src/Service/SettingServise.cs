namespace VALSAFEN.Mobile.Common.Service
{
    /// <summary>
    /// Registered in ConfigCommon; nothing resolves it (settings go through
    /// ISettingsProxy).
    /// </summary>
    public class SettingServise
    {
    }
}
