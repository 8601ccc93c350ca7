/*
 * Tests TouchpadService end to end against the simulated touchpads. Each test plugs handles,
 * connects and activates a service on the test thread's dispatcher, and sends packets. The events
 * arrive synchronously, so assertions can follow Send directly. Work the service queues on the
 * dispatcher runs only when Pump runs the queue. Plugged touchpads live in static, shared state,
 * so every handle a test plugs is unplugged again afterwards, and real sleeps of HoldMs carry
 * touches past the hold time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using SYNCTRLLib;
using Tobii.Common.Input.Touchpad;
using Xunit;

namespace Tobii.Common.Tests
{
    /// <summary>
    /// Drives the service as its caller does, on this thread's dispatcher, with touchpads plugged
    /// into the driver stand-in; packets arrive on the test's thread.
    /// </summary>
    public class TouchpadServiceTests : IDisposable
    {
        private const int OneFinger = 0x2600;
        /// <summary>
        /// Longer than the 200 ms a touch must last to count as held.
        /// </summary>
        private const int HoldMs = 250;
        private readonly List<int> _plugged = new List<int>();

        /// <summary>
        /// xUnit calls this after every test; unplugging also takes the handle out of the shared
        /// registry, so one test's touchpads are not found by the next.
        /// </summary>
        public void Dispose()
        {
            foreach (var handle in _plugged)
            {
                SimulatedTouchpads.Unplug(handle);
            }
        }

        private void Plug(params int[] handles)
        {
            foreach (var handle in handles)
            {
                SimulatedTouchpads.Plug(handle);
                _plugged.Add(handle);
            }
        }

        /// <summary>
        /// Runs what is queued on this thread's dispatcher, as the caller's UI thread would.
        /// </summary>
        private static void Pump()
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            // The shutdown is queued behind everything already waiting, so Run executes that work
            // and then returns instead of blocking.
            dispatcher.InvokeAsync(dispatcher.InvokeShutdown);
            Dispatcher.Run();
        }

        private TouchpadService Connect(params int[] handles)
        {
            Plug(handles);
            var service = new TouchpadService(Dispatcher.CurrentDispatcher);
            service.ConnectAny();
            service.Activate();
            // Activation runs as queued dispatcher work, and this pump executes it before any
            // packet is sent.
            Pump();
            return service;
        }

        private static void Send(int handle, int fingerState, int extraFingerState)
        {
            SimulatedTouchpads.SendPacket(handle, fingerState, extraFingerState, 0, 0);
        }

        [Fact]
        public void GesturesReachTheCallerWithThePadAsSender()
        {
            var service = Connect(1);
            var events = new List<string>();
            var senders = new List<object>();
            service.RawEvent += (sender, args) => events.Add("Raw " + string.Join(" ", args));
            service.DwellProgress += (sender, args) => events.Add("Dwell " + args.ToString(CultureInfo.InvariantCulture));
            service.TouchDownHeld += (sender, args) => { events.Add("TouchDownHeld"); senders.Add(sender); };
            service.Reset += (sender, args) => events.Add("Reset");
            service.Tapped += (sender, args) => events.Add("Tapped");

            Send(1, OneFinger, 0x01);
            // A repeat of the same raw values raises nothing, so this packet adds no events.
            Send(1, OneFinger, 0x01);
            Thread.Sleep(HoldMs);
            Send(1, OneFinger, 0x01);
            Send(1, 0, 0);
            Send(1, 0x12600, 0x01);

            // Traced: the first touch gives raw state 2 and dwell 0.5; after the sleep the touch
            // gives 3, dwell 1 and TouchDownHeld; release gives 1, dwell 0 and Reset; the last
            // packet gives 7 and Tapped, with no dwell event.
            Assert.Equal(new[]
            {
                "Raw 9728 1 2", "Dwell 0.5",
                "Raw 9728 1 3", "Dwell 1", "TouchDownHeld",
                "Raw 0 0 1", "Dwell 0", "Reset",
                "Raw 75264 1 7", "Tapped"
            }, events);
            // Gesture events name the pad's SynapticsTouchpad as sender, not the service.
            Assert.IsType<SynapticsTouchpad>(Assert.Single(senders));
        }

        [Fact]
        public void ListsThePluggedTouchpadsInHandleOrder()
        {
            Plug(3, 1);

            // The registry of plugged touchpads is sorted by handle, so the list comes out
            // ascending whatever the plug order.
            Assert.Equal(new[] { 1, 3 }, TouchpadService.ListSynapticTouchpads());
        }

        [Fact]
        public void ConnectAnyAgainAddsOnlyNewTouchpads()
        {
            Plug(1);
            var service = new TouchpadService(Dispatcher.CurrentDispatcher);
            service.ConnectAny();
            Plug(2);
            // The second call runs after handle 2 is plugged and must pick it up.
            service.ConnectAny();
            service.Activate();
            Pump();
            var senders = new List<object>();
            service.RawEvent += (sender, args) => senders.Add(sender);

            Send(1, OneFinger, 0x01);
            Send(2, OneFinger, 0x01);

            // Each pad's packet comes from a different sender, so both pads are connected and
            // active.
            Assert.Equal(2, senders.Distinct().Count());
        }

        [Fact]
        public void WithNoTouchpadTheServiceIsEmptyAndLogsIt()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            var service = Connect();
            // Removed at once, so the log holds only what connecting wrote.
            Trace.Listeners.Remove(listener);

            Assert.Contains("Debug SynapticsTouchpad: Found 0 synaptics touchpads", log.ToString());
            Assert.False(service.HasSubscribers);
            // With no pads every Debug slot is 0.
            Assert.Equal(new[] { 0, 0, 0 }, service.Debug());
        }

        [Fact]
        public void DebugTakesEachSlotsMaximumOverThePads()
        {
            var service = Connect(1, 2);

            Send(1, OneFinger, 0x02);
            Send(2, OneFinger, 0x01);
            Send(2, 0x12600, 0x01);

            // Slot 1 is pad 2's finger state 0x12600 and slot 2 is pad 1's extra finger state
            // 0x02, each the larger value over both pads.
            Assert.Equal(new[] { 2, 0x12600, 0x02 }, service.Debug());
        }

        [Fact]
        public void AfterDeactivateNoMoreEvents()
        {
            var service = Connect(1);
            var raised = 0;
            service.RawEvent += (sender, args) => raised++;

            service.Deactivate();
            // The pump runs the queued deactivation, after which the packet raises no RawEvent.
            Pump();
            Send(1, OneFinger, 0x01);

            Assert.Equal(0, raised);
        }

        [Fact]
        public void UnpluggedPadRaisesErrorEvent1()
        {
            var service = Connect(1);
            var errors = new List<int>();
            service.ErrorEvent += (sender, args) => errors.Add(args);

            SimulatedTouchpads.Unplug(1);

            // Unplug gives the active device one last packet whose load throws, and the service
            // reports that synchronously as error 1.
            Assert.Equal(new[] { 1 }, errors);
        }

        [Fact]
        public void DisposeStopsTwoFingerHeldToo()
        {
            var service = Connect(1);
            var held = 0;
            service.TwoFingerHeld += (sender, args) => held++;
            Send(1, OneFinger, 0x02);
            Thread.Sleep(HoldMs);
            Send(1, OneFinger, 0x02);
            Assert.Equal(1, held);

            service.Dispose();
            // Release and the new touch change the raw state, whose forward now throws; the second
            // hold repeats the last raw state, so only its TwoFingerHeld forward runs.
            Assert.Throws<NullReferenceException>(() => Send(1, 0, 0));
            Assert.Throws<NullReferenceException>(() => Send(1, OneFinger, 0x02));
            Thread.Sleep(HoldMs);
            Assert.Throws<NullReferenceException>(() => Send(1, OneFinger, 0x02));
            // The count is unchanged, so the second hold after Dispose reaches no subscriber.
            Assert.Equal(1, held);

            service.Deactivate();
            // Pumping runs the queued deactivation before the test's Dispose unplugs handle 1.
            Pump();
        }
    }
}
