/*
 * Checks that indexToInt maps players One to Four onto 1 to 4 and throws IndexOutOfRangeException
 * past Four. Also checks that, over 100 draws, GetRandomInt(7, 3) stays within 3 to 6 and
 * GetRandomInt() is never negative.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class GameHelperTests
    {
        [Fact]
        public void IndexToIntAndRandomInts()
        {
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four }.Select(GameHelper.indexToInt));
            for (int i = 0; i < 100; i++)
            {
                int value = GameHelper.GetRandomInt(7, 3);
                Assert.InRange(value, 3, 6);
                Assert.True(GameHelper.GetRandomInt() >= 0);
            }
        }

        [Fact]
        public void IndexToIntThrowsBeyondFour()
        {
            Assert.Throws<IndexOutOfRangeException>(() => GameHelper.indexToInt((PlayerIndex)4));
        }
    }
}
