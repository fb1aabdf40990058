using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common.Models
{
    /// <summary>
    /// Audio device entry: Id, Name and current State.
    /// </summary>
    public class AudioDeviceData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public AudioDeviceState State { get; set; }
    }
}
