/*
 * Wraps one texture as an XNA drawable game component that the caller draws through its own
 * SpriteBatch. The texture-taking constructors copy the texture's size, put the origin at its
 * center, copy every pixel into collisionData, and set both rectangles to cover the whole texture.
 * The source rectangle picks the region of the texture that is sampled, and the destination
 * rectangle gives the on-screen position and size. The set methods change these rectangles and can
 * keep a width or height matched between them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace XGame
{
    /// <summary>
    /// Selects how a sprite's collisions are tested; each sprite stores its choice in
    /// CollisionType.
    /// </summary>
    public enum CollisonType
    {
        PerPixel,
        BoundingBox,
        None,
    }
    public class Sprite : DrawableGameComponent
    {
        #region Fields
        private Texture2D sprite;
        private Vector2 position;
        /// <summary>
        /// Rotation pivot in texture pixels; SpriteBatch places this point at the destination
        /// rectangle's X,Y, so the default centers the sprite there.
        /// </summary>
        private Vector2 origin;
        /// <summary>
        /// Height and width are copied from the texture once and are not changed by the rectangle
        /// setters.
        /// </summary>
        private float height;
        private float width;
        /// <summary>
        /// Angle in radians passed straight to SpriteBatch.Draw.
        /// </summary>
        private float rotation;
        private float scale;
        private float scaleX;
        private float scaleY;
        private bool canDraw;

        public Rectangle collisionRect;
        /// <summary>
        /// One color per texture pixel in row-major order, so pixel (x,y) is at y*Width+x; a 32x16
        /// texture gives 512 entries.
        /// </summary>
        public Color[] collisionData;
        public Matrix transformMatrix;
        #endregion
        #region Properties
        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public Vector2 Origin
        {
            get
            {
                return origin;
            }
            set
            {
                origin = value;
            }
        }
        public float Height
        {
            get
            {
                return height;
            }
        }
        public float Width
        {
            get
            {
                return width;
            }
        }
        public float Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }

        public float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        public float ScaleX
        {
            get
            {
                return scaleX;
            }
            set
            {
                scaleX = value;
            }
        }

        public float ScaleY
        {
            get
            {
                return scaleY;
            }
            set
            {
                scaleY = value;
            }
        }
        public bool CanDraw
        {
            get
            {
                return canDraw;
            }
            set
            {
                canDraw = value;
            }
        }

        #region RenderingProperties
        private Rectangle sourceRect;
        /// <summary>
        /// When its size differs from sourceRect, the sampled region is stretched or shrunk to fit.
        /// </summary>
        private Rectangle destinationRect;
        /// <summary>
        /// Tint that multiplies the texture colors; White leaves them unchanged.
        /// </summary>
        private Color renderColor;
        public CollisonType CollisionType;

        public Rectangle SourceRect
        {
            get
            {
                return sourceRect;
            }
            set
            {
                sourceRect = value;
            }
        }

        public Rectangle DestinationRect
        {
            get
            {
                return destinationRect;
            }
            set
            {
                destinationRect = value;
            }
        }

        public Color RenderColor
        {
            get
            {
                return renderColor;
            }
            set
            {
                renderColor = value;
            }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// A null texture throws on the first Height read. The origin uses integer division, so a
        /// 33x17 texture gets origin (16, 8).
        /// </summary>
        public Sprite(Texture2D Sprite,Game gameRef, CollisonType CollisionType): base(gameRef)
        {
           
            this.CollisionType = CollisionType;
            this.sprite = Sprite;
            this.height = Sprite.Height;
            this.width = Sprite.Width;
            this.origin = new Vector2(sprite.Width / 2, sprite.Height / 2);

            collisionData = new Color[sprite.Width * sprite.Height];
            sprite.GetData<Color>(collisionData);

            sourceRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            destinationRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            renderColor = Color.White;
        }
        public Sprite(Texture2D Sprite, Game gameRef) : base(gameRef)
        {
            CollisionType = CollisonType.None;
            this.sprite = Sprite;
            this.height = Sprite.Height;
            this.width = Sprite.Width;
            this.origin = new Vector2(sprite.Width / 2, sprite.Height / 2);

            collisionData = new Color[sprite.Width * sprite.Height];
            sprite.GetData<Color>(collisionData);

            sourceRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            destinationRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            renderColor = Color.White;
        }
        /// <summary>
        /// Passes null for the Game, so this sprite has no owning game and is drawn only by calling
        /// Draw(SpriteBatch) directly.
        /// </summary>
        public Sprite(Texture2D Sprite) : base(null)
        {
            CollisionType = CollisonType.None;
            this.sprite = Sprite;
            this.height = Sprite.Height;
            this.width = Sprite.Width;
            this.origin = new Vector2(sprite.Width / 2, sprite.Height / 2);

            collisionData = new Color[sprite.Width * sprite.Height];
            sprite.GetData<Color>(collisionData);

            sourceRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            destinationRect = new Rectangle(0, 0, sprite.Width, sprite.Height);
            renderColor = Color.White;
        }
        /// <summary>
        /// Sets only the Game. Texture, sizes, origin, collision data and both rectangles keep
        /// their defaults, and renderColor stays transparent black.
        /// </summary>
        public Sprite(Game gameRef) : base(gameRef)
        {

        }
        public void Update()
        {

        }
        public void serailize()
        {
            
        }

        #endregion



        #region Renderer Drawing
        /// <summary>
        /// The caller must already have called Begin on spriteBatch. This draws at layer depth 0
        /// with no flipping and does not take GameTime.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, DestinationRect, SourceRect, renderColor, rotation, origin, SpriteEffects.None, 0);
        }

        /// <summary>
        /// When resizeDestination is true, the destination is given the same width and is passed
        /// false, which stops the two setters from calling each other endlessly.
        /// </summary>
        public void setSourceWidth(int newWidth, bool resizeDestination)
        {
            sourceRect.Width = newWidth;
            if(resizeDestination)
            {
                setDestinationWidth(newWidth, false);
            }
        }

        public void setSourceHeight(int newHeight, bool resizeDestination)
        {
            sourceRect.Height = newHeight;
            if (resizeDestination)
            {
                setDestinationHeight(newHeight, false);
            }
        }

        /// <summary>
        /// This mirrors setSourceWidth: passing false back ends the exchange after one step.
        /// </summary>
        public void setDestinationWidth(int newWidth, bool resizeSource)
        {
            destinationRect.Width = newWidth;
            if (resizeSource)
            {
                setSourceWidth(newWidth, false);
            }
        }

        public void setDestinationHeight(int newHeight, bool resizeSource)
        {
            destinationRect.Height = newHeight;
            if (resizeSource)
            {
                setSourceHeight(newHeight, false);
            }
        }

        /// <summary>
        /// The width is computed from the current source width and truncated: a source of 50 at
        /// scale 1.5 gives 75, and at 0.33 gives 16. Later source changes do not rescale it.
        /// </summary>
        public void setDestinationScaleX(float scale)
        {
            destinationRect.Width = (int)(sourceRect.Width * scale);
        }
        public void setDestinationScaleY(float scale)
        {
            destinationRect.Height = (int)(sourceRect.Height * scale);
        }

        /// <summary>
        /// Coordinates are truncated toward zero, so (3.7, -2.5) becomes (3, -2).
        /// </summary>
        public void setSourceRectPosition(Vector2 newPosition)
        {
            sourceRect.X = (int)newPosition.X;
            sourceRect.Y = (int)newPosition.Y;
        }

        /// <summary>
        /// The origin point is drawn at this position.
        /// </summary>
        public void setDesitinationRectPosition(Vector2 newPosition)
        {
            destinationRect.X = (int)newPosition.X;
            destinationRect.Y = (int)newPosition.Y;
        }
        #endregion
    }
}
