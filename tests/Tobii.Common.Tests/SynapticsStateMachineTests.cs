/*
 * Pins down the timing rules of SynapticsStateMachine by feeding it packets at exact times from a
 * hand-set clock. Each test gets a fresh machine, and At sets the clock before every Update, so
 * thresholds can be checked to the millisecond. The cases are a held touch, a second-finger tap
 * while held, a two-finger hold, failure on novel input until release, and reset on release.
 */
using Tobii.Common.Input.Touchpad;
using Tobii.EyeX.Common.Timing;
using Xunit;

namespace Tobii.Common.Tests
{
    public class SynapticsStateMachineTests
    {
        private const int OneFinger = 0x2600;

        /// <summary>
        /// Returns whatever the test last set, so Update sees no real time passing.
        /// </summary>
        private class ManualTimestamper : ITimestamper
        {
            public double Now { get; set; }

            public double GetTimestampMs()
            {
                return Now;
            }
        }

        private readonly ManualTimestamper _clock = new ManualTimestamper();
        private readonly SynapticsStateMachine _machine;

        public SynapticsStateMachineTests()
        {
            _machine = new SynapticsStateMachine(_clock);
        }

        private SynapticsStates At(double ms, int fingerState, int extraFingerState, int xDelta = 0, int yDelta = 0)
        {
            _clock.Now = ms;
            return _machine.Update(fingerState, extraFingerState, xDelta, yDelta);
        }

        [Fact]
        public void OneFingerHoldIsHeldPast200MsThenExhausted()
        {
            Assert.Equal(SynapticsStates.Continue, At(0, OneFinger, 0x01));
            Assert.Equal(0.5f, _machine.DetectionPercentage);
            // 200 ms is still Continue; the hold needs more than 200 ms, as 201 shows.
            Assert.Equal(SynapticsStates.Continue, At(200, OneFinger, 0x01));
            Assert.Equal(SynapticsStates.TouchDownHeld, At(201, OneFinger, 0x01));
            Assert.Equal(1f, _machine.DetectionPercentage);
            // The hold is reported once; later packets of the same touch give Exhausted and drop
            // progress to 0.
            Assert.Equal(SynapticsStates.Exhausted, At(300, OneFinger, 0x01));
            Assert.Equal(0f, _machine.DetectionPercentage);
        }

        [Fact]
        public void SecondFingerTapWhileHeldCountsOnlyWithin200Ms()
        {
            At(0, OneFinger, 0x01);
            At(250, OneFinger, 0x01);

            // The second finger lands at 300 and lifts at 450, 150 ms later and inside 200 ms,
            // which counts as a tap.
            Assert.Equal(SynapticsStates.Exhausted, At(300, OneFinger, 0x02));
            Assert.Equal(SynapticsStates.TouchDownHeldAndTapped, At(450, OneFinger, 0x01));

            At(500, OneFinger, 0x02);
            // This time the second finger stays 250 ms, past the window, so no tap.
            Assert.Equal(SynapticsStates.Exhausted, At(750, OneFinger, 0x01));
        }

        [Fact]
        public void TwoFingerHoldIsHeldPast200Ms()
        {
            Assert.Equal(SynapticsStates.Continue, At(0, OneFinger, 0x02));
            // A two-finger touch shows no dwell progress, unlike the one-finger 0.5.
            Assert.Equal(0f, _machine.DetectionPercentage);
            Assert.Equal(SynapticsStates.TwoFingerHeld, At(250, OneFinger, 0x02));
            Assert.Equal(SynapticsStates.Exhausted, At(300, OneFinger, 0x02));
        }

        [Theory]
        [InlineData(0x802600, 0)] // scroll
        [InlineData(0x402600, 5)] // movement over 4
        [InlineData(0x022600, 0)] // second finger
        [InlineData(0x042600, 0)] // third finger
        [InlineData(0x002E00, 0)] // right button
        [InlineData(0x003600, 0)] // middle button
        public void NovelInputFailsUntilRelease(int fingerState, int xDelta)
        {
            At(0, OneFinger, 0x01);

            Assert.Equal(SynapticsStates.Failed, At(10, fingerState, 0x01, xDelta));
            // Reason keeps the finger state that caused the failure.
            Assert.Equal(fingerState, _machine.Reason);
            // Failure sticks, even past the hold time, until all fingers lift with (0, 0); the
            // next touch then starts fresh.
            Assert.Equal(SynapticsStates.Failed, At(300, OneFinger, 0x01));
            Assert.Equal(SynapticsStates.Reset, At(310, 0, 0));
            Assert.Equal(SynapticsStates.Continue, At(320, OneFinger, 0x01));
        }

        [Fact]
        public void MovementOf4IsNotNovel()
        {
            // Deltas of 4 and -4 stay within the limit that the 5 in the theory above crosses.
            Assert.Equal(SynapticsStates.Continue, At(0, 0x402600, 0x01, 4, -4));
        }

        [Fact]
        public void BigFingerTapsThenFails()
        {
            // Tapped on the very first packet; the next packet of the same touch fails.
            Assert.Equal(SynapticsStates.Tapped, At(0, 0x012600, 0x01));
            Assert.Equal(SynapticsStates.Failed, At(10, OneFinger, 0x01));
        }

        [Fact]
        public void ReleaseResetsAndClearsTheLatches()
        {
            At(0, OneFinger, 0x01);
            At(250, OneFinger, 0x01);

            Assert.Equal(SynapticsStates.Reset, At(350, 0, 0));
            Assert.Equal(0f, _machine.DetectionPercentage);
            // The new touch restarts the timing at 400, so it is held again at 650, 250 ms later.
            Assert.Equal(SynapticsStates.Continue, At(400, OneFinger, 0x01));
            Assert.Equal(0.5f, _machine.DetectionPercentage);
            Assert.Equal(SynapticsStates.TouchDownHeld, At(650, OneFinger, 0x01));
        }
    }
}
