/*
 * Draws a fixed background image behind the menu screens and advances a scrolling offset and a
 * rotation each frame while it is not covered. Activate loads the texture and resets the offset.
 * Update moves the offset and wraps it by the texture size. Draw paints the texture at the screen
 * origin unless the screen is hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class MenuBackGround : GameScreen
    {
        /// <summary>
        /// Multiplied by 5 in Update, this moves the offset 100 px per second along X.
        /// </summary>
        static Vector2 offsetVel = new Vector2(20, 0);

        ContentManager content;
        Texture2D backgroundTex;
        GraphicsDeviceManager graphics;

        Vector2 offset;

        float rotation;
        
        public MenuBackGround(ScreenManager screenManager)
            : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            graphics = screenManager.Graphics;
        }

        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                // The content manager is created only once and reused if the screen is activated
                // again.
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                backgroundTex = Tools.LoadTextureStream(
                    graphics.GraphicsDevice, "textures/buttons/Background");

                offset = Vector2.Zero;
            }
        }

        /// <summary>
        /// Unloads content.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
        }

        /// <summary>
        /// Updates the background offset and rotation every tick.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Offset and rotation stop advancing while another screen fully covers this one.
            if (coveredByOtherScreen)
                return;

            base.Update(gameTime, otherScreenHasFocus, false);

            float deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000f;

            // 0.016 s at 100 px per second adds 1.6 px to X.
            offset += offsetVel * 5f * deltaTime;

            // Subtracting the width, rather than setting zero, keeps the part of a step that
            // passed the edge.
            if (offset.X > backgroundTex.Width)
                offset.X -= backgroundTex.Width;

            if (offset.Y > backgroundTex.Height)
                offset.Y -= backgroundTex.Height;

            // Grows by 5 radians per second with no wrap.
            rotation += deltaTime * 5f;

        }

        /// <summary>
        /// Draws the background.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Also drawn during transitions, so it stays visible until the screen is fully hidden.
            if (ScreenState == ScreenState.Hidden)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            spriteBatch.Begin();
            
            
            spriteBatch.Draw(backgroundTex, Vector2.Zero,
    Color.White);

            spriteBatch.End();
           
        }
    }
}
