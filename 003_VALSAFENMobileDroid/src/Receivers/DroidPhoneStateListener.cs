/*
 * Turns Android telephony callbacks into app state and events. Service-state transitions are
 * reported to the network listener as Reconnect or Lost, and GSM signal strength is forwarded as
 * an int event. Call-state changes set the ringing, offhook and idle flags, drive the calling
 * state machine and detect outgoing calls from a short history of states. The history and all
 * flags are static and shared by every instance; only the previous service state is kept per
 * instance.
 */
using Android.Content;
using Android.Telephony;

using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Statemachine;
using VALSAFEN.Mobile.Common.Statemachine.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;

using XLabs;
using EventArgs = System.EventArgs;

namespace VALSAFEN.Mobile.Droid.Receivers
{
  public class DroidPhoneStateListener : PhoneStateListener, IGsmSignalStrengthListener, IIncomingCallLisetener, ICallingState
  {
    private static bool _outcomingCall;
    /// <summary>
    /// Recent call states, oldest first; OnCallStateChanged keeps it at no more than 11 entries.
    /// </summary>
    private static Queue<CallState> _callStates = new Queue<CallState>();

    private static List<CallState> _outcomingCallStartedPattern =
      new List<CallState> { CallState.Idle, CallState.Offhook };

    private static List<CallState> _outcomingCallEndedPattern =
      new List<CallState> { CallState.Offhook, CallState.Idle };

    /// <summary>
    /// Starts at the enum default, which is InService, so a first InService report raises nothing
    /// and a first report of any other state raises Lost.
    /// </summary>
    private PhoneState _prevPhoneState;

    public event EventHandler<EventArgs<int>> SignalStrengthChanged;

    private static bool _isOffhook;
    private static bool _isIdle;
    private static bool _isRinging;

    /// <summary>
    /// Setting true clears the idle and offhook flags, while setting false leaves them unchanged.
    /// Unlike the other two setters, this one ignores a value equal to the current one.
    /// </summary>
    public bool IsRinging
    {
      get => _isRinging;
      private set
      {
        if (_isRinging != value)
        {
          _isRinging = value;
          _isIdle = !value && _isIdle;
          _isOffhook = !value && _isOffhook;
        }
      }
    }

    public bool IsOffhook
    {
      get => _isOffhook;
      private set
      {
        _isOffhook = value;
        _isIdle = !value && _isIdle;
        _isRinging = !value && _isRinging;
      }
    }

    public bool IsIdle
    {
      get => _isIdle;
      private set
      {
        _isIdle = value;
        _isOffhook = !value && _isOffhook;
        _isRinging = !value && _isRinging;
      }
    }

    public bool OutcomingCall => _outcomingCall;

    public event EventHandler OutcomingCallStarted;
    public event EventHandler OutcomingCallEnded;

    public override void OnServiceStateChanged(ServiceState serviceState)
    {
      // When calling is disabled or no listener is registered, nothing is reported and
      // _prevPhoneState is not updated, so the next check compares against an older state.
      if (Config.Application.IsCallingEnabled && Ioc.Resolve<INetworkStateListener>() is { } networkService)
      {
        // Entering service reports Reconnect and leaving it reports Lost.
        if (serviceState.State == PhoneState.InService && _prevPhoneState != PhoneState.InService)
        {
          networkService.NetworkStateChanged(NetworkState.Reconnect);
        }
        else if (serviceState.State != PhoneState.InService && _prevPhoneState == PhoneState.InService)
        {
          networkService.NetworkStateChanged(NetworkState.Lost);
        }
        _prevPhoneState = serviceState.State;
      }
    }

    public override void OnSignalStrengthsChanged(SignalStrength signalStrength)
    {
      if (SignalStrengthChanged != null)
        this.SignalStrengthChanged(this, new EventArgs<int>(getSignalStrenght(signalStrength)));
    }

    /// <summary>
    /// Non-GSM signals are reported as 0; GSM signals pass on the raw value Android supplies.
    /// </summary>
    private int getSignalStrenght(SignalStrength signalStrength)
    {
      if (signalStrength.IsGsm)
        return signalStrength.GsmSignalStrength;
      else
        return 0;
    }

    public override void OnCallStateChanged(CallState state, string incomingNumber)
    {
      base.OnCallStateChanged(state, incomingNumber);

      switchSiren(state);

      // The oldest state is dropped before the new one is added: at 11 entries, one is removed and
      // one added.
      if (_callStates.Count > 10) _callStates.Dequeue();
      _callStates.Enqueue(state);

      // Idle then Offhook is taken as an outgoing call, since an incoming call passes through
      // Ringing first; only the last two states are compared, and only an outgoing call ends one.
      if (checkPattern(_outcomingCallStartedPattern))
      {
        onOutcomingCallStarted();
      }
      else if (_outcomingCall && checkPattern(_outcomingCallEndedPattern))
      {
        onOutcomingCallEnded();
      }
    }

    private void switchSiren(CallState state)
    {
      switch (state)
      {
        case CallState.Ringing:
          IsRinging = true;
          break;

        case CallState.Offhook:
          IsOffhook = true;
          // Offhook moves the state machine to InCalling for incoming and outgoing calls alike;
          // Ringing alone does not change it.
          StateMachine.Manager.ChangeCallingState().To(CallingState.InCalling);
          break;

        case CallState.Idle:
          IsIdle = true;
          StateMachine.Manager.ChangeCallingState().To(CallingState.NotCalling);
          break;
      }
    }

    private void onOutcomingCallStarted()
    {
      this.OutcomingCallStarted?.Invoke(this, EventArgs.Empty);
      // The flag is set after the handlers run, so a handler that reads OutcomingCall during this
      // event still sees false.
      _outcomingCall = true;
    }

    private void onOutcomingCallEnded()
    {
      this.OutcomingCallEnded?.Invoke(this, EventArgs.Empty);
      // As when the call started, handlers still see OutcomingCall as true while this event runs.
      _outcomingCall = false;
    }

    private bool checkPattern(List<CallState> pattern)
    {
      // Takes the last pattern.Count states. For example, the history [Ringing, Offhook, Idle]
      // checked against [Offhook, Idle] compares Offhook and Idle and matches. With fewer states
      // stored, Skip gets a negative count and returns all of them, so the lengths differ and the
      // result is false.
      var states = _callStates.Skip(_callStates.Count - pattern.Count).ToList();

      using var stateEnumerator = states.GetEnumerator();
      using var patternEnumerator = pattern.GetEnumerator();

      var equals = true;
      var sameLength = states.Count == pattern.Count;

      if (sameLength)
      {
        while (stateEnumerator.MoveNext() && patternEnumerator.MoveNext())
        {
          // Every position is compared, and a single mismatch makes the result false.
          equals &= stateEnumerator.Current == patternEnumerator.Current;
        }
        return equals;
      }

      return false;
    }
  }
}
