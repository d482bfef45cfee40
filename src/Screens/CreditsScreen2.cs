/*
 * Shows a second credits page with one back button that swaps this screen for CreditsScreen. Input
 * is ignored while another screen has focus. The quit input removes the screen. A click, or an
 * Enter press routed through the menu selection, gives a position that is tested against the
 * button.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace WP7Harj02.Screens
{
    class CreditsScreen2 : GenericMenuScreen
    {
        public CreditsScreen2(ScreenManager screenManager)
            : base(screenManager)
        {
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            // Loading only on a fresh instance keeps a reactivated, preserved instance from adding
            // a second back button.
            if (!instancePreserved)
            {
                title = Tools.LoadTextureStream(graphics.GraphicsDevice, @"textures/buttons/Credits2");
                buttons.Add(new Button(content, @"textures/buttons/Button_Back",
                    new Vector2(128, 648),
                    graphics.GraphicsDevice));
            }
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus)
                return;

            // Passes false for coveredByOtherScreen, so the base update always treats this screen
            // as uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
            if (ScreenManager.Input.GetQuit())
            {
                screenManager.RemoveScreen(this);
            }
            Vector2 pos = Vector2.Zero;
            MoveSelection();

            if (ScreenManager.Input.Clicked())
            {
                pos = ScreenManager.Input.GetPos();
            }
            else if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Enter) &&
                    !ScreenManager.Input.prevKeyboard.IsKeyDown(Keys.Enter))
            {
                // Enter counts only on the frame it goes down, found by comparing with the
                // previous keyboard state. Select then supplies the position of the highlighted
                // button.
                pos = Select();
            }
            else return;


            // A position of (-1, -1) skips the button test entirely.
            if (pos != new Vector2(-1, -1) && buttons[0].Touched(pos))
            {
                screenManager.RemoveScreen(this);
                screenManager.AddScreen(new CreditsScreen(screenManager));
            }
        }

    }
}
