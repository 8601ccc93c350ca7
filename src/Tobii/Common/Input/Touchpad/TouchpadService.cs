/*
 * Defines the touchpad contract and the gesture states, plus a service that gathers every found
 * touchpad behind the same contract. ConnectAny lists device handles and wraps each new handle in
 * a SynapticsTouchpad. It then hooks that pad's events to the service's own events, so subscribers
 * of the service hear every pad. Activate, Deactivate and Dispose pass through to the stored pads,
 * and Debug merges their counters. Activate reaches only the pads already added, so ConnectAny has
 * to come first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SYNCTRLLib;
using Tobii.EyeX.Common;
using Tobii.EyeX.Common.Extensions;

using System.Windows.Threading;
using Tobii.EyeX.Common.Logging;

namespace Tobii.Common.Input.Touchpad
{
    public interface ITouchpad : IDisposable
    {
        event EventHandler Reset;
        event EventHandler TouchDownHeld;
        event EventHandler TouchDownHeldAndTapped;
        event EventHandler Tapped;
        event EventHandler TwoFingerHeld;
        event EventHandler<int[]> RawEvent;
        event EventHandler<float> DwellProgress;
        event EventHandler<int> ErrorEvent;
        int[] Debug();
        bool HasSubscribers { get; }
        void Activate();
        void Deactivate();
    }

    /// <summary>
    /// Values returned by SynapticsStateMachine.Update; of these, only Reset, TouchDownHeld,
    /// TouchDownHeldAndTapped, Tapped and TwoFingerHeld become events.
    /// </summary>
    public enum SynapticsStates
    {
        Reset = 1,
        Continue = 2,
        TouchDownHeld = 3,
        Exhausted = 4,
        Failed = 5,
        TouchDownHeldAndTapped = 6,
        Tapped = 7,
        TwoFingerHeld = 8
    }

    public class TouchpadService : ITouchpad
    {
        private readonly Dispatcher _dispatcher;

        #region Events

        public event EventHandler Reset = (sender, args) => { };

        public event EventHandler TwoFingerHeld = (sender, args) => { };

        public event EventHandler TouchDownHeld = (sender, args) => { };

        public event EventHandler<int[]> RawEvent = (sender, args) => { };

        public event EventHandler<float> DwellProgress = (sender, args) => { };

        public event EventHandler<int> ErrorEvent = (sender, args) => { };

        public event EventHandler TouchDownHeldAndTapped = (sender, args) => { };

        public event EventHandler Tapped = (sender, args) => { };

        #endregion

        /// <summary>
        /// Keyed by device handle, which keeps one pad per handle across repeated ConnectAny calls.
        /// </summary>
        private readonly Dictionary<int, ITouchpad> _touchpads = new Dictionary<int, ITouchpad>();

        public TouchpadService(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public bool HasSubscribers
        {
            get { return _touchpads.Count > 0; }
        }

        public void Activate()
        {
            foreach (var touchpad in _touchpads.Values)
            {
                touchpad.Activate();
            }
        }

        public void Deactivate()
        {
            foreach (var touchpad in _touchpads.Values)
            {
                touchpad.Deactivate();
            }
        }

        /// <summary>
        /// Takes the element-wise maximum over all pads: pads reporting [10, 5, 0] and [7, 9, 2]
        /// give [10, 9, 2]. With no pads, the result is all zeros.
        /// </summary>
        public int[] Debug()
        {
            var result = new int[3];
            foreach (var touchpad in _touchpads.Values)
            {
                var debugInfo = touchpad.Debug();
                for (var i = 0; i < debugInfo.Length; i++)
                {
                    result[i] = Math.Max(debugInfo[i], result[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Any exception from listing or adding pads is logged and swallowed; pads added before the
        /// exception stay stored.
        /// </summary>
        public void ConnectAny()
        {
            try
            {
                ConnectAnyInternal();
            }
            catch (Exception)
            {
                this.LogInfo("Could not connect to any touchpad. Using dummy touchpad");
            }
        }

        /// <summary>
        /// FindDevice is given the previous handle, starting at -1, and returns the next matching
        /// handle until it returns -1. On an exception the error is logged and the handles found so
        /// far are returned, which may be none.
        /// </summary>
        public static IEnumerable<int> ListSynapticTouchpads()
        {
            var list = new List<int>();
            try
            { 
                var api = new SynAPICtrl();
                api.Initialize();
                api.Activate();
                var handle = -1;
                while (true)
                {
                    handle = api.FindDevice(SynConnectionType.SE_ConnectionAny, SynDeviceType.SE_DeviceTouchPad, handle);
                    if (handle == -1)
                    {
                        break;
                    }
                    list.Add(handle);
                }
                api.Deactivate();
            }
            catch (Exception e)
            {
                LoggingService.LogInfo(typeof(TouchpadService), "Failed listing Synaptics devices: " + e);
            }
            return list;
        }

        private void ConnectAnyInternal()
        {
            var touchpads = ListSynapticTouchpads();

            foreach (var handle in touchpads)
            {
                // Skipping known handles matters because Dictionary.Add throws on a duplicate key.
                if (_touchpads.ContainsKey(handle))
                {
                    continue;
                }

                AddTouchpad(handle, new SynapticsTouchpad(handle, _dispatcher));
            }

            // The count covers every stored pad, not only those added by this call.
            typeof(SynapticsTouchpad).LogDebug(string.Format("Found {0} synaptics touchpads", _touchpads.Count));
        }

        private void AddTouchpad(int handle, ITouchpad synapticsTouchpad)
        {
            _touchpads.Add(handle, synapticsTouchpad);

            // Each forwarding lambda reads the service's event field when it is raised, so
            // handlers added to the service later still receive events. The sender passed on is
            // the individual pad, not the service.
            synapticsTouchpad.Reset += (sender, args) => Reset(sender, args);
            synapticsTouchpad.TwoFingerHeld += (sender, args) => TwoFingerHeld(sender, args);
            synapticsTouchpad.TouchDownHeld += (sender, args) => TouchDownHeld(sender, args);
            synapticsTouchpad.RawEvent += (sender, args) => RawEvent(sender, args);
            synapticsTouchpad.DwellProgress += (sender, args) => DwellProgress(sender, args);
            synapticsTouchpad.ErrorEvent += (sender, args) => ErrorEvent(sender, args);
            synapticsTouchpad.TouchDownHeldAndTapped += (sender, args) => TouchDownHeldAndTapped(sender, args);
            synapticsTouchpad.Tapped += (sender, args) => Tapped(sender, args);
        }

        #region IDisposable implementation

        /// <summary>
        /// Subscribers are dropped before the pads are disposed; the dictionary keeps its entries.
        /// </summary>
        public void Dispose()
        {
            Reset = null;
            TwoFingerHeld = null;
            TouchDownHeld = null;
            RawEvent = null;
            DwellProgress = null;
            ErrorEvent = null;
            TouchDownHeldAndTapped = null;
            Tapped = null;

            // Nicer if we could specify DisposeList<ITouchpadService> instead.
            foreach (var touchpad in _touchpads.Values)
            {
                touchpad.Dispose();
            }
        }

        #endregion
    }
}
