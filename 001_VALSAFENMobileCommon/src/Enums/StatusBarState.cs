namespace VALSAFEN.Mobile.Common.Enums
{
    // If you edited this, you should add just new entries at the end (cause this is used with storage).
    public enum StatusBarState
    {
        /// <summary>
        /// Stored by its numeric value, so reordering or inserting members corrupts saved states.
        /// </summary>
        NoConnectionState,
        UnknownErrorState,
        Forbidden,
        DemoMode,
        EmptyUrl,
        Limited,
        ButtonNotConnected,
        ButtonReconnection,
        AlarmNotSentToServer
    }
}
