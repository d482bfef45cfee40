/*
 * Holds two simple drawable map objects, Tile2 for walls and Item, each with a position, scale,
 * texture and alive and solid flags. Both draw their texture at pos, untinted, with no scaling.
 * They differ only in IsSolid's starting value, true for Tile2 and false for Item.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WP7Harj02
{
    class Tile2
    {
        protected Vector2 pos;
        protected float scale;
        protected Texture2D texture;

        public Vector2 Pos { get { return pos; } set{ pos = value;}}
        public float Scale { get { return scale; } set { scale = value; } }

        /// <summary>
        /// Both flags are public fields, set and read directly by other code.
        /// </summary>
        public bool IsAlive = true;
        public bool IsSolid = true;


        public Tile2(Vector2 pos, Texture2D tex)
        {
            this.pos = pos;
            this.texture = tex;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, pos, Color.White);
        }
    }

    class Item
    {
        protected Vector2 pos;
        protected float scale;
        protected Texture2D texture;


        public Vector2 Pos
        {
            get { return pos; }
            set
            {
                pos = value;
            }
        }
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public bool IsAlive = true;
        /// <summary>
        /// Unlike Tile2, starts as false.
        /// </summary>
        public bool IsSolid;

        public Item(Vector2 pos, Texture2D tex)
        {
            this.pos = pos;
            this.texture = tex;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, pos, Color.White);
        }
    }
}
