/*
 * Splash screen that shows a centred logo on black and then replaces itself with the menu screens.
 * The logo loads on first activation. While the screen is active and fully transitioned on, Update
 * counts down a 3-second timer and watches for a click, the quit input or a new Enter press. When
 * any of these happens, the screen removes itself and adds the menu background, the main menu and
 * a fade screen, in that order.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace WP7Harj02.Screens
{
    internal class MelrarenScreen : GameScreen
    {
        protected ContentManager content;
        protected GraphicsDeviceManager graphics;

        private Texture2D logo;
        /// <summary>
        /// Seconds left before the menu opens on its own.
        /// </summary>
        private float time = 3.0f;
                
        public MelrarenScreen(ScreenManager screenManager) : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // Listen for tap gestures, 
            EnabledGestures = GestureType.Tap;
            graphics = screenManager.Graphics;
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            if (!instancePreserved){
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");


                logo = Tools.LoadTextureStream(graphics.GraphicsDevice,@"textures/buttons/Splash-Screen");

            }
        }


        public override void Unload()
        {
            base.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // A TransitionPosition of 0 means the screen is fully on, so the timer does not run
            // during the 0.2-second fade-in.
            if (IsActive && !(TransitionPosition > 0))
            {

                // ElapsedGameTime ticks are 100 ns each, so dividing by 10,000,000 gives seconds.
                // For example, 166,667 ticks is about 0.0167 s.
                float timer = gameTime.ElapsedGameTime.Ticks / (10000000.0f);
                time -= timer;

                //checks for mouse input
                Vector2 mouse = new Vector2(-1, -1);
                if (ScreenManager.Input.Clicked())
                {
                    mouse = ScreenManager.Input.GetPos();
                }
                else{
                    mouse = new Vector2(-1, -1);
                }
                //exit with q
                bool Q = ScreenManager.Input.GetQuit();

                // Enter counts only on the frame the key goes down, so a key held down from an
                // earlier screen does not skip the splash.
                bool enter = ScreenManager.Input.keyboard.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Enter) &&
                    ScreenManager.Input.prevKeyboard.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Enter);

                //opens the main menu when the time runs out or on any input
                if (time < 0 || mouse != new Vector2(-1, -1) || Q || enter)
                {
                    ScreenManager.RemoveScreen(this);
                    screenManager.AddScreen(new MenuBackGround(screenManager), null);
                    screenManager.AddScreen(new MainMenu(screenManager), null);
                    screenManager.AddScreen(new FadeScreen(screenManager, 1, 0.1f), null);

                }                
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // Integer division centres the logo on a screen 1280 pixels wide. For example, an
            // 800-pixel logo starts at X 240.
            spriteBatch.Draw(logo, new Vector2((1280 - logo.Width) / 2, 0), Color.White);
            base.Draw(gameTime);
            spriteBatch.End();
        }

    }
}
