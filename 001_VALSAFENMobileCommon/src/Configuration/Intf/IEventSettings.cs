namespace VALSAFEN.Mobile.Common.Configuration.Intf
{
    /// <summary>
    /// Event state kept across restarts and handed between the button handler and the activities.
    /// </summary>
    public interface IEventSettings
    {
        /// <summary>
        /// An event could not be sent and must be sent again.
        /// </summary>
        bool IsNeedResendEvent { get; set; }

        /// <summary>
        /// Minutes the lifecheck option adds to a fired lifecheck before it expires.
        /// </summary>
        int LifecheckOptionDelay { get; set; }

        /// <summary>
        /// The red key asked for an emergency start; read by the launched activity.
        /// </summary>
        bool IsRedKeyPressed { get; set; }

        /// <summary>
        /// The red key asked for the emergency to stop; read by the launched activity.
        /// </summary>
        bool IsStopEmergencyAction { get; set; }
    }
}
