/*
 * A popup screen that covers a 1280×720 area with black whose opacity falls linearly from
 * startAlpha to zero over the given fade time, then removes itself from the ScreenManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class FadeScreen : GameStateManagement.GameScreen
    {
        /// <summary>
        /// Yksinkertaisen fade ulosvaiheen kuvasta
        /// </summary>

        private float alpha;
        private float fadeTime;
        private float origFadeTime;
        private bool doneFading;

        public FadeScreen(ScreenManager screenManager, float startAlpha, float _fadeTime)
            : base(screenManager)
        {
            alpha = startAlpha;
            fadeTime = _fadeTime;
            origFadeTime = fadeTime;
            this.IsPopup = true;
        }

        public override void Draw(GameTime gameTime)
        {
            if (doneFading) { return; }

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // Opacity scales with the time left; for example, startAlpha 0.8 with 0.1 of 0.2
            // seconds left draws black at 0.4.
            spriteBatch.Draw(screenManager.Blank, new Rectangle(0, 0, 1280, 720), Color.Black * alpha * (fadeTime / origFadeTime));
            spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (doneFading) { return; }
            // ElapsedGameTime ticks are 100-nanosecond units, so dividing by ten million gives
            // seconds.
            float deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000.0f;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Removal happens on the first update after fadeTime reaches zero or below; doneFading
            // then stops both Draw and Update.
            if (fadeTime > 0)
            {
                fadeTime -= deltaTime;
            }
            else
            {
                alpha = 0.0f;
                doneFading = true;
                screenManager.RemoveScreen(this);
            }
        }
    }
}
