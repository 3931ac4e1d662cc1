/*
 * Collision checks for sprites: a bounding-box test built from each sprite's centre and size, and
 * a per-pixel test over the overlap of two rectangles that reports a hit where both colour buffers
 * are non-transparent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XGame
{
    public static class HitTest
    {

        //Checks to see if two sprites are touching
        public static bool hitTestObjectRectangles(Sprite firstTarget, Sprite secondTarget)
        {
            // Position is the centre, so the box starts half the size up and left: centre (100,
            // 50), size 20 by 10 gives a box at (90, 45).
            Rectangle rect1 = new Rectangle((int)(firstTarget.Position.X - firstTarget.Width / 2f), (int)(firstTarget.Position.Y - firstTarget.Height / 2f), (int)firstTarget.Width, (int)firstTarget.Height);

            Rectangle rect2 = new Rectangle((int)(secondTarget.Position.X - secondTarget.Width / 2f), (int)(secondTarget.Position.Y - secondTarget.Height / 2f), (int)secondTarget.Width, (int)secondTarget.Height);

            if (rect1.Intersects(rect2))
                return true;
            else
                return false;
        }

        //pixel perfect hit collision
        public static bool HitTestPixelPerfect(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB, Matrix TransformMatrix)
        {
            if (rectangleA.Intersects(rectangleB))
            {
                // The overlap runs from the lower top to the higher bottom and the inner left to
                // the inner right, so the loops visit only shared pixels.
                int heighest = System.Math.Max(rectangleA.Top, rectangleB.Top);
                int lowest = System.Math.Min(rectangleA.Bottom, rectangleB.Bottom);
                int leftmost = System.Math.Max(rectangleA.Left, rectangleB.Left);
                int rightmost = System.Math.Min(rectangleA.Right, rectangleB.Right);

                for (int y = heighest; y < lowest; y++)
                {
                    for (int x = leftmost; x < rightmost; x++)
                    {
                        try
                        {
                            // Buffers are row-major relative to their own rectangle; an index past
                            // either buffer's end returns false without checking the remaining
                            // pixels.
                            Color colorA = dataA[((x - rectangleA.Left) + ((y - rectangleA.Top) * rectangleA.Width))];
                            Color colorB = dataB[((x - rectangleB.Left) + ((y - rectangleB.Top) * rectangleB.Width))];

                            if (colorA.A != 0 && colorB.A != 0)
                            {
                                return true;
                            }
                        }
                        catch (System.IndexOutOfRangeException)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return false;
        }
    }
}
