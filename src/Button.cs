/*
 * Touch buttons whose texture is a horizontal strip of equal frames, with position marking the
 * centre of one frame. Button uses two frames, normal and highlighted. BButton uses four, covering
 * on and off each with and without highlight, and switches between on and off through updateState.
 * LockButton uses three, normal, highlighted and locked, and refuses touches while locked. Each
 * Touched override checks a rectangle one frame wide and the full texture height, centred on
 * position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;

namespace WP7Harj02
{
    class Button
    {
        /// <summary>
        /// Yleisbutton, joka voi havaita kosketukset ja piirtää itsensä
        /// </summary>

        protected Texture2D sprite;

        protected Vector2 position;

        public Texture2D Sprite { get { return sprite; } }
        public Vector2 Position { get { return position; } }

        public Button(ContentManager content, string _sprite, Vector2 _position, GraphicsDevice graphics)
        {
            // Loads Content/<name>.png through Tools, so the texture comes back with premultiplied
            // alpha.
            sprite = GameStateManagement.Tools.LoadTextureStream(graphics, _sprite);
            position = _position;
        }

        /// <summary>
        /// The hit area is half the texture width by its full height, centred on position, with
        /// edges included. Example: a 400×100 texture at (200, 300) accepts X from 100 to 300 and Y
        /// from 250 to 350.
        /// </summary>
        public virtual bool Touched(Vector2 pos)
        {
            if (pos.X < position.X - sprite.Width / 4f || pos.Y < position.Y - sprite.Height / 2f)
                return false;
            else if (pos.X > position.X + sprite.Width / 4f || pos.Y > position.Y + sprite.Height / 2f)
                return false;
            return true;
        }

        public virtual void Draw(GameScreen screen, SpriteBatch spriteBatch, bool highlight)
        {
            // The plain case draws the left half and the highlight case the right half, each
            // offset so the half is centred on position.
            if (!highlight)
                spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 4f, sprite.Height / 2f), new Rectangle(0, 0, sprite.Width / 2, sprite.Height), Color.White);
            else
                spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 4f, sprite.Height / 2f), new Rectangle(sprite.Width / 2, 0, sprite.Width / 2, sprite.Height), Color.White);
            
        }

        /// <summary>
        /// Uses the same frames and placement as Draw, but centres them through the origin and
        /// draws at scale -1, so the frame is mirrored about position.
        /// </summary>
        public virtual void DrawBackW(GameScreen screen, SpriteBatch spriteBatch, bool highlight)
        {
            if (!highlight)
                spriteBatch.Draw(sprite, position, new Rectangle(0, 0, sprite.Width / 2, sprite.Height), Color.White, 0, new Vector2(sprite.Width / 4f, sprite.Height / 2f), -1, 0, 0);
            else
                spriteBatch.Draw(sprite, position, new Rectangle(sprite.Width / 2, 0, sprite.Width / 2, sprite.Height), Color.White, 0, new Vector2(sprite.Width / 4f, sprite.Height / 2f), -1, 0, 0);
        }
    }

    class BButton: Button
    {
        private bool isOn;
        public bool IsOn { get { return isOn; } set { isOn = value; } }

        public BButton(ContentManager content, string _sprite, Vector2 position, bool _isOn, GraphicsDevice graphics)
            : base(content, _sprite, position, graphics)
        {
            isOn = _isOn;
        }

        /// <summary>
        /// Flips isOn and returns the new value, so a touch handler can toggle and read the result
        /// in one call.
        /// </summary>
        public bool updateState()
        {
            if (isOn) { isOn = false; }
            else { isOn = true; }

            return isOn;
        }

        public override void Draw(GameScreen screen, SpriteBatch spriteBatch, bool highlight)
        {
            // Frame order across the texture is on, on highlighted, off, off highlighted, each a
            // quarter of the width.
            if (isOn)
            {
                if (!highlight) { spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 8f, sprite.Height / 2f), new Rectangle(0, 0, sprite.Width / 4, sprite.Height), Color.White); }
                else { spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 8f, sprite.Height / 2f), new Rectangle(sprite.Width / 4, 0, sprite.Width / 4, sprite.Height), Color.White); }
            }
            else
            {
                if (!highlight) { spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 8f, sprite.Height / 2f), new Rectangle(sprite.Width / 2, 0, sprite.Width / 4, sprite.Height), Color.White); }
                else { spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 8f, sprite.Height / 2f), new Rectangle(sprite.Width*3/4, 0, sprite.Width / 4, sprite.Height), Color.White); }
            }
        }

        public override bool Touched(Vector2 pos)
        {
            // The hit area is one quarter of the width: a 400-wide texture at X 200 accepts X from
            // 150 to 250.
            if (pos.X < position.X - sprite.Width / 8f || pos.Y < position.Y - sprite.Height / 2f)
                return false;
            else if (pos.X > position.X + sprite.Width / 8f || pos.Y > position.Y + sprite.Height / 2f)
                return false;
            return true;
        }
    }

    class LockButton : Button
    {
        public bool locked;
        public LockButton(ContentManager content, string _sprite, Vector2 _position, bool _locked, GraphicsDevice graphics)
            : base(content, _sprite, _position, graphics)
        {
            locked = _locked;
        }
        public override bool Touched(Vector2 pos)
        {
            // The hit area is one third of the width: a 300-wide texture at X 200 accepts X from
            // 150 to 250, and a locked button fails even inside that area.
            if (pos.X < position.X - sprite.Width / 6f || pos.Y < position.Y - sprite.Height / 2f)
                return false;
            else if (pos.X > position.X + sprite.Width / 6f || pos.Y > position.Y + sprite.Height / 2f)
                return false;
            else if (locked)
                return false;

            return true;
        }
        public override void Draw(GameScreen screen, SpriteBatch spriteBatch, bool highlight)
        {
            // A locked button always shows the third frame and ignores highlight.
            if (!locked)
                if (!highlight)
                    spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 6f, sprite.Height / 2f), new Rectangle(0, 0, sprite.Width / 3, sprite.Height), Color.White);
                else
                    spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 6f, sprite.Height / 2f), new Rectangle(sprite.Width / 3, 0, sprite.Width / 3, sprite.Height), Color.White);

            else
                spriteBatch.Draw(sprite, position - new Vector2(sprite.Width / 6f, sprite.Height / 2f), new Rectangle(sprite.Width * 2 / 3, 0, sprite.Width / 3, sprite.Height), Color.White);
        }
    }
}
