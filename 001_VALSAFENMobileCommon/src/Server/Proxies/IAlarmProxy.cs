/*
 * Server access for alarms: list them, or set one alarm's state by id and get the updated alarm
 * back.
 */
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Server.Proxies
{
    public interface IAlarmProxy
    {
        Task<List<AlarmDto>> GetAlarms();

        Task<AlarmDto> SetAlarmState(string actionText, int alarmId, AlarmState alarmState);
    }
}
