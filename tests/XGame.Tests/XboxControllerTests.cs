/*
 * Checks XboxController against a virtual pad that MonoGame reads as player one: every button's
 * events and flag, the stick and trigger readings, and timed rumble. Pad changes run on the game
 * thread. The controller is not a component, so it is updated by hand inside the frames WaitFor
 * runs, until a condition on it holds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XGame.Stubs;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class XboxControllerTests
    {
        /// <summary>
        /// Lazy attaches the pad only once for the whole run, on the game thread, then waits until
        /// MonoGame reports player one as connected.
        /// </summary>
        private static readonly Lazy<VirtualPad> attached = new Lazy<VirtualPad>(() =>
        {
            var pad = TestGame.Shared.On(() => new VirtualPad());
            TestGame.Shared.WaitFor(gameTime => GamePad.GetState(PlayerIndex.One).IsConnected);
            return pad;
        });

        /// <summary>
        /// xUnit makes a new instance for each test, so each one gets the same pad but a fresh
        /// controller with no earlier state.
        /// </summary>
        private readonly VirtualPad pad = attached.Value;
        private readonly XboxController controller = new XboxController(PlayerIndex.One);

        // Updates the controller on the game's frames until done() holds.
        private void UpdateUntil(Func<bool> done)
        {
            TestGame.Shared.WaitFor(gameTime => { controller.Update(gameTime); return done(); });
        }

        private void Set(Action<VirtualPad> change)
        {
            TestGame.Shared.On(() => change(pad));
        }

        [Fact]
        public void EachButtonRaisesItsOwnPressedAndReleasedEventsOnceAndSetsItsFlag()
        {
            var c = controller;
            // Each entry pairs a pad button with a way to subscribe to the controller's pressed
            // and released events for it, and with a read of its flag.
            var buttons = new (VirtualPad.Button button, Action<EventHandler<EventArgs>> pressed, Action<EventHandler<EventArgs>> released, Func<bool> flag)[]
            {
                (VirtualPad.Button.A, h => c.aButtonPressed += h, h => c.aButtonReleased += h, () => c.isAButtonPressed),
                (VirtualPad.Button.B, h => c.bButtonPressed += h, h => c.bButtonReleased += h, () => c.isBButtonPressed),
                (VirtualPad.Button.X, h => c.xButtonPressed += h, h => c.xButtonReleased += h, () => c.isXButtonPressed),
                (VirtualPad.Button.Y, h => c.yButtonPressed += h, h => c.yButtonReleased += h, () => c.isYButtonPressed),
                (VirtualPad.Button.LeftShoulder, h => c.leftBumperPressed += h, h => c.leftBumperReleased += h, () => c.isLBButtonPressed),
                (VirtualPad.Button.RightShoulder, h => c.rightBumperPressed += h, h => c.rightBumperReleased += h, () => c.isRBButtonPressed),
                (VirtualPad.Button.Back, h => c.BackButtonPressed += h, h => c.BackButtonReleased += h, () => c.isBackButtonPressed),
                (VirtualPad.Button.Start, h => c.StartButtonPressed += h, h => c.StartButtonReleased += h, () => c.isStartButtonPressed),
                (VirtualPad.Button.Guide, h => c.XboxButtonPressed += h, h => c.XboxButtonReleased += h, () => c.isXboxButtonPressed),
                (VirtualPad.Button.DPadUp, h => c.DPadUpPressed += h, h => c.DPadUpReleased += h, () => c.isDPadUpPressed),
                (VirtualPad.Button.DPadDown, h => c.DPadDownPressed += h, h => c.DPadDownReleased += h, () => c.isDPadDownPressed),
                (VirtualPad.Button.DPadLeft, h => c.DPadLeftPressed += h, h => c.DPadLeftReleased += h, () => c.isDPadLeftPressed),
                (VirtualPad.Button.DPadRight, h => c.DPadRightPressed += h, h => c.DPadRightReleased += h, () => c.isDPadRightPressed),
                (VirtualPad.Button.LeftStick, h => c.LeftStickPressed += h, h => c.LeftStickReleased += h, () => c.isLeftStickDown),
                (VirtualPad.Button.RightStick, h => c.RightStickPressed += h, h => c.RightStickReleased += h, () => c.isRightStickDown),
            };
            var seen = new List<string>();
            // Every button's handlers stay subscribed throughout, so an event raised for the wrong
            // button would show up in seen.
            foreach (var b in buttons)
            {
                b.pressed((sender, e) => seen.Add(b.button + " pressed"));
                b.released((sender, e) => seen.Add(b.button + " released"));
            }

            foreach (var b in buttons)
            {
                seen.Clear();
                Set(p => p.SetButton(b.button, true));
                // Waits on the flag rather than on the events, so the assertion below also catches
                // missing or doubled events.
                UpdateUntil(() => b.flag());
                Set(p => p.SetButton(b.button, false));
                UpdateUntil(() => !b.flag());
                Assert.Equal(new[] { b.button + " pressed", b.button + " released" }, seen);
            }
        }

        [Fact]
        public void SticksAndTriggersReadBackInTheirDirections()
        {
            try
            {
                Set(p =>
                {
                    // Sets the left stick half right and fully up (up is negative here), the right
                    // stick fully left, the left trigger full, and the right trigger at 0, midway
                    // through its -32768 to 32767 range.
                    p.SetAxis(VirtualPad.Axis.LeftX, 16384);
                    p.SetAxis(VirtualPad.Axis.LeftY, -32768);
                    p.SetAxis(VirtualPad.Axis.RightX, -32768);
                    p.SetAxis(VirtualPad.Axis.TriggerLeft, 32767);
                    p.SetAxis(VirtualPad.Axis.TriggerRight, 0);
                });
                // The full left trigger is the sign that this frame's readings have arrived.
                UpdateUntil(() => controller.LeftTriggerPosition > 0.9f);

                Assert.InRange(controller.LeftStickPosition.X, 0.1f, 0.9f);
                // Up reads back as positive Y.
                Assert.InRange(controller.LeftStickPosition.Y, 0.9f, 1f);
                Assert.InRange(controller.RightStickPosition.X, -1f, -0.9f);
                Assert.Equal(0f, controller.RightStickPosition.Y);
                // The length properties must equal the position vectors' lengths exactly.
                Assert.Equal(controller.LeftStickPosition.Length(), controller.LeftStickLength);
                Assert.Equal(controller.RightStickPosition.Length(), controller.RightStickLength);
                Assert.True(controller.LeftStickLength > controller.RightStickLength);
                Assert.InRange(controller.RightTriggerPosition, 0.1f, 0.9f);
            }
            finally
            {
                Set(p =>
                {
                    foreach (var axis in new[] { VirtualPad.Axis.LeftX, VirtualPad.Axis.LeftY, VirtualPad.Axis.RightX })
                        p.SetAxis(axis, 0);
                    // Triggers rest at their lowest value, not at 0.
                    p.SetAxis(VirtualPad.Axis.TriggerLeft, short.MinValue);
                    p.SetAxis(VirtualPad.Axis.TriggerRight, short.MinValue);
                });
            }
            // Leaves the controller reading neutral before the next test.
            UpdateUntil(() => controller.LeftStickLength == 0 && controller.RightStickLength == 0 && controller.LeftTriggerPosition == 0 && controller.RightTriggerPosition == 0);
        }

        [Fact]
        public void RumbleRunsForItsTimeThenStops()
        {
            TimeSpan started = TimeSpan.Zero, stopped = TimeSpan.Zero;
            TestGame.Shared.WaitFor(gameTime =>
            {
                started = gameTime.TotalGameTime;
                // Quarter strength on the low motor and full on the high one: 0.25 × 65535 =
                // 16383.75 reaches the pad as 16383.
                controller.startRumble(0.3, 0.25f, 1f);
                return true;
            });
            Assert.Equal(16383, pad.LowRumble);
            Assert.Equal(65535, pad.HighRumble);

            // Update is called on each frame until both motors read 0, and the stop must come at
            // least 0.3 seconds of game time after the start.
            TestGame.Shared.WaitFor(gameTime =>
            {
                controller.Update(gameTime);
                stopped = gameTime.TotalGameTime;
                return pad.LowRumble == 0 && pad.HighRumble == 0;
            });
            Assert.True(stopped - started >= TimeSpan.FromSeconds(0.3), "stopped after " + (stopped - started));
        }
    }
}
