using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Properties;
using VALSAFEN.Mobile.Common.Server.Proxies;
using VALSAFEN.Mobile.Common.Server.Proxies.Dto;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One alarm of the organisation: an item of the alarm list, and the details page that takes
    /// the item over (Init). On the page the alarm is accepted, closed and given a protocol text
    /// through the server, which answers the alarm as it now holds it; the rescue plan opens on
    /// its own page.
    /// </summary>
    public class AlarmDetailsViewModel : BaseViewModel
    {
        private readonly IAlarmProxy _alarmProxy;
        private readonly IDialogService _dialogService;
        private AlarmDto _alarm = new AlarmDto { StateCode = (int)AlarmState.Unknown };

        public AlarmDetailsViewModel(IAlarmProxy alarmProxy, IDialogService dialogService)
        {
            _alarmProxy = alarmProxy;
            _dialogService = dialogService;

            AcceptCommand = new Command(async () => await setState(null, AlarmState.Accepted));
            CloseCommand = new Command(async () => await setState(null, AlarmState.Closed));
            SendProtocolCommand = new Command(() => _dialogService.ShowInputDialog(Resources.SendProtocol, null, Resources.SendButton,
                async text => await setState(text, AlarmState.ProtocolWritten), Resources.Cancel));
            ReadRescuePlanCommand = new Command(async () =>
            {
                await setState(null, AlarmState.RescueplanViewed);
                await Navigation.PushAsync<RescuePlanViewModel>((viewModel, page) => viewModel.RescuePlanUrl = _alarm.RescuePlanUrl);
            });
        }

        /// <summary>
        /// An item of the alarm list.
        /// </summary>
        public AlarmDetailsViewModel(AlarmDto alarm)
        {
            _alarm = alarm;
        }

        public Command AcceptCommand { get; }

        public Command CloseCommand { get; }

        public Command SendProtocolCommand { get; }

        public Command ReadRescuePlanCommand { get; }

        public int AlarmId => _alarm.Id;

        public string UserName => _alarm.MemberName;

        public string LocationName => _alarm.Location;

        /// <summary>
        /// The list shows what can be done with the alarm too.
        /// </summary>
        public AlarmState State => AlarmState;

        public PositionType PositionType => Enum.TryParse(_alarm.PositionType, out PositionType type) ? type : PositionType.NotAvailable;

        /// <summary>
        /// The alarm was raised by this device.
        /// </summary>
        public bool IsOwnAlarm => _alarm.Identifier == Config.Application.DeviceId;

        /// <summary>
        /// What can be done with the alarm in the state the server holds: Raised (accept), Accepted
        /// (rescue plan), Closed and Resolved (cancelled by its member) take a protocol; other states
        /// as they are.
        /// </summary>
        public AlarmState AlarmState
        {
            get
            {
                var state = (AlarmState)_alarm.StateCode;
                switch (state)
                {
                    case AlarmState.Received:
                    case AlarmState.Open:
                    case AlarmState.Scalated:
                    case AlarmState.Repeated:
                    case AlarmState.Delayed:
                    case AlarmState.Pending:
                        return AlarmState.Raised;
                    case AlarmState.Accepted:
                    case AlarmState.Overtaken:
                    case AlarmState.RescueplanViewed:
                        return AlarmState.Accepted;
                    case AlarmState.Closed:
                    case AlarmState.ProtocolWritten:
                    case AlarmState.DelayedProtocolWritten:
                        return AlarmState.Closed;
                    case AlarmState.Canceled:
                        return AlarmState.Resolved;
                    default:
                        return state;
                }
            }
        }

        /// <summary>
        /// An alarm is closed once raised, accepted or not.
        /// </summary>
        public bool IsCloseButtonVisible => AlarmState == AlarmState.Raised || AlarmState == AlarmState.Accepted;

        /// <summary>
        /// The page of the alarm's location.
        /// </summary>
        public string AlarmDetailUrl => _alarm.LocationUrl;

        public void Init(AlarmDetailsViewModel item)
        {
            _alarm = item._alarm;
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// A failed call leaves the alarm as it was.
        /// </summary>
        private async Task setState(string actionText, AlarmState state)
        {
            var alarm = await _alarmProxy.SetAlarmState(actionText, _alarm.Id, state);
            if (alarm != null)
            {
                _alarm = alarm;
                NotifyPropertyChanged(string.Empty);
            }
        }
    }
}
