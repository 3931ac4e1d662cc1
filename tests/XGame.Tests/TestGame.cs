using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XGame.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection
    {
    }

    // The one Game of the test run: MonoGame allows one per process and runs its loop once,
    // so it runs on a thread of its own and the tests hand it the steps to do on its frames.
    public class TestGame : Game
    {
        /// <summary>
        /// The first read of Shared launches the game. Lazy lets only one thread build it.
        /// </summary>
        private static readonly Lazy<TestGame> shared = new Lazy<TestGame>(Launch);
        private readonly List<Func<GameTime, bool>> steps = new List<Func<GameTime, bool>>();

        public static TestGame Shared
        {
            get { return shared.Value; }
        }

        public TestGame()
        {
            new GraphicsDeviceManager(this);
        }

        private static TestGame Launch()
        {
            TestGame game = null;
            var created = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                // The game is built on the thread that runs it.
                game = new TestGame();
                created.Set();
                game.Run();
            });
            // A background thread, so the test process can exit even though Run never returns.
            thread.IsBackground = true;
            thread.Start();
            created.Wait();
            // Waits for a first frame, so Shared is returned only once Update is running and the
            // GraphicsDevice exists.
            game.On(() => true);
            return game;
        }

        // Calls step on each frame, after the components' Update, until it returns true.
        public void WaitFor(Func<GameTime, bool> step)
        {
            var done = new ManualResetEventSlim();
            Exception error = null;
            Func<GameTime, bool> frame = gameTime =>
            {
                try
                {
                    if (!step(gameTime))
                        return false;
                }
                catch (Exception e)
                {
                    // An exception also ends the step. It is thrown again on the waiting thread
                    // with its original stack.
                    error = e;
                }
                done.Set();
                return true;
            };
            // Steps are added from test threads and run on the game thread, so every use of the
            // list takes this lock.
            lock (steps)
                steps.Add(frame);
            // After 10 seconds the step is removed, so it no longer runs on later frames.
            if (!done.Wait(TimeSpan.FromSeconds(10)))
            {
                lock (steps)
                    steps.Remove(frame);
                throw new TimeoutException("the game's frames never met the step");
            }
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        /// <summary>
        /// The action runs on the next frame. Do not call On or WaitFor from inside a step: the
        /// game thread would wait on itself until the timeout.
        /// </summary>
        public T On<T>(Func<T> action)
        {
            T result = default(T);
            WaitFor(gameTime => { result = action(); return true; });
            return result;
        }

        public void On(Action action)
        {
            WaitFor(gameTime => { action(); return true; });
        }

        // Drives the X server as a user does.
        public static void Xdotool(string arguments)
        {
            // Waits for xdotool to exit, so the input has been sent before the test goes on to
            // wait for it.
            using (var process = Process.Start("xdotool", arguments))
                process.WaitForExit();
        }

        protected override void Update(GameTime gameTime)
        {
            // base.Update comes first, so the steps see the components' state for this frame.
            base.Update(gameTime);
            lock (steps)
                steps.RemoveAll(step => step(gameTime));
        }
    }
}
