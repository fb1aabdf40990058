/*
 * One log record: event time and type, device ID, profile name and selected country ID.
 */
using System;

namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class LogDto
    {
        public DateTime EventTime { get; set; }
        public string ProfileFullName { get; set; }
        public string DeviceId { get; set; }
        public LogEventType EventType { get; set; }
        public int SelectedCountryId { get; set; }
    }
}
