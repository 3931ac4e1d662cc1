/*
 * Runs a small window that exercises the input, sprite, hit-test and timer types. The constructor
 * wires a printing handler to every event. The keyboard control and mouse controller are
 * registered as game components, while the pad and timer are not and are advanced by hand in
 * Update on each frame. LoadContent builds both sprites and starts the timer. Update moves one
 * sprite to the pointer and prints only when the hit result changes, and Draw paints the fixed
 * sprite before the moving one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XGame.Input;

namespace XGame.Example
{
    // A short game that uses the library: a sprite follows the mouse pointer and is hit-tested against a
    // fixed one; Space, the mouse buttons, the pad's buttons and a timer print a line for each event.
    public class ExampleGame : Game
    {
        private SpriteBatch spriteBatch;
        private Sprite pointerSprite, fixedSprite;
        private readonly MouseController mouse;
        private readonly XboxController pad = new XboxController(PlayerIndex.One);
        private readonly Timer timer = new Timer();
        private bool touching;

        public ExampleGame()
        {
            // The manager registers itself with the game, which is what later gives GraphicsDevice
            // a value, so the reference need not be kept.
            new GraphicsDeviceManager(this);
            IsMouseVisible = true;

            var space = new KeyboardControl(Keys.Space, this);
            space.ControlPressed += Print("Space pressed");
            space.ControlReleased += Print("Space released");
            Components.Add(space);

            mouse = new MouseController(this);
            mouse.leftMousePressed += Print("left mouse pressed");
            mouse.leftMouseReleased += Print("left mouse released");
            mouse.rightMousePressed += Print("right mouse pressed");
            mouse.rightMouseReleased += Print("right mouse released");
            mouse.centerMousePressed += Print("center mouse pressed");
            mouse.centerMouseReleased += Print("center mouse released");
            Components.Add(mouse);

            pad.aButtonPressed += Print("pad A pressed: rumble");
            // Handlers run in the order they were added, so the line prints before the rumble
            // starts. As the rumble test shows, the arguments are seconds, then low and high motor
            // strength from 0 to 1: here, half strength on both for half a second.
            pad.aButtonPressed += (sender, e) => pad.startRumble(0.5, 0.5f, 0.5f);
            pad.aButtonReleased += Print("pad A released");
            pad.bButtonPressed += Print("pad B pressed"); pad.bButtonReleased += Print("pad B released");
            pad.xButtonPressed += Print("pad X pressed"); pad.xButtonReleased += Print("pad X released");
            pad.yButtonPressed += Print("pad Y pressed"); pad.yButtonReleased += Print("pad Y released");
            pad.leftBumperPressed += Print("pad left bumper pressed"); pad.leftBumperReleased += Print("pad left bumper released");
            pad.rightBumperPressed += Print("pad right bumper pressed"); pad.rightBumperReleased += Print("pad right bumper released");
            pad.BackButtonPressed += Print("pad Back pressed"); pad.BackButtonReleased += Print("pad Back released");
            pad.StartButtonPressed += Print("pad Start pressed"); pad.StartButtonReleased += Print("pad Start released");
            pad.XboxButtonPressed += Print("pad Xbox pressed"); pad.XboxButtonReleased += Print("pad Xbox released");
            pad.DPadUpPressed += Print("pad DPad up pressed"); pad.DPadUpReleased += Print("pad DPad up released");
            pad.DPadDownPressed += Print("pad DPad down pressed"); pad.DPadDownReleased += Print("pad DPad down released");
            pad.DPadLeftPressed += Print("pad DPad left pressed"); pad.DPadLeftReleased += Print("pad DPad left released");
            pad.DPadRightPressed += Print("pad DPad right pressed"); pad.DPadRightReleased += Print("pad DPad right released");
            pad.LeftStickPressed += Print("pad left stick pressed"); pad.LeftStickReleased += Print("pad left stick released");
            pad.RightStickPressed += Print("pad right stick pressed"); pad.RightStickReleased += Print("pad right stick released");

            timer.onTimerComplete += (sender, e) => Console.WriteLine("timer complete");
        }

        /// <summary>
        /// Each call returns a new handler that prints its own line, whatever the sender or
        /// arguments.
        /// </summary>
        private static EventHandler<EventArgs> Print(string line)
        {
            return (sender, e) => Console.WriteLine(line);
        }

        /// <summary>
        /// Builds a solid 64x64 texture, and SetData fills all 4096 texels from the array, so the
        /// array's length must match. It needs the graphics device, so it can only run from
        /// LoadContent on.
        /// </summary>
        private Texture2D Square(Color color)
        {
            var pixels = new Color[64 * 64];
            Array.Fill(pixels, color);
            var texture = new Texture2D(GraphicsDevice, 64, 64);
            texture.SetData(pixels);
            return texture;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            pointerSprite = new Sprite(Square(Color.Orange), this);
            fixedSprite = new Sprite(Square(Color.CornflowerBlue), this);
            // The hit test reads Position and Draw uses the destination rectangle, so both are
            // set; the 64-pixel square is drawn centred on (400, 240).
            fixedSprite.Position = new Vector2(400, 240);
            fixedSprite.setDesitinationRectPosition(fixedSprite.Position);
            // Two seconds of game time, counted only as Update calls timer.Update.
            timer.Start(2);
        }

        protected override void Update(GameTime gameTime)
        {
            // Runs the registered components' Update before the mouse position is read below.
            base.Update(gameTime);
            pad.Update(gameTime);
            timer.Update(gameTime);

            pointerSprite.Position = mouse.MousePosition;
            pointerSprite.setDesitinationRectPosition(mouse.MousePosition);
            bool hit = HitTest.hitTestObjectRectangles(pointerSprite, fixedSprite);
            // touching holds the previous frame's result and starts false, so a line prints only
            // on the frame the sprites start or stop overlapping.
            if (hit != touching)
                Console.WriteLine(hit ? "sprites touching" : "sprites apart");
            touching = hit;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            // SpriteBatch draws in call order by default, so the pointer's square lands on top of
            // the fixed one.
            fixedSprite.Draw(spriteBatch);
            pointerSprite.Draw(spriteBatch);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        public static void Main()
        {
            using (var game = new ExampleGame())
                game.Run();
        }
    }
}
