/*
 * The main menu screen builds its buttons on first activation and starts the menu music. On each
 * update it turns a click or an Enter press into a position and acts on the first button that
 * contains it. Start replaces this screen with level select, and Credits hides this screen under
 * the credits screen. Quit exits the game, and two toggle buttons switch music and sound through
 * AudioPlayer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class MainMenu : GenericMenuScreen
    {
        public MainMenu(GameStateManagement.ScreenManager screenManager)
            : base(screenManager)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                // Update depends on this add order rather than on screen layout: index 0 is Start,
                // 1 is Quit and 2 is Credits, even though Credits sits between the other two on
                // screen.
                buttons.Add(new Button(content, "textures/buttons/Button_Start", new Vector2(640, 288), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Quit", new Vector2(640, 576), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Credits", new Vector2(640, 432), graphics.GraphicsDevice));
                // Index 0 of bButtons is music and index 1 is sound; each starts from the current
                // AudioPlayer setting.
                bButtons.Add(new BButton(content, "textures/buttons/Button_Music", new Vector2(1097.14285714286f, 540), AudioPlayer.MusicOn, graphics.GraphicsDevice));
                bButtons.Add(new BButton(content, "textures/buttons/Button_Sound", new Vector2(1097.14285714286f, 360), AudioPlayer.SfxOn, graphics.GraphicsDevice));

                title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Soul-devour");
                
                AudioPlayer.LandPlayNewMusic("Breakdown - Kevin MacLeod", true, content);
            }
            else
            {
                // returning from other screens, refresh button on/off settings
                bButtons[0].IsOn = AudioPlayer.MusicOn;
                bButtons[1].IsOn = AudioPlayer.SfxOn;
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

            // false is passed as coveredByOtherScreen, so the base update runs as if nothing
            // covered this menu.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (GameStateManagement.ScreenManager.Input.GetQuit())
            {
                ScreenManager.Game.Exit();
            }

            Vector2 pos = Vector2.Zero;
            MoveSelection();

            // A click takes precedence over Enter. Enter counts only on the frame it goes down,
            // compared with the previous keyboard state; with neither, the update ends here.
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
            // (-1, -1) is treated as no position, and then no button is tested.
            if (pos != new Vector2(-1, -1))
            {
                if (buttons[0].Touched(pos))
                {
                    screenManager.RemoveScreen(this);
                    screenManager.AddScreen(new LevelSelectScreen(screenManager));
                }

                else if (buttons[1].Touched(pos))
                {
                    ScreenManager.Game.Exit();
                }

                else if (buttons[2].Touched(pos))
                {
                    // The menu is hidden rather than removed, so it stays in the screen manager
                    // beneath the credits screen.
                    this.ScreenState = ScreenState.Hidden;
                    screenManager.AddScreen(new CreditsScreen(screenManager));
                }
                else if (bButtons[0].Touched(pos))
                {
                    // The value updateState returns decides whether music is switched on or off.
                    if (bButtons[0].updateState())
                    {
                        AudioPlayer.SetMusicOn(true, content);
                    }
                    else
                    {
                        AudioPlayer.SetMusicOn(false, content);
                    }
                }
                else if (bButtons[1].Touched(pos))
                {
                    if (bButtons[1].updateState())
                    {
                        AudioPlayer.SfxOn = true;
                    }
                    else
                    {
                        AudioPlayer.SfxOn = false;
                    }
                }
            }
           
        }
    }
}
