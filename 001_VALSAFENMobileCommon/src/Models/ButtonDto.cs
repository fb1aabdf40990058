/*
 * Button identity with its battery level and a long UTC time value.
 */
namespace VALSAFEN.Mobile.Common.Models
{
    public class ButtonDto
    {
        public string ButtonID { get; set; }

        public int BatteryLevel { get; set; }

        public long UtcTime { get; set; }
    }
}
