/*
 * Sets up the PC game: a 1280x720 back buffer, a fixed step of 333333 ticks (about 33.3 ms), a
 * screen factory registered as the IScreenFactory service, and a ScreenManager component. The
 * first screens added are the menu background and the audio question, which sets music and sounds
 * and replaces itself with the logo screen and a fade. Draw clears to black before the base call
 * draws the components.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
using WP7Harj02.Screens;

namespace WP7Harj02
{
    /// <summary>
    /// This is the main type for PC-version of the game.
    /// </summary>
    public class MyGame : Game
    {
        GraphicsDeviceManager graphics;

        ScreenManager screenManager;
        ScreenFactory screenFactory;

        public GraphicsDeviceManager Graphics
        {
            get { return graphics; }
        }

        public MyGame()
        {
            Content.RootDirectory = "Content";
            IsMouseVisible = true;

            graphics = new GraphicsDeviceManager(this);

            // 30fps
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);

            InitializePCGraphics();

            screenFactory = new ScreenFactory();
            // Registered before the ScreenManager is created, so the service is in place before
            // any screen is added.
            Services.AddService(typeof(IScreenFactory), screenFactory);

            // Create the screen manager component.
            screenManager = new ScreenManager(this,graphics);

            // As a game component, the base Game loop drives the manager's update and drawing each
            // frame.
            Components.Add(screenManager);

            AddInitialScreens();
        }

        /// <summary>
        /// Adds the initial screens for the PC version of the game.
        /// </summary>
        private void AddInitialScreens() 
        {
            //Load the Menu background
            screenManager.AddScreen(new MenuBackGround(screenManager), null);
            
            //Ask about music and sounds; the answer brings the logo screen and its fade
            screenManager.AddScreen(new MusicQueryScreen(screenManager), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            
            base.Draw(gameTime);
        }


        /// <summary>
        /// Initialization of the graphics for the PC version of the game.
        /// </summary>
        private void InitializePCGraphics() 
        {
            // Resolution 16:9
            // 1280 * 0.5625f = 720
            graphics.PreferredBackBufferWidth = 1280;
            // The hard-coded 1280 and 720 in the menu screens' layout and background tiling match
            // this back buffer size.
            graphics.PreferredBackBufferHeight = 720;
        }
    }
}
