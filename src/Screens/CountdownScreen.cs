/*
 * Shows a popup countdown. A three-second timer slides a "Ready" image in from the left, holds it
 * centred, swaps it for a "Go" image and slides that off to the right, then removes the screen.
 * Activate loads both textures and resets the timer, Update turns the remaining time into x
 * positions, and Draw centres each image on its position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class CountdownScreen : GameScreen
    {
        protected ContentManager content;
        protected GraphicsDeviceManager graphics;

        Texture2D ready;
        Texture2D go;
        Vector2 readyPos;
        Vector2 goPos;

        float time;
        float mTime = 0.3f;

        public CountdownScreen(ScreenManager screenManager) : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            graphics = screenManager.Graphics;
            // As a popup under GameStateManagement, it leaves the screens below uncovered, so they
            // keep drawing beneath the countdown.
            IsPopup = true;
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                ready = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Ready");
                go = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Go");
                readyPos = new Vector2(-ready.Width / 2f, 360f);
                goPos = new Vector2(-go.Width / 2f, 360f);
                time = 3f;
            }
        }

        public override void Unload()
        {
            content.Unload();
            ready.Dispose();
            go.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The timer runs only while this screen is active.
            if (!IsActive) return;

            // A tick is 100 ns, so dividing by 10^7 gives seconds; a 1/60 s frame is about 166,667
            // ticks, or 0.0167 s.
            float deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000f;
            time -= deltaTime;

            if (time < 0f)
            {
                screenManager.RemoveScreen(this);
                return;
            }

            // Each slide moves half of 1280 + width per mTime seconds. For example, at time 2.15
            // with a 200-pixel texture, readyPos.X = 640 - 0.25 · 1480 = 270, and it reaches 640
            // at time 2.
            if (time > 2f)
            {
                readyPos.X = 640f - (time - 2f) / mTime * 0.5f * (1280 + ready.Width);
            }
            else if (time > 1f + mTime)
            {
                readyPos.X = 640f;
            }
            else if (time > 1f)
            {
                readyPos.X = 1280 + ready.Width / 2f - (time - 1f) / mTime * 0.5f * (1280 + ready.Width);
                goPos.X = 640f - (time - 1f) / mTime * 0.5f * (1280 + go.Width);
            }
            else if (time > mTime)
            {
                readyPos.X = 1280 + ready.Width;
                goPos.X = 640f;
            }
            else if (time > 0f)
            {
                goPos.X = 1280 + go.Width / 2f - time / mTime * 0.5f * (1280 + go.Width);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(ready, readyPos - new Vector2(ready.Width, ready.Height) / 2f, Color.White);
            spriteBatch.Draw(go, goPos - new Vector2(go.Width, go.Height) / 2f, Color.White);
            spriteBatch.End();
        }
    }
}
