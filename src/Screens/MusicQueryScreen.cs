/*
 * Startup question about audio. A click on Yes turns music and sound effects on, and a click on No
 * turns them off. Either way, this screen is replaced by the logo screen with a fade added after
 * it. Only mouse clicks are read here, with no keyboard selection, and the quit input exits the
 * game.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace WP7Harj02.Screens
{
    class MusicQueryScreen : GenericMenuScreen
    {
        public MusicQueryScreen(ScreenManager screenManager) : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            if (!instancePreserved)
            {
                // Yes is buttons[0], on the right at x 960. No is buttons[1], on the left at x
                // 320. Update relies on these indices.
                buttons.Add(new Button(content, "textures/buttons/Button_Yes",
                    new Vector2(960, 480), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_No",
                    new Vector2(320, 480), graphics.GraphicsDevice));

                title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Question");
            }
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus) return;

            base.Update(gameTime, otherScreenHasFocus, false);

            //EXIT
            if (ScreenManager.Input.GetQuit())
            {
                // No return follows Exit, so a click in the same frame is still tested against the
                // buttons.
                screenManager.Game.Exit();
            }

            Vector2 touchPos = new Vector2(-1, -1);

            if (ScreenManager.Input.Clicked())
            { touchPos = ScreenManager.Input.GetPos(); }
            else { return; }

            if (touchPos != new Vector2(-1, -1))
            {
                if (buttons[0].Touched(touchPos))
                {
                    AudioPlayer.SetMusicOn(true, content);
                    AudioPlayer.SfxOn = true;
                    screenManager.RemoveScreen(this);
                    screenManager.AddScreen(new MelrarenScreen(screenManager), null);
                    screenManager.AddScreen(new FadeScreen(screenManager, 1.0f, 0.1f), null);
                    return;
                }
                if (buttons[1].Touched(touchPos))
                {
                    // No stops music with MusicOff, not with SetMusicOn(false, content) as the
                    // pause menu does.
                    AudioPlayer.MusicOff();
                    AudioPlayer.SfxOn = false;
                    screenManager.RemoveScreen(this);
                    screenManager.AddScreen(new MelrarenScreen(screenManager), null);
                    screenManager.AddScreen(new FadeScreen(screenManager, 1.0f, 0.1f), null);
                }
            }
        }
    }
}
