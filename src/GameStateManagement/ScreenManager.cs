/*
 * Keeps the stack of screens, updates them from the top down and draws those not hidden from the
 * bottom up. The top screen that is coming on or shown takes the focus, and each screen that is
 * not a popup covers the ones under it. Holds what the screens share: the sprite batch, the font
 * "Font", a 1x1 white texture for fades, the high-score data and the input read once per frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    public class ScreenManager : DrawableGameComponent
    {
        private readonly List<GameScreen> screens = new List<GameScreen>();
        private readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        private bool isInitialized;

        public static InputState Input = new InputState();

        public HighScoreData data;

        public GraphicsDeviceManager Graphics { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }
        public Texture2D Blank { get; private set; }

        public ScreenManager(Game game, GraphicsDeviceManager graphics)
            : base(game)
        {
            Graphics = graphics;
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Font");
            Blank = new Texture2D(GraphicsDevice, 1, 1);
            Blank.SetData(new[] { Color.White });
            AudioPlayer.audioContent = new ContentManager(Game.Services, Game.Content.RootDirectory);

            // Screens added before the device existed are activated now.
            foreach (GameScreen screen in screens)
                screen.Activate(false);
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            Input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    otherScreenHasFocus = true;
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer = null)
        {
            if (isInitialized && SpriteBatch != null)
                screen.Activate(false);
            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized && SpriteBatch != null)
                screen.Unload();
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Removes the top count screens.
        /// </summary>
        public void RemoveScreens(int count)
        {
            for (int i = 0; i < count && screens.Count > 0; i++)
                RemoveScreen(screens[screens.Count - 1]);
        }
    }
}
