/*
 * The screen shown when a level is failed, with a title chosen by whether time ran out. Retry sets
 * GameplayScreen.levelState to 1 and removes only this screen. The Level Select button and the
 * quit input both stop the music, remove two screens and add level select with a fade screen over
 * it. The Quit button exits the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class FailScreen : GenericMenuScreen
    {
        #region local variables
        /// <summary>
        /// Fixed at construction: true shows the Time-up title, false the Starved title.
        /// </summary>
        bool timeUp;
        #endregion
        public FailScreen(GameStateManagement.ScreenManager screenManager, bool _timeUp) : base(screenManager)
        {
            timeUp =  _timeUp;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                // Update depends on this add order: index 0 is Retry, 1 is Level Select and 2 is
                // Quit.
                buttons.Add(new Button(content, "textures/buttons/Button_Retry", new Vector2(640, 288), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Level-Select", new Vector2(640, 432), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_QuitS", new Vector2(640, 576), graphics.GraphicsDevice));

                if (timeUp)
                    title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Time-up");
                else
                    title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Starved");
            }
        }

        public override void Unload()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus)
            {
                return;
            }

            // Passing false for coveredByOtherScreen lets the base update run as if the screen
            // were uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);


            // Unlike the main menu, the quit input here does not exit the game; it does the same
            // as the Level Select button.
            if (GameStateManagement.ScreenManager.Input.GetQuit())
            {
                GameStateManagement.AudioPlayer.StopMusic();
                screenManager.RemoveScreens(2);
                screenManager.AddScreen(new LevelSelectScreen(screenManager));
                // The fade screen is added after level select, so it sits above it.
                screenManager.AddScreen(new FadeScreen(screenManager, 1, 0.1f));
                return;
            }

            Vector2 pos = Vector2.Zero;
            MoveSelection();

            if (GameStateManagement.ScreenManager.Input.Clicked())
            {
                pos = GameStateManagement.ScreenManager.Input.GetPos();
            }
            else if (GameStateManagement.ScreenManager.Input.keyboard.IsKeyDown(Keys.Enter) && !GameStateManagement.ScreenManager.Input.prevKeyboard.IsKeyDown(Keys.Enter))
            {
                pos = Select();
            }
            else
            {
                return;
            }
            // (-1, -1) is treated as no position, and nothing is tested.
            if (pos != new Vector2(-1, -1))
            {
                if (buttons[0].Touched(pos))
                {
                    // Only this screen is removed, so the screen beneath it stays, with levelState
                    // already set to 1.
                    GameplayScreen.levelState = 1;
                    screenManager.RemoveScreen(this);
                }

                else if (buttons[1].Touched(pos))
                {
                    GameStateManagement.AudioPlayer.StopMusic();
                    screenManager.RemoveScreens(2);
                    screenManager.AddScreen(new LevelSelectScreen(screenManager));
                    screenManager.AddScreen(new FadeScreen(screenManager, 1, 0.1f));
                }

                else if (buttons[2].Touched(pos))
                {
                    screenManager.Game.Exit();
                }
            }
            
        }
        
    }
}
