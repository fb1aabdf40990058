/*
 * Lists the beacon readings that the state machine pushes and lets the user pick their sort order.
 * OnViewAppearing registers for BeaconUpdate and starts the beacon monitor, and OnViewDisappearing
 * undoes both, so tracking runs only while the page is shown. Each update replaces the whole list,
 * and the Beacons getter sorts a fresh copy on every read instead of keeping a sorted one.
 */
using System.Collections.Generic;
using System.Linq;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Models;
using VALSAFEN.Mobile.Common.Statemachine;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The beacon monitor: while shown, beacon tracking runs and the beacons in range are listed,
    /// strongest, by name or newest first.
    /// </summary>
    public class BeaconMonitorViewModel : BaseViewModel
    {
        private List<BeaconData> _beacons = new List<BeaconData>();
        private int _orderOptionIndex;

        /// <summary>
        /// The labels are the enum member names. OrderOptionIndex indexes into this list, so it
        /// must stay between 0 and 2.
        /// </summary>
        public List<KeyValuePair<string, BeaconOrder>> OrderOptions { get; } = new List<KeyValuePair<string, BeaconOrder>>
        {
            new KeyValuePair<string, BeaconOrder>(nameof(BeaconOrder.Rssi), BeaconOrder.Rssi),
            new KeyValuePair<string, BeaconOrder>(nameof(BeaconOrder.Name), BeaconOrder.Name),
            new KeyValuePair<string, BeaconOrder>(nameof(BeaconOrder.Time), BeaconOrder.Time)
        };

        public int OrderOptionIndex
        {
            get => _orderOptionIndex;
            set
            {
                // A new order brings no new data, so only Beacons is announced to make the view
                // re-sort.
                if (SetProperty(ref _orderOptionIndex, value))
                {
                    NotifyPropertyChanged(nameof(Beacons));
                }
            }
        }

        public List<BeaconData> Beacons
        {
            get
            {
                switch (OrderOptions[OrderOptionIndex].Value)
                {
                    case BeaconOrder.Name:
                        // Sorts by UUID, then major, then minor, so beacons that share a UUID stay
                        // together.
                        return _beacons.OrderBy(b => b.Uuid).ThenBy(b => b.Major).ThenBy(b => b.Minor).ToList();
                    case BeaconOrder.Time:
                        return _beacons.OrderByDescending(b => b.UtcTime).ToList();
                    default:
                        // Rssi is the default: the strongest signal comes first, so -50 is listed
                        // before -80.
                        return _beacons.OrderByDescending(b => b.Rssi).ToList();
                }
            }
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            StateMachine.Manager.AddListener<List<BeaconData>>(StateKind.BeaconUpdate, onBeaconUpdate, true);
            StateMachine.Manager.ChangeBeaconTrackingStatus().StartBeaconMonitor();
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            StateMachine.Manager.RemoveListener<List<BeaconData>>(StateKind.BeaconUpdate, onBeaconUpdate, true);
            StateMachine.Manager.ChangeBeaconTrackingStatus().StoptBeaconMonitor();
        }

        private void onBeaconUpdate(List<BeaconData> beacons)
        {
            // The incoming list is stored as it is, replacing the earlier readings rather than
            // merging with them.
            _beacons = beacons;
            NotifyPropertyChanged(nameof(Beacons));
        }
    }
}
