namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    /// <summary>
    /// Kinds of events and status reports sent to the portal; written as member names, so a rename
    /// changes the wire value.
    /// </summary>
    public enum EventKind
    {
        Emergency,
        TestEmergency,
        Lifecheck,
        RemoteLifecheck,
        TestLifecheck,
        ManDown,
        TestManDown,
        ManDownPreAlarm,
        VALSAFENPreAlarm,
        ValsafenEvent,
        TrackingData,
        RepeatedlyTrackingData,
        AppStart,
        AppStop,
        StatusCheck,
        LowBattery,
        CancelEmergency,
        CancelLifecheck,
        CancelManDown
    }
}
