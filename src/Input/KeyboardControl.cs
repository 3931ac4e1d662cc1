/*
 * Game component that tracks one bound key, comparing this frame's keyboard state with the last to
 * raise ControlPressed or ControlReleased once per transition and keep ControlIsPressed in step.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XGame.Input
{
    public class KeyboardControl : GameComponent
    {
        public event EventHandler<EventArgs> ControlPressed;
        public event EventHandler<EventArgs> ControlReleased;
        private bool controlIsPressed;

        private KeyboardState currentKeyboardState;
        private KeyboardState previousKeyboardState;

        private Keys KeyBinding;

        public bool ControlIsPressed
        {
            get { return controlIsPressed; }
        }


        public KeyboardControl(Keys KeyBinding, Game game) : base(game)
        {
            this.KeyBinding = KeyBinding;
            this.controlIsPressed = false;
        }

        public override void Update(GameTime gameTime)
        {
            currentKeyboardState = Keyboard.GetState();

            // A change between frames is required, so holding the key raises nothing more; the
            // flag is set after handlers run, so they still see the old ControlIsPressed value.
            if (currentKeyboardState.IsKeyUp(KeyBinding) && previousKeyboardState.IsKeyDown(KeyBinding))
            {
                if (ControlReleased != null)
                    ControlReleased(this, EventArgs.Empty);
                controlIsPressed = false;
            }

            if (currentKeyboardState.IsKeyDown(KeyBinding) && previousKeyboardState.IsKeyUp(KeyBinding))
            {
                if (ControlPressed != null)
                    ControlPressed(this, EventArgs.Empty);
                controlIsPressed = true;
            }

            // Stored after both checks so the next Update compares against this frame.
            previousKeyboardState = currentKeyboardState;

            base.Update(gameTime);
        }
    }
}
