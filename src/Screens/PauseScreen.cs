/*
 * Pause menu shown over gameplay. On activation it builds four menu buttons and two toggle
 * buttons, loads its textures and lowers the audio with AudioPlayer.SetPauseVolume(true). Each
 * update takes a mouse click position, or on a fresh Enter press the position that Select returns
 * for the keyboard selection. It tests the buttons in order and acts on the first hit. Continue
 * and Retry restore the volume and pass countdown to RemoveScreens. Level Select and the quit
 * input restore the volume, stop the music, pass countdown + 1 and push a level select screen with
 * a fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class PauseScreen : GenericMenuScreen
    {
        /// <summary>
        /// Count handed to RemoveScreens: 2 when the constructor flag is set, otherwise 1. Leaving
        /// for level select passes one more, so 3 or 2.
        /// </summary>
        int countdown;
        Texture2D backgroundTex;

        public PauseScreen(ScreenManager screenManager, bool _countdown) : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            if (_countdown)
            { countdown = 2; }
            else { countdown = 1; }
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            // The guard keeps a preserved instance that is activated again from adding a second
            // set of buttons. Update tests this list order by index: 0 Continue, 1 Retry, 2 Level
            // Select, 3 Quit.
            if (!instancePreserved)
            {
                buttons.Add(new Button(content, "textures/buttons/Button_Continue",
                    new Vector2(640, 240), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Retry",
                    new Vector2(640, 360), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Level-Select",
                    new Vector2(640, 480), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_QuitS",
                    new Vector2(640, 600), graphics.GraphicsDevice));

                // The toggles take their starting state from AudioPlayer.MusicOn and SfxOn at
                // activation, so they show the settings already in force. Index 0 is music and
                // index 1 is sound.
                bButtons.Add(new BButton(content, "textures/buttons/Button_Music",
                    new Vector2(1097.1428f,  270 * 2f),  AudioPlayer.MusicOn, graphics.GraphicsDevice));
                bButtons.Add(new BButton(content, "textures/buttons/Button_Sound",
                    new Vector2(1097.1428f, 180 * 2f), AudioPlayer.SfxOn, graphics.GraphicsDevice));

                backgroundTex = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Pause-Menu_BG");
                title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Paused");

                AudioPlayer.SetPauseVolume(true);
            }
        }

        public override void Unload()
        {
            content.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch s = ScreenManager.SpriteBatch;

            s.Begin();

            // Tiles the background over the 1280x720 screen. The bound adds one tile, so a
            // 256-pixel tile gives columns at 0, 256, 512, 768, 1024 and 1280, six in all, and the
            // last one lies past the right edge.
            for (int o = 0; o < 1280 + backgroundTex.Width; o += backgroundTex.Width)
            {
                for (int i = 0; i < 720 + backgroundTex.Height; i += backgroundTex.Height)
                {
                    s.Draw(backgroundTex, new Vector2(o, i), Color.White);
                }
            }

            // Centres the title horizontally: a 400-pixel-wide title is drawn at x = (1280 - 400)
            // / 2 = 440.
            s.Draw(title, new Vector2((1280 - title.Width) / 2f, 20), Color.White);

            

            DrawWindowsButtons(s);

            s.End();
        }

        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus) return;

            // Passes false for coveredByOtherScreen, so the base update always runs as if
            // uncovered once this screen has focus.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Quit to LevelSelectScreen
            if (ScreenManager.Input.GetQuit())
            {
                AudioPlayer.SetPauseVolume(false);
                AudioPlayer.StopMusic();

                screenManager.RemoveScreens(countdown + 1);
                screenManager.AddScreen(new LevelSelectScreen(screenManager), null);
                screenManager.AddScreen(new FadeScreen(screenManager,1.0f,0.1f), null);
                return;
            }

            // (-1, -1) means no input position. If there is neither a click nor a new Enter press,
            // Update returns before any button is tested.
            Vector2 touchPos = new Vector2(-1, -1);

            // Called before the input checks, so keyboard movement of the selection also applies
            // on frames without a click.
            MoveSelection();

            // Menu Buttons
            if (ScreenManager.Input.Clicked())
            { touchPos = ScreenManager.Input.GetPos(); }
            else if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Enter) &&
                !ScreenManager.Input.prevKeyboard.IsKeyDown(Keys.Enter))
            { touchPos = Select(); }
            else { return; }

            if (touchPos != new Vector2(-1, -1))
            {
                if (buttons[0].Touched(touchPos))
                {
                    AudioPlayer.SetPauseVolume(false);
                    // Continue is the only branch that leaves the pause without stopping music or
                    // adding screens.
                    screenManager.RemoveScreens(countdown);
                    
                    return;
                }
                if (buttons[1].Touched(touchPos))
                {
                    AudioPlayer.SetPauseVolume(false);
                    screenManager.RemoveScreens(countdown);
                    
                    // Retry differs from Continue only in setting this static field after the
                    // removal. What happens next is left to GameplayScreen.
                    GameplayScreen.levelState = 1;
                    return;
                }
                if (buttons[2].Touched(touchPos))
                {
                    AudioPlayer.SetPauseVolume(false);
                    AudioPlayer.StopMusic();

                    screenManager.RemoveScreens(countdown + 1);
                    screenManager.AddScreen(new LevelSelectScreen(screenManager), null);
                    screenManager.AddScreen(new FadeScreen(screenManager,1.0f,0.1f), null);
                    return;
                }
                if (buttons[3].Touched(touchPos))
                {
                    // Exits at once, without calling SetPauseVolume(false).
                    screenManager.Game.Exit();
                    return;
                }

                if (bButtons[0].Touched(touchPos))
                {
                    // The bool from updateState decides whether music is switched on or off. This
                    // screen's content manager is passed along for the music.
                    if (bButtons[0].updateState())
                    {
                        AudioPlayer.SetMusicOn(true, content);
                    }
                    else
                    {
                        AudioPlayer.SetMusicOn(false, content);
                    }
                    return;
                }
                if (bButtons[1].Touched(touchPos))
                {
                    if (bButtons[1].updateState())
                        AudioPlayer.SfxOn = true;
                    else
                        AudioPlayer.SfxOn = false;
                }
            }
        }
    }
}
