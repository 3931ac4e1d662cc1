/*
 * Checks Sprite against a 4x4 texture of four coloured quadrants. It covers the sizes, origin,
 * collision data and rectangles the sprite takes from the texture, how the size and scale setters
 * pass values between the source and destination rectangles, and what the sprite draws. Render
 * draws into a 16x16 target cleared transparent, and AssertDrawnAt then expects the texture at one
 * spot and transparency everywhere else.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace XGame.Tests
{
    [Collection("Game")]
    public class SpriteTests
    {
        private const int Size = 16;

        // 4x4: red top left, green top right, blue bottom left, white bottom right.
        private static readonly Color[] Quadrants = new Color[16];

        static SpriteTests()
        {
            for (int i = 0; i < 16; i++)
            {
                // The array is row-major: i = 6 gives x = 2, y = 1, the top right, so Lime.
                int x = i % 4, y = i / 4;
                Quadrants[i] = y < 2 ? (x < 2 ? Color.Red : Color.Lime) : (x < 2 ? Color.Blue : Color.White);
            }
        }

        private static Sprite Make(Func<Texture2D, Game, Sprite> constructor)
        {
            var game = TestGame.Shared;
            // The texture and the sprite are made on the game thread, where the graphics device is
            // used.
            return game.On(() =>
            {
                var texture = new Texture2D(game.GraphicsDevice, 4, 4);
                texture.SetData(Quadrants);
                return constructor(texture, game);
            });
        }

        // Draws the sprite into a Size x Size target cleared transparent and reads it back.
        private static Color[] Render(Sprite sprite)
        {
            var game = TestGame.Shared;
            return game.On(() =>
            {
                var pixels = new Color[Size * Size];
                using (var target = new RenderTarget2D(game.GraphicsDevice, Size, Size))
                using (var spriteBatch = new SpriteBatch(game.GraphicsDevice))
                {
                    game.GraphicsDevice.SetRenderTarget(target);
                    game.GraphicsDevice.Clear(Color.Transparent);
                    spriteBatch.Begin();
                    sprite.Draw(spriteBatch);
                    spriteBatch.End();
                    // Puts the window's back buffer back so the game's later frames draw to the
                    // screen.
                    game.GraphicsDevice.SetRenderTarget(null);
                    target.GetData(pixels);
                }
                return pixels;
            });
        }

        private static void AssertDrawnAt(Color[] pixels, int left, int top)
        {
            for (int y = 0; y < Size; y++)
                for (int x = 0; x < Size; x++)
                {
                    bool inside = x >= left && x < left + 4 && y >= top && y < top + 4;
                    // For left 5 and top 7, pixel (6, 8) must be Quadrants[1 + 1 * 4], which is
                    // red.
                    Assert.Equal(inside ? Quadrants[(x - left) + (y - top) * 4] : Color.Transparent, pixels[x + y * Size]);
                }
        }

        [Fact]
        public void TakesItsSizeAndPixelsFromTheTextureAndDrawsCentredOnItsDestination()
        {
            var sprite = Make((texture, game) => new Sprite(texture));

            Assert.Equal(4f, sprite.Width);
            Assert.Equal(4f, sprite.Height);
            Assert.Equal(new Vector2(2, 2), sprite.Origin);
            Assert.Equal(Quadrants, sprite.collisionData);
            Assert.Equal(new Rectangle(0, 0, 4, 4), sprite.SourceRect);
            Assert.Equal(new Rectangle(0, 0, 4, 4), sprite.DestinationRect);

            sprite.setDesitinationRectPosition(new Vector2(7, 9));
            // The sprite is drawn centred on its destination position by the (2, 2) origin, so (7,
            // 9) puts the top left at (5, 7).
            AssertDrawnAt(Render(sprite), 5, 7);
        }

        [Fact]
        public void SizeSettersChangeTheirRectAndCarryTheSizeOnlyWhenAsked()
        {
            var sprite = Make((texture, game) => new Sprite(texture));

            // The true flag carries the new source width over to the destination; with false, the
            // destination height stays 4.
            sprite.setSourceWidth(2, true);
            sprite.setSourceHeight(3, false);
            Assert.Equal(new Rectangle(0, 0, 2, 3), sprite.SourceRect);
            Assert.Equal(new Rectangle(0, 0, 2, 4), sprite.DestinationRect);

            // The size is carried the other way here: the source height becomes 1, while the
            // destination width of 5 stays its own.
            sprite.setDestinationHeight(1, true);
            sprite.setDestinationWidth(5, false);
            Assert.Equal(new Rectangle(0, 0, 2, 1), sprite.SourceRect);
            Assert.Equal(new Rectangle(0, 0, 5, 1), sprite.DestinationRect);

            sprite.setSourceRectPosition(new Vector2(2, 1));
            // The width becomes 2 × 3 = 6 from the source width, not 5 × 3 from the old
            // destination width, and the height of 1 × 2.5 ends as 2.
            sprite.setDestinationScaleX(3f);
            sprite.setDestinationScaleY(2.5f);
            Assert.Equal(new Rectangle(2, 1, 2, 1), sprite.SourceRect);
            Assert.Equal(new Rectangle(0, 0, 6, 2), sprite.DestinationRect);
        }

        [Fact]
        public void SpritesMadeWithAGameDrawTheirTexture()
        {
            foreach (var sprite in new[] { Make((texture, game) => new Sprite(texture, game)),
                Make((texture, game) => new Sprite(texture, game, CollisonType.PerPixel)) })
            {
                // Destination (2, 2) with origin (2, 2) puts the 4x4 square at the top left of the
                // target, for both constructors.
                sprite.setDesitinationRectPosition(new Vector2(2, 2));
                AssertDrawnAt(Render(sprite), 0, 0);
            }
        }
    }
}
