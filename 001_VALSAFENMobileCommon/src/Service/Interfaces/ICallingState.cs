/*
 * Exposes the phone's call state as ringing, off-hook or idle flags, plus events for an outgoing
 * call starting and ending.
 */
using System;

namespace VALSAFEN.Mobile.Common.Service.Interfaces
{
    public interface ICallingState
    {
        bool IsRinging { get; }
        bool IsOffhook { get; }
        bool IsIdle { get; }
        bool OutcomingCall { get; }

        event EventHandler OutcomingCallStarted;
        event EventHandler OutcomingCallEnded;
    }
}
