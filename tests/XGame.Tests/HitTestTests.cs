/*
 * Checks the rectangle test on sprites placed only by Position, and the pixel test on small colour
 * arrays, where a hit needs both arrays to be opaque on a pixel the two rectangles share.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class HitTestTests
    {
        private static Sprite SpriteAt(float x, float y)
        {
            var game = TestGame.Shared;
            // Textures need the graphics device, so the sprite is built on the shared game's
            // thread.
            var sprite = game.On(() => new Sprite(new Texture2D(game.GraphicsDevice, 4, 4)));
            sprite.Position = new Vector2(x, y);
            return sprite;
        }

        [Fact]
        public void RectanglesOverlapAroundTheSpritesPositions()
        {
            Assert.True(HitTest.hitTestObjectRectangles(SpriteAt(10, 10), SpriteAt(13, 7)));
        }

        [Fact]
        public void RectanglesApartOrOnlyTouchingDoNotHit()
        {
            Assert.False(HitTest.hitTestObjectRectangles(SpriteAt(10, 10), SpriteAt(20, 10)));
            // Two 4-wide sprites 4 apart have edges that just meet, and that counts as no hit,
            // along x here and along y below.
            Assert.False(HitTest.hitTestObjectRectangles(SpriteAt(10, 10), SpriteAt(14, 10)));
            Assert.False(HitTest.hitTestObjectRectangles(SpriteAt(10, 10), SpriteAt(10, 14)));
        }

        [Fact]
        public void PixelPerfectHitsWhereBothPixelsAreOpaque()
        {
            Color o = Color.White, t = Color.Transparent;
            // A is 2x2 at (0,0), B 2x2 at (1,1): they share the pixel (1,1), A's last and B's first.
            Assert.True(HitTest.HitTestPixelPerfect(new Rectangle(0, 0, 2, 2), new[] { t, t, t, o },
                new Rectangle(1, 1, 2, 2), new[] { o, t, t, t }, Matrix.Identity));
        }

        [Fact]
        public void PixelPerfectMissesWhereEitherSharedPixelIsTransparentOrTheRectanglesAreApart()
        {
            Color o = Color.White, t = Color.Transparent;
            // A's index 3 is its pixel (1,1), transparent here, so the shared pixel misses even
            // though B is opaque everywhere.
            Assert.False(HitTest.HitTestPixelPerfect(new Rectangle(0, 0, 2, 2), new[] { o, o, o, t },
                new Rectangle(1, 1, 2, 2), new[] { o, o, o, o }, Matrix.Identity));
            Assert.False(HitTest.HitTestPixelPerfect(new Rectangle(0, 0, 2, 2), new[] { o, o, o, o },
                new Rectangle(1, 1, 2, 2), new[] { t, o, o, o }, Matrix.Identity));
            // B at (2,2) only meets A's corner, so no pixel is shared at all.
            Assert.False(HitTest.HitTestPixelPerfect(new Rectangle(0, 0, 2, 2), new[] { o, o, o, o },
                new Rectangle(2, 2, 2, 2), new[] { o, o, o, o }, Matrix.Identity));
        }
    }
}
