/*
 * Static helpers for player-index numbering and random integers; each method stands alone and
 * shares no state.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework;
namespace XGame
{
    public static class GameHelper
    {
        /// <summary>
        /// Maps the four player slots to 1 through 4; any other enum value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static int indexToInt(PlayerIndex Index)
        {
            switch (Index)
            {
                case PlayerIndex.One:
                    return 1;
                case PlayerIndex.Two:
                    return 2;
                case PlayerIndex.Three:
                    return 3;
                case PlayerIndex.Four:
                    return 4;
                default:
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Takes max before min; Next excludes max, so GetRandomInt(5, 1) yields 1 to 4.
        /// </summary>
        public static int GetRandomInt(int max, int min)
        {
            Random indexValueGenerator = new Random();

            return indexValueGenerator.Next(min, max);
        }
        public static int GetRandomInt()
        {
            Random indexValueGenerator = new Random();

            return indexValueGenerator.Next();
        }
    }
}
