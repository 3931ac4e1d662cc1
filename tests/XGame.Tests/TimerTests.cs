/*
 * Checks Timer both on the shared game's real frames and with hand-made 0.25-second frames. The
 * timer must finish once past its time, stay finished on later updates, and be able to start
 * again, even from its own completion handler.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class TimerTests
    {
        [Fact]
        public void CountsDownOnTheGamesFramesAndRaisesCompleteOnce()
        {
            var timer = new Timer();
            int completed = 0;
            float percentWhileActive = 0;
            timer.onTimerComplete += (sender, e) => completed++;
            TestGame.Shared.On(() => timer.Start(0.2));
            TestGame.Shared.WaitFor(gameTime =>
            {
                // Kept from the last active frame and read before that frame's Update, so it must
                // lie strictly inside the run.
                if (timer.IsActive)
                    percentWhileActive = timer.PercentComplete;
                timer.Update(gameTime);
                return completed > 0;
            });

            Assert.InRange(percentWhileActive, 0.01f, 0.99f);
            Assert.False(timer.IsActive);
            Assert.Equal(1f, timer.PercentComplete);
            timer.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1)));
            Assert.Equal(1, completed);
        }

        [Fact]
        public void CompletesOnlyOncePastItsTimeAndAgainAfterARestart()
        {
            var timer = new Timer();
            int completed = 0;
            timer.onTimerComplete += (sender, e) => completed++;
            var frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.25));

            // With 0.6 seconds, the timer is still running after 0.5 and has finished once by 1.0.
            timer.Start(0.6);
            timer.Update(frame);
            timer.Update(frame);
            Assert.Equal(0, completed);
            Assert.True(timer.IsActive);
            timer.Update(frame);
            timer.Update(frame);
            Assert.Equal(1, completed);

            timer.Start(0.1);
            Assert.True(timer.IsActive);
            timer.Update(frame);
            Assert.Equal(2, completed);

            // This handler is added after the counting one, so it sees the third completion and
            // restarts the timer from inside it. The timer is then still active, and the next
            // frame completes it a fourth time.
            timer.onTimerComplete += (sender, e) => { if (completed == 3) timer.Start(0.1); };
            timer.Start(0.1);
            timer.Update(frame);
            Assert.True(timer.IsActive);
            timer.Update(frame);
            Assert.Equal(4, completed);
        }
    }
}
