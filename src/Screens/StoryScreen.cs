/*
 * Shows a story one page at a time over a text box background. Each inner array of story is a page
 * and each string one line of it. Three buttons are built in a fixed order that Update relies on:
 * close at index 0, next at 1 and previous at 2. Pressing next past the last page closes the
 * screen, and previous only works after the first page. Draw centers each line of the current page
 * on a 1280-pixel-wide layout.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace WP7Harj02.Screens
{
    class StoryScreen : GenericMenuScreen
    {
        /// <summary>
        /// Jagged array in which story[page] holds the lines of one page; page starts at 0.
        /// </summary>
        string[][] story;
        int page;

        public StoryScreen(ScreenManager screenManager, string[][] _story)
            : base(screenManager)
        {
            this.story = _story;
            TransitionOnTime = TimeSpan.FromSeconds(.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                title = Tools.LoadTextureStream(graphics.GraphicsDevice, @"textures/buttons/Textbox_BG");
                // Buttons are placed relative to the background, which is drawn centered at y 20.
                // Example: with a 1100-pixel-wide background, close sits at x ≈ 1063, next at x
                // 1040 and previous at x 240.
                buttons.Add(new Button(content, @"textures/buttons/Button_close",
                    new Vector2(1280 / 2 + title.Width * 5f / 13, 20 + title.Height / 6f),
                    graphics.GraphicsDevice));
                buttons.Add(new Button(content, @"textures/buttons/Button_Back",
                    new Vector2((1280 / 2 + (title.Width * 4f / 11)), 20 + ((title.Height * 4f) / 5)),
                    graphics.GraphicsDevice));
                buttons.Add(new Button(content, @"textures/buttons/Button_Back",
                    new Vector2((1280 / 2 - (title.Width * 4f / 11)), 20 + ((title.Height * 4f) / 5)),
                    graphics.GraphicsDevice));
                // The selection starts on next, so pressing Enter turns the page.
                selectedButton = 1;
            }
        }

        public override void Unload()
        {
            // Only unloads this screen's content manager; the base Unload is not called.
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus)
                return;

            base.Update(gameTime, otherScreenHasFocus, false);
            if (ScreenManager.Input.GetQuit())
            {
                screenManager.RemoveScreen(this);
                return;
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
                pos = Select();
            }
            else return;


            if (pos != new Vector2(-1, -1))
            {
                if (buttons[0].Touched(pos))
                {
                    screenManager.RemoveScreen(this);
                    return;
                }
                else if (buttons[1].Touched(pos))
                {
                    page++;
                    // For a jagged array GetLength(0) is the page count. Pressing next on the last
                    // page therefore restores page and closes the screen.
                    if (page >= story.GetLength(0))
                    {
                        page--;
                        screenManager.RemoveScreen(this);
                        return;
                    }
                    
                }
                else if (buttons[2].Touched(pos) && page > 0)
                {
                    // Previous is ignored on page 0, where its button is also not drawn.
                    page--;
                        
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsActive) return;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            
            spriteBatch.Draw(title, new Vector2((1280 - title.Width) / 2f, 20), Color.White);
            buttons[0].Draw(this, spriteBatch, selectedButton == 0);
            // The next button uses the same Back texture as previous, but is drawn with DrawBackW.
            buttons[1].DrawBackW(this, spriteBatch, selectedButton == 1);
            if (page > 0)
                buttons[2].Draw(this, spriteBatch, selectedButton == 2);
            else if (selectedButton == 2)
                selectedButton = 1;

            //Asetetaan tarina
            SpriteFont font = screenManager.Font;
            float scale = 1.2f;
            for (int i = 0; i < story[page].Length; i++)
            {
                // Lines start at a quarter of the background's height and step down by the height
                // of "!" at the text scale of 0.9. The origin is half the line's measured width,
                // which centers the line on x 640.
                spriteBatch.DrawString(font, story[page][i],
                    new Vector2(1280 / 2,
                        title.Height / 4f + i* scale*0.75f*font.MeasureString("!").Y),
                    Color.White, 0, new Vector2(font.MeasureString(story[page][i]).X / 2, 0), scale * 0.75f,
                    SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
