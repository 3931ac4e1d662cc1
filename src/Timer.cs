/*
 * Countdown driven by the caller's Update calls: Start resets progress and sets a length in
 * seconds, Update accumulates elapsed game time, and onTimerComplete fires once when the total is
 * passed.
 */
using System;
using Microsoft.Xna.Framework;

namespace XGame
{
    public class Timer
    {
        public event EventHandler onTimerComplete;
        public double CurrentDuration;
        public double TotalDuration;
        private bool isRunning = false;

        public bool IsActive
        {
            get
            {
                return CurrentDuration < TotalDuration;
            }
        }

        public float PercentComplete
        {
            get
            {
                // With 1.5 of 3 seconds elapsed this returns 0.5.
                return (float)(CurrentDuration / TotalDuration);
            }
        }

        public void Start(double seconds)
        {
            CurrentDuration = 0;
            TotalDuration = seconds;
            isRunning = true;
        }

        private void TimerComplete(EventArgs e)
        {
            if (onTimerComplete != null)
                onTimerComplete(this, e);
        }

        public void Update(GameTime gameTime)
        {
            // Time is added on every call, but the check needs isRunning, so the event fires once
            // per Start, with CurrentDuration clamped to the total at that moment.
            CurrentDuration += gameTime.ElapsedGameTime.TotalSeconds;

            if (CurrentDuration > TotalDuration && isRunning)
            {
                CurrentDuration = TotalDuration;
                isRunning = false;
                TimerComplete(EventArgs.Empty);
            }
        }
    }
}
