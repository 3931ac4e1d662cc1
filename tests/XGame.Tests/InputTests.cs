/*
 * Drives real keyboard and mouse input through xdotool at the shared game's window and waits on
 * the game's frames for the controls to react. Components are added and removed on the game
 * thread, since the game's loop walks that collection on each Update. Each test removes what it
 * added in a finally block.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XGame.Input;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class InputTests
    {
        // Puts the pointer over the window at (x, y) of its client area, as a real mouse gets there.
        private static void PointAt(int x, int y)
        {
            var game = TestGame.Shared;
            var window = game.On(() => game.Window.ClientBounds);
            // Makes an absolute move to one pixel up and left, then a relative step onto the
            // target: with the client area at (100, 50), PointAt(30, 40) goes to (129, 89), then
            // to (130, 90).
            TestGame.Xdotool("mousemove " + (window.X + x - 1) + " " + (window.Y + y - 1));
            TestGame.Xdotool("mousemove_relative 1 1");
        }

        private static T Add<T>(T component) where T : IGameComponent
        {
            TestGame.Shared.On(() => TestGame.Shared.Components.Add(component));
            return component;
        }

        private static void Remove(IGameComponent component)
        {
            TestGame.Shared.On(() => TestGame.Shared.Components.Remove(component));
        }

        [Fact]
        public void KeyboardControlFollowsItsKey()
        {
            var game = TestGame.Shared;
            var control = Add(new KeyboardControl(Keys.K, game));
            int pressed = 0, released = 0;
            control.ControlPressed += (sender, e) => pressed++;
            control.ControlReleased += (sender, e) => released++;
            PointAt(20, 20);
            try
            {
                TestGame.Xdotool("keydown k");
                // WaitFor checks on each frame and throws after ten seconds if the handler never
                // ran.
                game.WaitFor(gameTime => pressed > 0);
                Assert.True(control.ControlIsPressed);
                TestGame.Xdotool("keyup k");
                game.WaitFor(gameTime => released > 0);
                Assert.False(control.ControlIsPressed);
                // Holding the key over many frames still counts as a single press and a single
                // release.
                Assert.Equal(1, pressed);
                Assert.Equal(1, released);
            }
            finally
            {
                // Releases the key again so that a failed assertion cannot leave it held for later
                // tests.
                TestGame.Xdotool("keyup k");
                Remove(control);
            }
        }

        [Fact]
        public void MouseControllerFollowsThePointerAndRaisesEachButtonsEventsOnce()
        {
            var game = TestGame.Shared;
            var mouse = Add(new MouseController(game));
            var seen = new List<string>();
            mouse.leftMousePressed += (sender, e) => seen.Add("1 pressed");
            mouse.leftMouseReleased += (sender, e) => seen.Add("1 released");
            mouse.centerMousePressed += (sender, e) => seen.Add("2 pressed");
            mouse.centerMouseReleased += (sender, e) => seen.Add("2 released");
            mouse.rightMousePressed += (sender, e) => seen.Add("3 pressed");
            mouse.rightMouseReleased += (sender, e) => seen.Add("3 released");
            try
            {
                PointAt(30, 40);
                game.WaitFor(gameTime => mouse.MousePosition == new Vector2(30, 40));
                // In X button numbers, 1 is left, 2 middle and 3 right; taking them out of order
                // shows that each button raises its own events.
                foreach (string button in new[] { "1", "3", "2" })
                {
                    TestGame.Xdotool("mousedown " + button);
                    game.WaitFor(gameTime => seen.Contains(button + " pressed"));
                    TestGame.Xdotool("mouseup " + button);
                    game.WaitFor(gameTime => seen.Contains(button + " released"));
                }
                // Moving again after the clicks shows that the position still follows the pointer,
                // in client-area coordinates.
                PointAt(60, 25);
                game.WaitFor(gameTime => mouse.MousePosition == new Vector2(60, 25));

                Assert.Equal(new[] { "1 pressed", "1 released", "3 pressed", "3 released", "2 pressed", "2 released" }, seen);
            }
            finally
            {
                Remove(mouse);
            }
        }
    }
}
