/*
 * Data-only shape of one alarm record with no logic: each member is a public auto-property, so it
 * holds exactly what the filling code or serializer assigns. State, device type, connection state,
 * member and organisation each appear as a number beside a text field, and nothing here keeps
 * those pairs consistent.
 */
namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    public class AlarmDto
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string State { get; set; }
        public int StateCode { get; set; }
        public int ExtraTime { get; set; }
        public double Execution { get; set; }
        public int ExecutionDelay { get; set; }
        public int ExecutionCountdown { get; set; }
        public int EventId { get; set; }
        public double Time { get; set; }
        public double ReceivedTime { get; set; }
        public double TimeAge { get; set; }
        public string Location { get; set; }
        public string Position { get; set; }
        public string PositionType { get; set; }
        public double LocationAge { get; set; }
        public string LocationUrl { get; set; }
        public string LocationDetail { get; set; }
        public string Identifier { get; set; }
        public int DeviceType { get; set; }
        public string DeviceTypeDesc { get; set; }

        public int ConnectionState { get; set; }
        public string ConnectionStateDesc { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public string Organisation { get; set; }
        public int OrganisationId { get; set; }
        /// <summary>
        /// Defaults to false when never assigned.
        /// </summary>
        public bool ReadState { get; set; }
        public string RescuePlanUrl { get; set; }
    }
}
