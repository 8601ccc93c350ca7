/*
 * Turns raw touchpad packets into gesture events. SynapticsTouchpad reads the finger state and
 * extra finger state of each packet from the device control. It passes them, with the X and Y
 * deltas, to SynapticsStateMachine.Update while holding a lock, then raises events for the state
 * that comes back. The state machine keeps timestamps and flags between calls, so it must see
 * packets in arrival order. A packet whose finger state is zero is the only thing that clears its
 * held and failed flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SYNCTRLLib;
using Tobii.EyeX.Common;
using System.Windows.Threading;
using Tobii.EyeX.Common.Extensions;
using Tobii.EyeX.Common.Timing;

namespace Tobii.Common.Input.Touchpad
{
    /// <summary>
    /// Classifies one packet per Update call, using timestamps kept from earlier calls; all times
    /// come from the injected timestamper in milliseconds.
    /// </summary>
    public class SynapticsStateMachine
    {
        /// <summary>
        /// Serves as two thresholds. A one-finger or two-finger press must last more than 200 ms to
        /// count as held, and a second finger during a hold must lift in under 200 ms to count as a
        /// tap; a time of exactly 200 meets neither.
        /// </summary>
        private const int MaxHoldTimeForTap = 200;
        private readonly ITimestamper _timestamper;
        /// <summary>
        /// _touchDownHeld, _twoFingerHeld and _failed stay true until a packet with finger state
        /// zero arrives; while any of them is set, Update returns Exhausted or Failed.
        /// </summary>
        private bool _touchDownHeld;
        private bool _failed;
        /// <summary>
        /// Start time of a second finger seen while the one-finger hold is active; null when no
        /// such finger is being timed.
        /// </summary>
        private double? _lastExhaustedSecondFingerDown;
        /// <summary>
        /// Times of the first qualifying one-finger and two-finger packets; null until such a
        /// packet arrives, and cleared again on reset or while blocked.
        /// </summary>
        private double? _lastSingleFingerDown;
        private double? _lastTwoFingerDown;
        private bool _twoFingerHeld;

        /// <summary>
        /// Holds the whole finger state of the packet that caused a failure; it is set back to 0
        /// when a packet reaches the press checks.
        /// </summary>
        public int Reason { get; private set; }

        public int DetectionThresholdTime { get; set; }

        /// <summary>
        /// 0 when idle or blocked, 0.5 once a one-finger press starts being timed, and 1 when it
        /// becomes held; two-finger presses leave it at 0.
        /// </summary>
        public float DetectionPercentage { get; private set; }

        public SynapticsStateMachine(ITimestamper timestamper)
        {
            _timestamper = timestamper;
        }

        /// <summary>
        /// Checks run in a fixed order: tap during a hold, full release, blocked state,
        /// disqualifying flags, then press timing. The first check that applies decides the return
        /// value.
        /// </summary>
        public SynapticsStates Update(int fingerState, int extraFingerState, int xDelta = 0, int yDelta = 0)
        {
            // Bits 0x2000, 0x200 and 0x400 are read as touch-down, left button and right button;
            // the press checks need all three set.
            var touchDown = (fingerState & 0x2000) > 0;
            var leftButtonDown = (fingerState & 0x200) > 0;
            var rightButtonDown = (fingerState & 0x400) > 0;

            // It seems that if we have buttons 4 or 5 down along with xdelta/ydelta we can get misstriggers.
            var novelMovement = (fingerState & 0x400000) > 0 && (Math.Abs(xDelta) > 4 || Math.Abs(yDelta) > 4);
            // novelMovement needs bit 0x400000 and a delta beyond 4 on either axis, so xDelta 5
            // counts but 4 or -4 does not. Any novel flag makes the packet a failure.
            var novelScroll = (fingerState & 0x800000) > 0;
            var novelTwoFinger = (fingerState & 0x20000) > 0;
            var novelThreeFinger = (fingerState & 0x40000) > 0;
            var novelBigFinger = (fingerState & 0x10000) > 0;

            var novelRightButton = (fingerState & 0x0800) > 0;
            var novelMiddleButton = (fingerState & 0x1000) > 0;

            // Runs before the blocked check below, because that check returns Exhausted for every
            // packet while _touchDownHeld is set and would hide the tap.
            if (_touchDownHeld)
            {
                // Only the first packet with extra bit 0x02 starts the timer; later ones keep the
                // original start time.
                if ((extraFingerState & 0x02) == 0x02)
                {
                    if (_lastExhaustedSecondFingerDown == null)
                    {
                        _lastExhaustedSecondFingerDown = _timestamper.GetTimestampMs();
                    }
                }
                else if (_lastExhaustedSecondFingerDown != null && (extraFingerState & 0x01) == 0x01)
                {
                    // Example: a second finger starts at 2000 ms and extra bit 0x01 arrives at
                    // 2100 ms, so the duration is 100 and TouchDownHeldAndTapped is returned. If
                    // it arrives at 2300 ms, the timer is only dropped and the packet falls
                    // through to Exhausted.
                    var duration = _timestamper.GetTimestampMs() - _lastExhaustedSecondFingerDown;
                    if (duration < MaxHoldTimeForTap)
                    {
                        _lastExhaustedSecondFingerDown = null; // Cleanup
                        return SynapticsStates.TouchDownHeldAndTapped;
                    }
                    else
                    {
                        _lastExhaustedSecondFingerDown = null; // Cleanup
                    }
                }
            }

            // A finger state of zero is the only way out of held, two-finger held and failed; it
            // clears every timer and the percentage, then returns Reset.
            if (fingerState == 0x00000000)
            {
                _touchDownHeld = false;
                _twoFingerHeld = false;
                _failed = false;
                _lastExhaustedSecondFingerDown = null;
                DetectionPercentage = 0;
                _lastSingleFingerDown = null;
                _lastTwoFingerDown = null;
                return SynapticsStates.Reset;
            }


            // Keeps returning Failed or Exhausted after a failure or a completed hold, so one
            // gesture raises its event once. Clearing the start times here means the next press is
            // timed from scratch.
            if (_failed || (_touchDownHeld || _twoFingerHeld))
            {
                DetectionPercentage = 0;

                _lastSingleFingerDown = null;
                _lastTwoFingerDown = null;

                return _failed ? SynapticsStates.Failed : SynapticsStates.Exhausted; 
            }

            // Any disqualifying flag blocks the gesture until release. A big-finger flag returns
            // Tapped once, but it also sets _failed, so the following packets return Failed.
            if (novelScroll || novelMovement || novelTwoFinger || novelThreeFinger || novelBigFinger || novelMiddleButton || novelRightButton)
            {
                _failed = true;
                DetectionPercentage = 0;
                _lastSingleFingerDown = null;
                Reason = fingerState;

                return novelBigFinger ? SynapticsStates.Tapped : SynapticsStates.Failed;
            }

            Reason = 0;
            // Example with extra bit 0x01: a packet at 1000 ms stores the time and sets 0.5. At
            // 1150 ms the hold of 150 ms is too short and Continue is returned. At 1250 ms the
            // hold of 250 ms exceeds 200, so TouchDownHeld is returned with percentage 1. Bit 0x01
            // is tested first, so a packet with both bits takes the one-finger branch.
            if (touchDown && leftButtonDown && rightButtonDown)
            {
                if ((extraFingerState & 0x01) == 0x01)
                {
                    if (_lastSingleFingerDown.HasValue)
                    {
                        var fingerHeldTime = _timestamper.GetTimestampMs() - _lastSingleFingerDown.Value;
                        if (fingerHeldTime > MaxHoldTimeForTap)
                        {
                            _touchDownHeld = true;
                            DetectionPercentage = 1;
                            return SynapticsStates.TouchDownHeld;
                        }
                    }
                    else
                    {
                        DetectionPercentage = 0.5f;
                        _lastSingleFingerDown = _timestamper.GetTimestampMs();
                    }
                }
                else if ((extraFingerState & 0x02) == 0x02)
                {
                    if (_lastTwoFingerDown.HasValue)
                    {
                        var fingerHeldTime = _timestamper.GetTimestampMs() - _lastTwoFingerDown.Value;
                        if (fingerHeldTime > MaxHoldTimeForTap)
                        {
                            _twoFingerHeld = true;
                            DetectionPercentage = 0;
                            return SynapticsStates.TwoFingerHeld;
                        }
                    }
                    else
                    {
                        DetectionPercentage = 0;
                        _lastTwoFingerDown = _timestamper.GetTimestampMs();
                    }
                }
            }

            // Covers packets that are still being timed and packets without all three press bits.
            return SynapticsStates.Continue;
        }
    }

    internal partial class SynapticsTouchpad : ITouchpad
    {
        private readonly int _handle;
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Copied into the state machine's DetectionThresholdTime before each Update.
        /// </summary>
        private const int DetectionTime = 300;
        private readonly SynapticsStateMachine _synapticsStateMachine;
        
        private SynDeviceCtrl _deviceCtrl;
        private SynPacketCtrl _packetCtrl;
        private float _lastDetectionPercentage;
        /// <summary>
        /// Index 0 counts loaded packets, and indexes 1 and 2 hold the last finger state and extra
        /// finger state. Debug hands out this same array, so callers see later updates.
        /// </summary>
        private readonly int[] _lastDebugStates = new int[3];

        #region Events
        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler Reset = (sender, args) => { };
        public event EventHandler Tapped = (sender, args) => { };
        public event EventHandler TwoFingerHeld = (sender, args) => { };
        public event EventHandler TouchDownHeld = (sender, args) => { };
        public event EventHandler TouchDownHeldAndTapped = (sender, args) => { };
        public event EventHandler<int[]> RawEvent = (sender, args) => { };
        public event EventHandler<float> DwellProgress = (sender, args) => { };
        public event EventHandler<int> ErrorEvent = (sender, args) => { };
        #endregion

        /// <summary>
        /// Starts as Reset, so the first release packet does not count as a state change for
        /// RawEvent.
        /// </summary>
        private SynapticsStates _lastState = SynapticsStates.Reset;

        /// <summary>
        /// Builds its own state machine with a new Timestamper.
        /// </summary>
        public SynapticsTouchpad(int handle, Dispatcher dispatcher)
        {
            _handle = handle;
            _dispatcher = dispatcher;
            _synapticsStateMachine = new SynapticsStateMachine(new Timestamper());
        }

        public int[] Debug()
        {
            return _lastDebugStates;
        }

        public bool HasSubscribers
        {
            get { return true; }
        }

        /// <summary>
        /// Init runs later on the dispatcher's thread; Activate returns without waiting for it.
        /// </summary>
        public void Activate()
        {
            _dispatcher.InvokeAsync(Init);
        }

        public void Deactivate()
        {
            // DeInit is queued only while _deviceCtrl is non-null.
            if (_deviceCtrl != null)
            {
                _dispatcher.InvokeAsync(DeInit);
            }
        }

        /// <summary>
        /// Loads the current packet and records the debug values. It then runs the state machine
        /// and raises events inside the lock, so updates from two packets cannot interleave.
        /// </summary>
        private void OnPacket()
        {
            // ReSharper disable RedundantAssignment
            int fingerState;
            int extraFingerState;
            // ReSharper restore RedundantAssignment

            try
            {
                _deviceCtrl.LoadPacket(_packetCtrl);
            }
            catch (Exception e)
            {
                // When LoadPacket throws, the message is logged, ErrorEvent gets code 1, and the
                // packet is dropped without reaching the state machine.
                this.LogWarning(e.Message);
                ErrorEvent(this, 1);
                return;
            }

            fingerState = _packetCtrl.FingerState;
            extraFingerState = _packetCtrl.GetLongProperty(SynPacketProperty.SP_ExtraFingerState);

            _lastDebugStates[0]++;
            _lastDebugStates[1] = fingerState;
            _lastDebugStates[2] = extraFingerState;

            lock (_synapticsStateMachine)
            {
                _synapticsStateMachine.DetectionThresholdTime = DetectionTime;
                var state = _synapticsStateMachine.Update(fingerState, extraFingerState, _packetCtrl.XDelta, _packetCtrl.YDelta);
                var newDetectionPercentage = _synapticsStateMachine.DetectionPercentage;

                // RawEvent carries the finger state, the extra finger state and the new state as
                // an int array, and fires only when the state changes.
                if (state != _lastState)
                {
                    RawEvent(this, new[] { fingerState, extraFingerState, (int)state });
                    _lastState = state;
                }

                // DwellProgress fires only when the percentage moves by more than 0.01, for
                // example from 0 to 0.5.
                if (Math.Abs(newDetectionPercentage - _lastDetectionPercentage) > 0.01)
                {
                    DwellProgress(this, newDetectionPercentage);
                    _lastDetectionPercentage = newDetectionPercentage;
                }

                // Continue, Exhausted and Failed raise no gesture event.
                switch (state)
                {
                    case SynapticsStates.TouchDownHeld:
                        TouchDownHeld(this, null);
                        break;
                    case SynapticsStates.TouchDownHeldAndTapped:
                        TouchDownHeldAndTapped(this, null);
                        break;
                    case SynapticsStates.Tapped:
                        Tapped(this, null);
                        break;
                    case SynapticsStates.Reset:
                        Reset(this, null);
                        break;
                    case SynapticsStates.TwoFingerHeld:
                        TwoFingerHeld(this, null);
                        break;
                }
            }
        }

        #region IDisposable implementation
        public void Dispose()
        {
        }
        #endregion
    }
}
