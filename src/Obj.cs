/*
 * A base game object holding position, scale and collision radius, with scale and radius tied
 * through a 100-pixel texture width; each object owns an AnimController built from its sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace WP7Harj02
{
    class Obj
    {
        protected AnimController animController;
        protected const float textureWidth = 100f;

        protected Vector2 pos;
        protected float scale;
        protected Vector2 origin;

        public float radius;
        public bool IsSolid;

        public Vector2 Pos { get { return pos; } set { pos = value; } }
        public float Scale
        {
            get { return scale; }
            // Keeps radius at half the drawn width; for example, Scale 1.5 gives radius 75.
            set { scale = value; radius = textureWidth * scale / 2; }
        }

        public bool IsAlive = true;

        public Obj(Vector2 pos, float radius, Sprite sprite)
        {
            this.pos = pos;
            this.radius = radius;
            // The inverse of the Scale setter: radius 52 gives scale 1.04.
            this.scale = 2 * radius / textureWidth;
            // The centre of the 100-pixel texture.
            origin = new Vector2(50, 50);

            animController = new AnimController(sprite,30);
        }

        public virtual void Draw(SpriteBatch spriteBatch) { }
    }
}
