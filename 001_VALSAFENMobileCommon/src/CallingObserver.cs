/*
 * Calls the configured contacts one after another with screen brightness at minimum, running
 * through the contact list LoopCount times. Run builds the sequence, subscribes to the calling
 * state's call-started and call-ended events, and dials the first entry on the main thread. Each
 * call-ended event then either stops, or shows a stop prompt, waits five seconds and dials the
 * next entry. The enumerator, start time, cancel flag and alarm player are shared by these
 * handlers, the delay continuations and Stop, which detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Observers.Interfaces;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using Xamarin.Forms;
using ApplicationResources = VALSAFEN.Mobile.Common.Properties.Resources;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Enums;

namespace VALSAFEN.Mobile.Common
{
    public class CallingObserver: ICallingObserver, IObserver
    {
        private readonly IPhoneService _phoneService;
        private readonly ICallingState _callingState;
        private readonly IDialogService _dialogService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly ISoundPlayerBuilder _soundPlayerBuilder;
        private readonly IBrightnessManager _brightnessManager;

        /// <summary>
        /// Set when a call starts, and reset to default(DateTime) after each call-ended event and
        /// by Stop. An end event with no matching start therefore measures an elapsed time far
        /// above callTimeout.
        /// </summary>
        private DateTime _callingStarted;

        /// <summary>
        /// List&lt;T&gt;.Enumerator is a mutable struct, so it is kept in this field and advanced
        /// through it; MoveNext on a copy would not move this one.
        /// </summary>
        private List<Contact>.Enumerator _contactEnumerator;
        private bool _isCallCanceled;
        private bool _isSkypeInstalled;

        private ISoundPlayer _alarmPlayer;

        /// <summary>
        /// In seconds: a call lasting at least this long ends the whole sequence instead of moving
        /// on to the next contact.
        /// </summary>
        private int callTimeout = 120;

        private struct Contact
        {
            public ContactType Type { get; set; }
            public string Account { get; set; }
        }

        public CallingObserver(IPhoneService phoneService, ICallingState callingState, IDialogService dialogService, IDeviceInfoService deviceInfoService, ISoundPlayerBuilder soundPlayerBuilder, IBrightnessManager brightnessManager)
        {
            _phoneService = phoneService;
            _callingState = callingState;
            _dialogService = dialogService;
            _deviceInfoService = deviceInfoService;
            _soundPlayerBuilder = soundPlayerBuilder;
            _brightnessManager = brightnessManager;
        }

        public bool IsRunning { get; private set; }

        public void Run()
        {
            // A second Run while one is running, or a Run with calling disabled in config, does
            // nothing.
            if (IsRunning || !Config.Application.IsCallingEnabled) { return; }

            IsRunning = true;

            // Must come before getContactList, which reads this flag to decide whether Skype
            // accounts are added.
            _isSkypeInstalled = _deviceInfoService.IsSkypeInstalled();

            _callingState.OutcomingCallStarted += callingStateOnOutcomingCallStarted;
            _callingState.OutcomingCallEnded += callingStateOnOutcomingCallEnded;

            var loopCount = Config.Application.LoopCount;
            var contactList = new List<Contact>();
            var originalContactList = getContactList();

            Device.BeginInvokeOnMainThread(() =>
            {
                _brightnessManager.SetMinBrightness();
            });


            // Repeats the contact list LoopCount times in order. Example: PhoneNumber1 and Skype2
            // set, Skype installed, no third contact and LoopCount 2 gives GSM1, Skype2, GSM1,
            // Skype2. With an empty list MoveNext fails and no call is placed.
            for (int i = 0; i < loopCount; i++)
            {
                foreach (var contact in originalContactList)
                {
                    contactList.Add(contact);
                }
            }

            _contactEnumerator = contactList.GetEnumerator();

            if (_contactEnumerator.MoveNext())
            {
                _alarmPlayer?.Stop();
                _alarmPlayer = null;

                Device.BeginInvokeOnMainThread(() =>
                {
                    call(_contactEnumerator.Current);
                });
            }
        }

        /// <summary>
        /// Runs once per finished outgoing call. A call of 45 s with contacts left shows the
        /// prompt, waits 5 s and then dials the next entry; a call of 130 s, or an exhausted list,
        /// stops.
        /// </summary>
        private async void callingStateOnOutcomingCallEnded(object sender, EventArgs eventArgs)
        {
            // Reset so that only a Stop during this prompt cancels the next call.
            _isCallCanceled = false;

            var callingDuration = DateTime.Now - _callingStarted;

            ICustomDialog dialog = null;

            if (callingDuration.TotalSeconds >= callTimeout)
            {
                Stop();
            }
            else if (_contactEnumerator.MoveNext())
            {
                dialog = await _dialogService.ShowDialog(ApplicationResources.CallingTitle,
                    ApplicationResources.StopCalling,
                    ApplicationResources.Stop,
                    OnStop);

                if (dialog != null)
                {
                    // Resumes only after the delay has passed and the dialog has been closed; a
                    // null dialog skips the wait.
                    await waitBeforCall(5, dialog);
                }

                // Set by Stop (the prompt's button or the alarm's end) while the prompt was showing.
                if (!_isCallCanceled)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        call(_contactEnumerator.Current);
                    });
                }
            }
            else
            {
                Stop();
            }

            _callingStarted = new DateTime();
        }

        /// <summary>
        /// Plays the alarm if needed, then after interval seconds stops it and closes the dialog.
        /// The returned task is that continuation, so awaiting it waits for both.
        /// </summary>
        private Task waitBeforCall(int interval, ICustomDialog dialog)
        {
            playAlarmAidioIfNeed();

            return Task.Delay(TimeSpan.FromSeconds(interval))
                .ContinueWith(t =>
                {
                    _alarmPlayer?.Stop();
                    _alarmPlayer = null;

                    dialog.Close();
                });
        }

        private void OnStop()
        {
            _isCallCanceled = true;
            Stop();
        }

        private void callingStateOnOutcomingCallStarted(object sender, EventArgs eventArgs)
        {
            _callingStarted = DateTime.Now;
        }

        /// <summary>
        /// The alarm and the brightness restore run one second later in a continuation. The state
        /// reset and handler removal happen at once, and a prompt still showing places no next call.
        /// </summary>
        public void Stop()
        {
            Task.Delay(1000).ContinueWith(t =>
            {
                playAlarmAidioIfNeed();
                Device.BeginInvokeOnMainThread(() =>
                {
                    _brightnessManager.SetDefaultBrightness();
                });
            });

            // Clearing IsRunning lets a later Run start a new sequence and subscribe the handlers
            // again.
            IsRunning = false;
            _isCallCanceled = true;
            _callingStarted = new DateTime();
            _callingState.OutcomingCallStarted -= callingStateOnOutcomingCallStarted;
            _callingState.OutcomingCallEnded -= callingStateOnOutcomingCallEnded;
        }

        /// <summary>
        /// Builds and plays an alarm only when EventHelper.IsFired, storing it in _alarmPlayer so
        /// Run or the prompt wait can stop it.
        /// </summary>
        private void playAlarmAidioIfNeed()
        {
            if (Helpers.EventHelper.IsFired)
            {
                _alarmPlayer = _soundPlayerBuilder
                    .SetPlaySound(r => r.PlayAlarmAudio())
                    .SetStopSound(r => r.StopAlarmAudio())
                    .SetSoundSettings(true, true, true)
                    .Build();

                _alarmPlayer.Play();

            }
        }

        /// <summary>
        /// Builds at most three contacts, one per slot, in the order 1 to 3. In each slot a phone
        /// number wins over Skype. Skype is used only when the number is empty and Skype is
        /// installed, and a slot with neither is skipped.
        /// </summary>
        private List<Contact> getContactList()
        {
            var contactList = new List<Contact>();

            if (!string.IsNullOrEmpty(Config.Application.PhoneNumber1))
            {
                contactList.Add(new Contact { Type = ContactType.GSMNumber, Account = Config.Application.PhoneNumber1 });
            }
            else if (!string.IsNullOrEmpty(Config.Application.Skype1) && _isSkypeInstalled)
            {
                contactList.Add(new Contact { Type = ContactType.Skype, Account = Config.Application.Skype1 });
            }

            if (!string.IsNullOrEmpty(Config.Application.PhoneNumber2))
            {
                contactList.Add(new Contact { Type = ContactType.GSMNumber, Account = Config.Application.PhoneNumber2 });
            }
            else if (!string.IsNullOrEmpty(Config.Application.Skype2) && _isSkypeInstalled)
            {
                contactList.Add(new Contact { Type = ContactType.Skype, Account = Config.Application.Skype2 });
            }

            if (!string.IsNullOrEmpty(Config.Application.PhoneNumber3))
            {
                contactList.Add(new Contact { Type = ContactType.GSMNumber, Account = Config.Application.PhoneNumber3 });
            }
            else if (!string.IsNullOrEmpty(Config.Application.Skype3) && _isSkypeInstalled)
            {
                contactList.Add(new Contact { Type = ContactType.Skype, Account = Config.Application.Skype3 });
            }

            return contactList;
        }

        private void call(Contact contact)
        {
            switch (contact.Type)
            {
                case ContactType.GSMNumber:
                    _phoneService.Call(contact.Account);
                    break;
                case ContactType.Skype:
                    if (_isSkypeInstalled) { _phoneService.CallSkype(contact.Account); }
                    break;
            }

            // Three seconds after a Skype contact, the state machine's calling state moves to
            // Skype, whether or not that call was placed.
            Task.Delay(TimeSpan.FromSeconds(3))
                .ContinueWith(t =>
                {
                    if (contact.Type == ContactType.Skype)
                    {
                        StateMachine.Manager.ChangeCallingState().To(CallingState.Skype, true);
                    }
                });
        }
    }
}
