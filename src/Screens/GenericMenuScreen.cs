/*
 * Base for menu screens: a popup with half-second transitions and tap gestures that draws a
 * centred title and two button lists. The lists share one index: values below buttons.Count pick a
 * Button, and the rest pick the BButton at index minus buttons.Count. MoveSelection reads arrow
 * keys that went down this frame and hands each axis to NextButton, which moves selectedButton to
 * the nearest button in that direction. Activate must run before the lists are used, and title
 * must be set before Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;

namespace WP7Harj02.Screens
{
    class GenericMenuScreen : GameScreen
    {
        protected ContentManager content;
        protected GraphicsDeviceManager graphics;
        protected Texture2D title;
        protected List<Button> buttons;
        protected List<BButton> bButtons;
        protected int selectedButton;

        public GenericMenuScreen(ScreenManager screenManager) : base(screenManager)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            graphics = screenManager.Graphics;
            // Enable the tap guestur
            EnabledGestures = GestureType.Tap;

            IsPopup = true;
        }

        /// <summary>
        /// The content manager is created once and kept. The button lists are rebuilt empty
        /// whenever the instance was not preserved, which drops any buttons added earlier.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                // If the content manager doesn't exist then create a new one
                if (content == null)
                {
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                }

                buttons = new List<Button>();
                bButtons = new List<BButton>();
            }
        }

        /// <summary>
        /// A key counts only on the frame it goes from up to down, so holding it moves one step.
        /// Left wins over Right and Up over Down when both are pressed. A diagonal press moves
        /// horizontally first, then vertically from the new selection.
        /// </summary>
        protected void MoveSelection()
        {
            Vector2 selec = Vector2.Zero;

            if (ScreenManager.Input.keyboard.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Left) && ScreenManager.Input.prevKeyboard.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Left))
                selec.X--;
            else if (ScreenManager.Input.keyboard.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Right) && ScreenManager.Input.prevKeyboard.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Right))
                selec.X++;

            if (ScreenManager.Input.keyboard.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up) && ScreenManager.Input.prevKeyboard.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Up))
                selec.Y--;
            else if (ScreenManager.Input.keyboard.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Down) && ScreenManager.Input.prevKeyboard.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Down))
                selec.Y++;

            if (selec.X != 0) NextButton(true, selec);
            if (selec.Y != 0) NextButton(false, selec);
        }

        /// <summary>
        /// For vertical moves, both the direction and every offset are swapped with TurnVector, so
        /// X is always the axis of travel and Y the sideways offset.
        /// </summary>
        protected virtual void NextButton(bool horizontal, Vector2 direction)
        {
            int choice = selectedButton;
            float margin = 2000f;
            float margin2 = 2000f;


            if (!horizontal) direction = TurnVector(direction);

            for (int i = 0; i < buttons.Count; i++)
            {
                if (i != selectedButton)
                {
                    Vector2 vec = Vector2.Zero;

                    if (selectedButton < buttons.Count)
                        vec = buttons[i].Position - buttons[selectedButton].Position;
                    else
                        vec = buttons[i].Position - bButtons[selectedButton - buttons.Count].Position;

                    if (!horizontal) vec = TurnVector(vec);

                    // A candidate counts only if it is off the selected button along the travel
                    // axis and on the pressed side. Adding the ±1 direction grows |vec.X| only
                    // when the signs agree, for offsets of a pixel or more.
                    if (vec.X != 0 && (Math.Abs(vec.X + direction.X) > Math.Abs(vec.X)))
                    {
                        // Prefers the smallest sideways offset, then the shortest travel. Example:
                        // from (100,300), pressing Right with buttons at (400,300) and (300,500)
                        // picks the first (offset 0), even though the second is nearer along X.
                        if (Math.Abs(vec.Y) < margin || (Math.Abs(vec.Y) == margin && Math.Abs(vec.X) < margin2))
                        {
                            margin = Math.Abs(vec.Y);
                            margin2 = Math.Abs(vec.X);
                            choice = i;
                        }
                    }
                }

            }

            // BButtons are compared against the same best values, so the winner may come from
            // either list.
            for (int i = 0; i < bButtons.Count; i++)
            {
                if (i != selectedButton - buttons.Count)
                {
                    Vector2 vec = Vector2.Zero;

                    if (selectedButton < buttons.Count)
                        vec = bButtons[i].Position - buttons[selectedButton].Position;
                    else
                        vec = bButtons[i].Position - bButtons[selectedButton - buttons.Count].Position;

                    if (!horizontal) vec = TurnVector(vec);

                    if (vec.X != 0 && (Math.Abs(vec.X + direction.X) > Math.Abs(vec.X)))
                    {
                        if (Math.Abs(vec.Y) < margin || (Math.Abs(vec.Y) == margin && Math.Abs(vec.X) < margin2))
                        {
                            margin = Math.Abs(vec.Y);
                            margin2 = Math.Abs(vec.X);
                            choice = i + buttons.Count;
                        }
                    }
                }
            }

            // The 2000 starting values remain only if no candidate was found, and then the
            // selection is left unchanged.
            if (margin != 2000f || margin2 != 2000f)
                selectedButton = choice;
        }

        protected Vector2 TurnVector(Vector2 vec)
        {
            float temp = vec.X;
            vec.X = vec.Y;
            vec.Y = temp;

            return vec;
        }

        /// <summary>
        /// Returns the position of the selected entry from whichever list holds it.
        /// </summary>
        protected virtual Vector2 Select()
        {
            if (selectedButton < buttons.Count)
                return buttons[selectedButton].Position;
            else
                return bButtons[selectedButton - buttons.Count].Position;
        }

        /// <summary>
        /// Marks the selection with a 10×10 red square at the button's Position.
        /// </summary>
        protected virtual void DrawSelection(SpriteBatch spriteBatch)
        {
            Rectangle rec;

            if (selectedButton < buttons.Count)
                rec = new Rectangle((int)buttons[selectedButton].Position.X, (int)buttons[selectedButton].Position.Y, 10, 10);
            else
                rec = new Rectangle((int)bButtons[selectedButton - buttons.Count].Position.X, (int)bButtons[selectedButton - buttons.Count].Position.Y, 10, 10);

            spriteBatch.Draw(ScreenManager.Blank, rec, Color.Red);
        }

        #region windows phone nappien piirron

        /// <summary>
        /// Draws every button in combined index order, passing true only for the selected one.
        /// </summary>
        protected virtual void DrawWindowsButtons(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < buttons.Count + bButtons.Count; i++)
            {
                if (i == selectedButton)
                {
                    if (i < buttons.Count)
                        buttons[i].Draw(this, spriteBatch, true);
                    else
                        bButtons[i - buttons.Count].Draw(this, spriteBatch, true);
                }
                else
                {
                    if (i < buttons.Count)
                        buttons[i].Draw(this, spriteBatch, false);
                    else
                        bButtons[i - buttons.Count].Draw(this, spriteBatch, false);
                }
            }
        }

        #endregion

        public override void Unload()
        {
            // Call the unload method from the base
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            // If the screen is not active there is no need to draw anything
            if (!IsActive)
                return;

            // Reference our ScreenManager's spriteBatch for easy access
            SpriteBatch spriteBatch = base.ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The title is centred on a 1280-pixel-wide screen, 20 pixels from the top, and the
            // buttons are drawn over it.
            spriteBatch.Draw(title, new Vector2((1280 - title.Width) / 2f, 20), Color.White);

            DrawWindowsButtons(spriteBatch);

            spriteBatch.End();
        }
    }
}
