/*
 * Runs a TouchpadService interactively over simulated touchpads. Arguments plug touchpads by
 * handle, and Main then connects the service, adds a printer to each event and activates it. Main
 * runs the dispatcher on its own thread while a second thread reads commands from standard input.
 * Packets that a command sends raise their events on that reader thread, whereas work the service
 * queues runs inside Dispatcher.Run.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Threading;
using SYNCTRLLib;
using Tobii.Common.Input.Touchpad;

namespace TouchpadExample
{
    /// <summary>
    /// Does the desktop caller's part: a TouchpadService on this thread's dispatcher, with the
    /// touchpad stand-in driven by the commands on standard input.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            foreach (var handle in args)
            {
                // Plugged before ConnectAny so the service can find them.
                SimulatedTouchpads.Plug(int.Parse(handle, CultureInfo.InvariantCulture));
            }

            var dispatcher = Dispatcher.CurrentDispatcher;
            var service = new TouchpadService(dispatcher);
            service.ConnectAny();
            // Printed before any handler below is added.
            Print("HasSubscribers {0}", service.HasSubscribers);
            service.Reset += (sender, e) => Print("Reset");
            service.TouchDownHeld += (sender, e) => Print("TouchDownHeld");
            service.TouchDownHeldAndTapped += (sender, e) => Print("TouchDownHeldAndTapped");
            service.Tapped += (sender, e) => Print("Tapped");
            service.TwoFingerHeld += (sender, e) => Print("TwoFingerHeld");
            // The three raw values are the finger state, the extra finger state and the state the
            // machine reached.
            service.RawEvent += (sender, e) => Print("RawEvent 0x{0:X} 0x{1:X} {2}", e[0], e[1], (SynapticsStates)e[2]);
            service.DwellProgress += (sender, e) => Print("DwellProgress {0}", e);
            service.ErrorEvent += (sender, e) => Print("ErrorEvent {0}", e);
            service.Activate();

            // This thread blocks in Run until the reader queues InvokeShutdown at end of input.
            new Thread(() => ReadCommands(service, dispatcher)).Start();
            Dispatcher.Run();
            return 0;
        }

        private static void ReadCommands(TouchpadService service, Dispatcher dispatcher)
        {
            while (true)
            {
                // What the commands before queued on the dispatcher runs before the next one.
                var idle = new ManualResetEvent(false);
                dispatcher.InvokeAsync(() => idle.Set());
                idle.WaitOne();

                var line = Console.ReadLine();
                // End of input is the only way out of the loop, short of an exception.
                if (line == null)
                {
                    break;
                }

                // Blank lines split into no words and are skipped.
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                {
                    Execute(service, words);
                }
            }

            service.Deactivate();
            var debug = service.Debug();
            Print("Debug {0} {1} {2}", debug[0], debug[1], debug[2]);
            service.Dispose();
            // Queued rather than called, so anything Deactivate or earlier commands queued runs
            // first; then Run returns and Main exits with 0.
            dispatcher.InvokeAsync(dispatcher.InvokeShutdown);
        }

        /// <summary>
        /// Any first word other than the four commands is a handle, and the line is a packet: "1
        /// 0x10 1 -3" sends finger state 0x10, extra finger state 1, xDelta -3 and yDelta 0. A
        /// missing or unparsable word throws out of the reader thread.
        /// </summary>
        private static void Execute(TouchpadService service, string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    Thread.Sleep(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "unplug":
                    SimulatedTouchpads.Unplug(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "activate":
                    service.Activate();
                    break;
                case "deactivate":
                    service.Deactivate();
                    break;
                default:
                    // Deltas are decimal and default to 0, while the two states are hex.
                    var xDelta = words.Length > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 0;
                    var yDelta = words.Length > 4 ? int.Parse(words[4], CultureInfo.InvariantCulture) : 0;
                    SimulatedTouchpads.SendPacket(int.Parse(words[0], CultureInfo.InvariantCulture), ParseHex(words[1]), ParseHex(words[2]), xDelta, yDelta);
                    break;
            }
        }

        private static int ParseHex(string word)
        {
            if (word.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                word = word.Substring(2);
            }

            // AllowHexSpecifier takes only bare digits, hence the stripped prefix: "0x1A" and "1a"
            // both give 26.
            return int.Parse(word, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        private static void Print(string format, params object[] args)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
