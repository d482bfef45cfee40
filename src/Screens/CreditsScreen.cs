/*
 * Credits page with two buttons that share the Back texture. The left one closes this screen, and
 * the right one replaces it with CreditsScreen2. Input comes from a mouse click, or on a fresh
 * Enter press from the keyboard selection through Select. The quit input also closes the screen.
 * Draw renders the title and both buttons itself: the right one is drawn with DrawBackW, and the
 * button matching selectedButton gets true.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TiledLib;

namespace WP7Harj02.Screens
{
    class CreditsScreen : GenericMenuScreen
    {
        public CreditsScreen(ScreenManager screenManager) : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            if (!instancePreserved)
            {
                title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Credits");
                // The left button at x 128 is buttons[0] and the right one at x 1152 is
                // buttons[1]. Update and Draw test these indices.
                buttons.Add(new Button(content, "textures/buttons/Button_Back",
                    new Vector2(128, 648), graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_Back",
                    new Vector2(1152, 648), graphics.GraphicsDevice));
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
                // No return follows, so a click or Enter in the same frame is still tested against
                // the buttons after the removal.
                screenManager.RemoveScreen(this);
            }

            Vector2 touchPos = new Vector2(-1, -1);

            MoveSelection();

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
                    screenManager.RemoveScreen(this);
                    return;
                }
                if (buttons[1].Touched(touchPos))
                {
                    screenManager.RemoveScreen(this);
                    screenManager.AddScreen(new CreditsScreen2(screenManager), null);
                    return;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // On frames where IsActive is false the whole page, title included, is skipped.
            if (!IsActive) return;
            
            SpriteBatch s = ScreenManager.SpriteBatch;

            s.Begin();

            s.Draw(title, new Vector2((1280 - title.Width) / 2f, 20), Color.White);

            // Only index 0 marks the left button. Any other selectedButton value marks the right
            // one.
            if (selectedButton == 0)
            {
                buttons[0].Draw(this, s, true);
                buttons[1].DrawBackW(this, s, false);
            }
            else
            {
                buttons[0].Draw(this, s, false);
                buttons[1].DrawBackW(this, s, true);
            }

            s.End();
        }
    }
}
