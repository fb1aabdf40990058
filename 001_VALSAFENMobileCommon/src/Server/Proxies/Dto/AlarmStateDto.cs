/*
 * Data-only carrier of an alert id, numeric state and action text.
 */
namespace VALSAFEN.Mobile.Common.Server.Proxies.Dto
{
    public class AlarmStateDto
    {
        public int AlertId { get; set; }
        public int State { get; set; }
        public string ActionText { get; set; }
    }
}
