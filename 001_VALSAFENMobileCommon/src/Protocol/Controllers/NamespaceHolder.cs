namespace VALSAFEN.Mobile.Common.Protocol.Controllers
{
    /// <summary>
    /// Keeps the namespace TrafficLightSettingsView imports; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
