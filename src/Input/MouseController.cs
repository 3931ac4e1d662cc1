/*
 * Game component that polls the mouse once per Update, copies the cursor position into
 * MousePosition, and raises a pressed or released event for the left, right and middle buttons
 * when their state differs from the previous frame. Events with no subscribers are skipped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XGame.Input
{
    public class MouseController : GameComponent
    {
        private MouseState currentMouseState;
        private MouseState previouseMouseState;

        public event EventHandler<EventArgs> rightMousePressed;
        public event EventHandler<EventArgs> rightMouseReleased;
        public event EventHandler<EventArgs> leftMousePressed;
        public event EventHandler<EventArgs> leftMouseReleased;
        public event EventHandler<EventArgs> centerMousePressed;
        public event EventHandler<EventArgs> centerMouseReleased;

        /// <summary>
        /// Refreshed on every Update from the polled state; it reads zero until the first Update
        /// runs.
        /// </summary>
        private Vector2 mousePosition;

        public Vector2 MousePosition
        {
            get { return mousePosition; }
        }

        public MouseController(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            currentMouseState = Mouse.GetState();

            mousePosition.X = currentMouseState.X;
            mousePosition.Y = currentMouseState.Y;

            // Each check compares current and previous state, so a press fires once on the frame
            // it starts, not while held; the six checks are independent, so several events can
            // fire in one Update, in left, right, middle order.
            if (currentMouseState.LeftButton == ButtonState.Pressed && previouseMouseState.LeftButton == ButtonState.Released && leftMousePressed != null)
                leftMousePressed(this, EventArgs.Empty);
            if (currentMouseState.LeftButton == ButtonState.Released && previouseMouseState.LeftButton == ButtonState.Pressed && leftMouseReleased != null)
                leftMouseReleased(this, EventArgs.Empty);
            if (currentMouseState.RightButton == ButtonState.Pressed && previouseMouseState.RightButton == ButtonState.Released && rightMousePressed != null)
                rightMousePressed(this, EventArgs.Empty);
            if (currentMouseState.RightButton == ButtonState.Released && previouseMouseState.RightButton == ButtonState.Pressed && rightMouseReleased != null)
                rightMouseReleased(this, EventArgs.Empty);
            if (currentMouseState.MiddleButton == ButtonState.Pressed && previouseMouseState.MiddleButton == ButtonState.Released && centerMousePressed != null)
                centerMousePressed(this, EventArgs.Empty);
            if (currentMouseState.MiddleButton == ButtonState.Released && previouseMouseState.MiddleButton == ButtonState.Pressed && centerMouseReleased != null)
                centerMouseReleased(this, EventArgs.Empty);

            // Saved last so the next Update compares against this frame; before that the default
            // state reads every button as released, so a button held at the first Update raises
            // its pressed event.
            previouseMouseState = currentMouseState;

            base.Update(gameTime);
        }
    }
}
