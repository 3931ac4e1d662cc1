/*
 * Wraps one XNA gamepad so game code can react to button changes through events and boolean flags,
 * read stick and trigger values, and start timed vibration. Each call to Update reads the pad and
 * compares every button with the state saved by the previous call. On a change it raises the
 * matching Pressed or Released event and updates that button's flag. It then saves the new state
 * as the previous one and passes the frame's time to the rumble timer. The stick, trigger and
 * length properties read whatever state the last Update stored, and the protected internal Pressed
 * methods raise a press event and set its flag without touching the stored states.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XGame
{
    /// <summary>
    /// One instance serves the pad chosen at construction; two instances built for the same
    /// PlayerIndex would each poll that pad and keep their own snapshots and flags.
    /// </summary>
    public class XboxController
    {
        /// <summary>
        /// Snapshots of the pad from this Update and the one before it; GamePadState is a struct,
        /// so each field holds its own copy rather than a reference to shared data.
        /// </summary>
        private GamePadState currentGamePadState, previouseGamePadState;
        private PlayerIndex controllerIndex;
        /// <summary>
        /// The public setter can replace the snapshot, but Update overwrites it with a fresh
        /// GetState result before any comparison, so a value set here only changes what the stick
        /// and trigger properties return until the next Update.
        /// </summary>
        public GamePadState CurrentGamePadState
        {
            get { return currentGamePadState; }
            set { currentGamePadState = value; }
        }
        /// <summary>
        /// Setting this changes what the next Update compares against: for example, storing a state
        /// with A pressed while A is still held means the next Update sees no press edge for A and
        /// raises no A Pressed event.
        /// </summary>
        public GamePadState PreviouseGamePadState
        {
            get { return previouseGamePadState; }
            set { previouseGamePadState = value; }
        }
        /// <summary>
        /// Each button has a Pressed and a Released event; handlers get this controller as sender
        /// and EventArgs.Empty, and run synchronously inside Update or a Pressed method, before the
        /// matching flag is changed.
        /// </summary>
        public event EventHandler<EventArgs> aButtonPressed, bButtonPressed, xButtonPressed, yButtonPressed, 
            leftBumperPressed, rightBumperPressed, DPadRightPressed, DPadLeftPressed, DPadDownPressed, 
            DPadUpPressed, XboxButtonPressed, BackButtonPressed, StartButtonPressed, LeftStickPressed, 
            RightStickPressed, aButtonReleased, bButtonReleased, xButtonReleased, yButtonReleased, 
            leftBumperReleased, rightBumperReleased, DPadRightReleased, DPadLeftReleased, DPadDownReleased, 
            DPadUpReleased, XboxButtonReleased, BackButtonReleased, StartButtonReleased, LeftStickReleased, 
            RightStickReleased;
        /// <summary>
        /// Flags follow the events: Update sets one true on a press edge and false on a release
        /// edge, and a Pressed method sets one true. They are public fields, so a value written
        /// from outside stays until the next edge of that button.
        /// </summary>
        public bool isAButtonPressed, isBButtonPressed, isXButtonPressed, isYButtonPressed,
                    isRBButtonPressed, isLBButtonPressed, isDPadRightPressed, isDPadLeftPressed, isDPadDownPressed,
                    isDPadUpPressed, isXboxButtonPressed, isBackButtonPressed, isStartButtonPressed,
                    isLeftStickDown, isRightStickDown;
        /// <summary>
        /// Read from the last stored snapshot, so the value only changes after Update or after
        /// CurrentGamePadState is set.
        /// </summary>
        public Vector2 LeftStickPosition
        {
            get
            {
                return currentGamePadState.ThumbSticks.Left;
            }
        }
        public Vector2 RightStickPosition
        {
            get
            {
                return currentGamePadState.ThumbSticks.Right;
            }
        }
        /// <summary>
        /// Euclidean length of the left stick vector, giving a magnitude regardless of direction;
        /// for example a position of (0.6, 0.8) gives 1.0, and a centred stick gives 0.
        /// </summary>
        public float LeftStickLength
        {
            get
            {
                return currentGamePadState.ThumbSticks.Left.Length();
            }
        }
        public float RightStickLength
        {
            get
            {
                return currentGamePadState.ThumbSticks.Right.Length();
            }
        }
        /// <summary>
        /// Read from the last stored snapshot; XNA reports each trigger as a float from 0 when
        /// released to 1 when fully pulled.
        /// </summary>
        public float LeftTriggerPosition
        {
            get
            {
                return currentGamePadState.Triggers.Left;
            }
        }
        public float RightTriggerPosition
        {
            get
            {
                return currentGamePadState.Triggers.Right;
            }
        }
        /// <summary>
        /// Ends a vibration started by startRumble; it receives game time only from the call at the
        /// end of Update.
        /// </summary>
        Timer RumbleTimer;

        #region Initialize
        /// <summary>
        /// Binds the instance to one pad and subscribes stopRumble to the timer's completion event
        /// once here, so every later rumble is switched off through that same handler.
        /// </summary>
        public XboxController(PlayerIndex Index)
        {
            controllerIndex = Index;
            RumbleTimer = new Timer();
            RumbleTimer.onTimerComplete += stopRumble;
        }
        #endregion

        #region Pressed Functions
        /// <summary>
        /// Each Pressed method raises its event first and then sets its flag, in the same order as
        /// Update. The stored states are left alone, so a flag set here stays true until Update
        /// sees a real release edge of that button on the pad.
        /// </summary>
        protected internal void aPressed(EventArgs e)
        {
            if (aButtonPressed != null)
                aButtonPressed(this, EventArgs.Empty);
            isAButtonPressed = true;
        }
        protected internal void bPressed(EventArgs e)
        {
            if (bButtonPressed != null)
                bButtonPressed(this, EventArgs.Empty);
            isBButtonPressed = true;
        }
        protected internal void xPressed(EventArgs e)
        {
            if (xButtonPressed != null)
                xButtonPressed(this, EventArgs.Empty);
            isXButtonPressed = true;
        }
        protected internal void yPressed(EventArgs e)
        {
            if (yButtonPressed != null)
                yButtonPressed(this, EventArgs.Empty);
            isYButtonPressed = true;
        }

        protected internal void LBPressed(EventArgs e)
        {
            if (leftBumperPressed != null)
                leftBumperPressed(this, EventArgs.Empty);
            isLBButtonPressed = true;
        }
        protected internal void RBPressed(EventArgs e)
        {
            if (rightBumperPressed != null)
                rightBumperPressed(this, EventArgs.Empty);
            isRBButtonPressed = true;
        }
        protected internal void DUpPressed(EventArgs e)
        {
            if (DPadUpPressed != null)
                DPadUpPressed(this, EventArgs.Empty);
            isDPadUpPressed = true;
        }
        protected internal void DDownPressed(EventArgs e)
        {
            if (DPadDownPressed != null)
                DPadDownPressed(this, EventArgs.Empty);
            isDPadDownPressed = true;
        }
        protected internal void DLeftLPressed(EventArgs e)
        {
            if (DPadLeftPressed != null)
                DPadLeftPressed(this, EventArgs.Empty);
            isDPadLeftPressed = true;
        }

        /// <summary>
        /// Raises the same right bumper event and sets the same flag as RBPressed.
        /// </summary>
        protected internal void RightBumperPressed(EventArgs e)
        {
            if (rightBumperPressed != null)
                rightBumperPressed(this, EventArgs.Empty);
            isRBButtonPressed = true;
        }

        protected internal void BackPressed(EventArgs e)
        {
            if (BackButtonPressed != null)
                BackButtonPressed(this, EventArgs.Empty);
            isBackButtonPressed = true;
        }
        protected internal void StartPressed(EventArgs e)
        {
            if (StartButtonPressed != null)
                StartButtonPressed(this, EventArgs.Empty);
            isStartButtonPressed = true;
        }
        protected internal void XboxLeftPressed(EventArgs e)
        {
            if (XboxButtonPressed != null)
                XboxButtonPressed(this, EventArgs.Empty);
            isXboxButtonPressed = true;
        }
        protected internal void LeftPressed(EventArgs e)
        {
            if (LeftStickPressed != null)
                LeftStickPressed(this, EventArgs.Empty);
            isLeftStickDown = true;
        }
        protected internal void RightPressed(EventArgs e)
        {
            if (RightStickPressed != null)
                RightStickPressed(this, EventArgs.Empty);
            isRightStickDown = true;
        }
        #endregion

        #region Update Function
        /// <summary>
        /// Each button gets two exclusive tests, so at most one of its two events fires per call. A
        /// press and release that both happen between two calls produce no event, because only the
        /// two snapshots are compared. Events fire in the fixed order of the checks below, starting
        /// with A and ending with the right stick click.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //Updating current game pad state
            currentGamePadState = GamePad.GetState(controllerIndex);

            //A button pressed
            if (currentGamePadState.Buttons.A == ButtonState.Pressed &&
                previouseGamePadState.Buttons.A == ButtonState.Released)
            {
                // Handlers run before isAButtonPressed is set, so a handler that reads the flag
                // still sees its earlier value.
                if (aButtonPressed != null)
                    aButtonPressed(this, EventArgs.Empty);
                isAButtonPressed = true;
            }

            //A button released
            if (currentGamePadState.Buttons.A == ButtonState.Released &&
                previouseGamePadState.Buttons.A == ButtonState.Pressed)
            {
                // Likewise a release handler still sees isAButtonPressed as true, since the flag
                // is cleared only after the handlers return.
                if (aButtonReleased != null)
                    aButtonReleased(this, EventArgs.Empty);
                isAButtonPressed = false;
            }

            //B button pressed
            if (currentGamePadState.Buttons.B == ButtonState.Pressed &&
                previouseGamePadState.Buttons.B == ButtonState.Released)
            {
                if (bButtonPressed != null)
                    bButtonPressed(this, EventArgs.Empty);
                isBButtonPressed = true;
            }

            //B button released
            if (currentGamePadState.Buttons.B == ButtonState.Released &&
                previouseGamePadState.Buttons.B == ButtonState.Pressed)
            {
                if (bButtonReleased != null)
                    bButtonReleased(this, EventArgs.Empty);
                isBButtonPressed = false;
            }

            //X button pressed
            if (currentGamePadState.Buttons.X == ButtonState.Pressed &&
                previouseGamePadState.Buttons.X == ButtonState.Released)
            {
                if (xButtonPressed != null)
                    xButtonPressed(this, EventArgs.Empty);
                isXButtonPressed = true;
            }

            //X button released
            if (currentGamePadState.Buttons.X == ButtonState.Released &&
                previouseGamePadState.Buttons.X == ButtonState.Pressed)
            {
                if (xButtonReleased != null)
                    xButtonReleased(this, EventArgs.Empty);
                isXButtonPressed = false;
            }

            //Y button pressed
            if (currentGamePadState.Buttons.Y == ButtonState.Pressed &&
                previouseGamePadState.Buttons.Y == ButtonState.Released)
            {
                if (yButtonPressed != null)
                    yButtonPressed(this, EventArgs.Empty);
                isYButtonPressed = true;
            }

            //Y button released
            if (currentGamePadState.Buttons.Y == ButtonState.Released &&
                previouseGamePadState.Buttons.Y == ButtonState.Pressed)
            {
                if (yButtonReleased != null)
                    yButtonReleased(this, EventArgs.Empty);
                isYButtonPressed = false;
            }
            
            //Left bumper button pressed
            if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                previouseGamePadState.Buttons.LeftShoulder == ButtonState.Released)
            {
                // LeftShoulder and RightShoulder are XNA's names for the bumpers, so these checks
                // drive the bumper events and flags.
                if (leftBumperPressed != null)
                    leftBumperPressed(this, EventArgs.Empty);
                isLBButtonPressed = true;
            }

            //Left bumper button released
            if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Released && 
                previouseGamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                if (leftBumperReleased != null)
                    leftBumperReleased(this, EventArgs.Empty);
                isLBButtonPressed = false;
            }

            //Right bumper button pressed
            if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                previouseGamePadState.Buttons.RightShoulder == ButtonState.Released)
            {
                if (rightBumperPressed != null)
                    rightBumperPressed(this, EventArgs.Empty);
                isRBButtonPressed = true;
            }

            //Right bumper button released
            if (currentGamePadState.Buttons.RightShoulder == ButtonState.Released &&
                previouseGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                if (rightBumperReleased != null)
                    rightBumperReleased(this, EventArgs.Empty);
                isRBButtonPressed = false;
            }

            //Back button pressed
            if (currentGamePadState.Buttons.Back == ButtonState.Pressed &&
                previouseGamePadState.Buttons.Back == ButtonState.Released)
            {
                if (BackButtonPressed != null)
                    BackButtonPressed(this, EventArgs.Empty);
                isBackButtonPressed = true;
            }

            //Back button released
            if (currentGamePadState.Buttons.Back == ButtonState.Released &&
                previouseGamePadState.Buttons.Back == ButtonState.Pressed)
            {
                if (BackButtonReleased != null)
                    BackButtonReleased(this, EventArgs.Empty);
                isBackButtonPressed = false;
            }

            //Xbox button pressed
            if (currentGamePadState.Buttons.BigButton == ButtonState.Pressed &&
                previouseGamePadState.Buttons.BigButton == ButtonState.Released)
            {
                // BigButton is XNA's name for the central guide button, reported here through the
                // Xbox button events and flag.
                if (XboxButtonPressed != null)
                    XboxButtonPressed(this, EventArgs.Empty);
                isXboxButtonPressed = true;
            }

            //Xbox button released
            if (currentGamePadState.Buttons.BigButton == ButtonState.Released &&
                previouseGamePadState.Buttons.BigButton == ButtonState.Pressed)
            {
                if (XboxButtonReleased != null)
                    XboxButtonReleased(this, EventArgs.Empty);
                isXboxButtonPressed = false;
            }

            //Start button pressed
            if (currentGamePadState.Buttons.Start == ButtonState.Pressed &&
                previouseGamePadState.Buttons.Start == ButtonState.Released)
            {
                if (StartButtonPressed != null)
                    StartButtonPressed(this, EventArgs.Empty);
                isStartButtonPressed = true;
            }

            //Start button released
            if (currentGamePadState.Buttons.Start == ButtonState.Released &&
                previouseGamePadState.Buttons.Start == ButtonState.Pressed)
            {
                if (StartButtonReleased != null)
                    StartButtonReleased(this, EventArgs.Empty);
                isStartButtonPressed = false;
            }
            
            //DPad = directional pad
            //DPad Up pressed
            if (currentGamePadState.DPad.Up == ButtonState.Pressed &&
                previouseGamePadState.DPad.Up == ButtonState.Released)
            {
                // The directional pad is read from GamePadState.DPad rather than Buttons, but the
                // same press and release edge rule applies to each direction.
                if (DPadUpPressed != null)
                    DPadUpPressed(this, EventArgs.Empty);
                isDPadUpPressed = true;
            }

            //DPad Up released
            if (currentGamePadState.DPad.Up == ButtonState.Released &&
                previouseGamePadState.DPad.Up == ButtonState.Pressed)
            {
                if (DPadUpReleased != null)
                    DPadUpReleased(this, EventArgs.Empty);
                isDPadUpPressed = false;
            }

            //DPad Down is pressed
            if (currentGamePadState.DPad.Down == ButtonState.Pressed &&
                previouseGamePadState.DPad.Down == ButtonState.Released)
            {
                if (DPadDownPressed != null)
                    DPadDownPressed(this, EventArgs.Empty);
                isDPadDownPressed = true;
            }

            //DPad Down released
            if (currentGamePadState.DPad.Down == ButtonState.Released &&
                previouseGamePadState.DPad.Down == ButtonState.Pressed)
            {
                if (DPadDownReleased != null)
                    DPadDownReleased(this, EventArgs.Empty);
                isDPadDownPressed = false;
            }

            //DPad Left pressed
            if (currentGamePadState.DPad.Left == ButtonState.Pressed &&
                previouseGamePadState.DPad.Left == ButtonState.Released)
            {
                if (DPadLeftPressed != null)
                    DPadLeftPressed(this, EventArgs.Empty);
                isDPadLeftPressed = true;
            }

            //DPad Left released
            if (currentGamePadState.DPad.Left == ButtonState.Released &&
                previouseGamePadState.DPad.Left == ButtonState.Pressed)
            {
                if (DPadLeftReleased != null)
                    DPadLeftReleased(this, EventArgs.Empty);
                isDPadLeftPressed = false;
            }

            //DPad Right pressed
            if (currentGamePadState.DPad.Right == ButtonState.Pressed &&
                previouseGamePadState.DPad.Right == ButtonState.Released)
            {
                if (DPadRightPressed != null)
                    DPadRightPressed(this, EventArgs.Empty);
                isDPadRightPressed = true;
            }

            //DPad Right released
            if (currentGamePadState.DPad.Right == ButtonState.Released &&
                previouseGamePadState.DPad.Right == ButtonState.Pressed)
            {
                if (DPadRightReleased != null)
                    DPadRightReleased(this, EventArgs.Empty);
                isDPadRightPressed = false;
            }

            //Left analogue stick button pressed down
            if (currentGamePadState.Buttons.LeftStick == ButtonState.Pressed &&
                previouseGamePadState.Buttons.LeftStick == ButtonState.Released)
            {
                // LeftStick here is the click of the stick, a button state kept apart from the
                // ThumbSticks position used by the stick properties.
                if (LeftStickPressed != null)
                    LeftStickPressed(this, EventArgs.Empty);
                isLeftStickDown = true;
            }

            //Left analogue stick button released
            if (currentGamePadState.Buttons.LeftStick == ButtonState.Released &&
                previouseGamePadState.Buttons.LeftStick == ButtonState.Pressed)
            {
                // Clears isLeftStickDown only on a real release edge, which is also what resets a
                // flag set earlier by LeftPressed.
                if (LeftStickReleased != null)
                    LeftStickReleased(this, EventArgs.Empty);
                isLeftStickDown = false;
            }

            //Right analogue stick button pressed down
            if (currentGamePadState.Buttons.RightStick == ButtonState.Pressed &&
                previouseGamePadState.Buttons.RightStick == ButtonState.Released)
            {
                if (RightStickPressed != null)
                    RightStickPressed(this, EventArgs.Empty);
                isRightStickDown = true;
            }

            //Right analogue stick button released
            if (currentGamePadState.Buttons.RightStick == ButtonState.Released &&
                previouseGamePadState.Buttons.RightStick == ButtonState.Pressed)
            {
                if (RightStickReleased != null)
                    RightStickReleased(this, EventArgs.Empty);
                isRightStickDown = false;
            }
            // Must come after every comparison above: saving it earlier would make both snapshots
            // equal, so no event would ever fire. Being a struct assignment, it keeps a copy for
            // the next call to compare against.
            previouseGamePadState = currentGamePadState;
            // The timer gets game time only here, after all button events, so if Update stops
            // being called the timer receives no further time from this class.
            RumbleTimer.Update(gameTime);
        }
        #endregion

        #region Vibration Function
        /// <summary>
        /// Starts the timer and then sets the motors; the strengths go straight to
        /// GamePad.SetVibration, where XNA expects a value from 0 to 1 for each motor, the left
        /// being the low-frequency one and the right the high-frequency one.
        /// </summary>
        public void startRumble(double TimerLength, float leftMotorStrength, float rightMotorStrength)
        {
            RumbleTimer.Start(TimerLength);
            GamePad.SetVibration(controllerIndex, leftMotorStrength, rightMotorStrength);
        }
        /// <summary>
        /// Has the EventHandler shape so it can subscribe to onTimerComplete; setting both motors
        /// to zero switches vibration off for this controller's pad.
        /// </summary>
        private void stopRumble(object sender, EventArgs e)
        {
            GamePad.SetVibration(controllerIndex, 0f, 0f);
        }
        #endregion
    }
}
