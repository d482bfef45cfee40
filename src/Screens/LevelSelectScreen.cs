/*
 * A level select screen with seven level buttons, locked past LevelsCleared + 1, and a Back
 * button; each level shows its saved score. Focus is one combined index, selectedButton, which
 * NextButton, Select, DrawSelection and DrawWindowsButtons all share: values below buttons.Count
 * address buttons, and higher values address levelButtons at the index minus buttons.Count.
 * Choosing a level sets loading and GameplayScreen.levelToLoad, and the next update swaps in the
 * gameplay screen, so LOADING is drawn in between. Back or the quit input returns to the main
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameStateManagement;

namespace WP7Harj02.Screens
{
    class LevelSelectScreen : GenericMenuScreen
    {
        #region local variables
        /// <summary>
        /// Holds seven entries in level order; a button's list index is its level number minus one.
        /// </summary>
        List<LockButton> levelButtons;
        /// <summary>
        /// loading is set by a level choice and acted on in the next Update; reactivate is set when
        /// the gameplay screen is added and makes a later Update reload scores and locks.
        /// </summary>
        bool reactivate, loading;
        #endregion
        public LevelSelectScreen(GameStateManagement.ScreenManager screenManager)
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
                screenManager.data = HighScores.LoadHighScores();

                levelButtons = new List<LockButton>();

                // With LevelsCleared 2, unlocked is 3 and levels 1 to 3 are open; the cap holds it
                // at 7 once every level is cleared.
                int unlocked = screenManager.data.LevelsCleared + 1;
                if (unlocked > 7)
                    unlocked = 7;
                for (int i = 0; i < 7; ++i)
                {
                    int y, x;
                    // The top row holds four buttons at x 256, 512, 768 and 1024. The bottom row
                    // holds three buttons shifted half a step, at x 384, 640 and 896, which
                    // centers them between the top ones.
                    if (i < 4)
                    {
                        y = 240;
                        x = ((i % 4) + 1) * 1280 / 5;
                    }
                    else
                    {
                        y = 480;
                        x = (int)(((i % 4) + 1.5) * 1280 / 5);
                    }
                    if (i < unlocked)
                        levelButtons.Add(new LockButton(content, "textures/buttons/Button_level" + (i + 1).ToString(), new Vector2(x, y), false, graphics.GraphicsDevice));
                    else
                        levelButtons.Add(new LockButton(content, "textures/buttons/Button_level" + (i + 1).ToString(), new Vector2(x, y), true, graphics.GraphicsDevice));
                }

                AudioPlayer.LandPlayNewMusic("Breakdown - Kevin MacLeod", true, content);

                buttons.Add(new Button(content, "textures/buttons/Button_Back", new Vector2(50, 670), graphics.GraphicsDevice));
                
                title = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/buttons/Level-select");

                // If Back is the only entry in buttons, combined index unlocked falls on the
                // highest unlocked level; 3 maps to levelButtons[2], level 3.
                selectedButton = unlocked;
                
            }
            else
            {
                // A preserved instance keeps its buttons and relocks them from the high-score data
                // it already holds, without reloading it.
                int unlocked = screenManager.data.LevelsCleared + 1;
                if (unlocked > 7)
                    unlocked = 7;
                for (int i = 0; i < 7; ++i)
                {
                    if (i < unlocked)
                        levelButtons[i].locked = false;
                    else
                        levelButtons[i].locked = true;
                }
            }
        }

        public override void Unload()
        {
            content.Unload();
        }

        protected override void NextButton(bool horizontal, Vector2 direction)
        {
            
            // The test below looks only at X; for vertical moves, the direction and each offset
            // pass through TurnVector first so the same test applies.
            int newFocus = selectedButton;
            // 2000 means no candidate yet; if both values stay at 2000, no button lies in the
            // pressed direction and the focus stays put.
            float distance = 2000;
            float distanceh = 2000;

            if (!horizontal)
                direction = TurnVector(direction);


            for (int i = 0; i < buttons.Count; ++i)
            {
                if (i != selectedButton)
                {
                    Vector2 dirBut = Vector2.Zero;
                    if (selectedButton < buttons.Count)
                        dirBut = buttons[i].Position - buttons[selectedButton].Position;
                    else
                        dirBut = buttons[i].Position - levelButtons[selectedButton - buttons.Count].Position;

                    if(!horizontal)
                        dirBut = TurnVector(dirBut);


                    // Adding direction.X enlarges the absolute X offset only when both point the
                    // same way, so only buttons on the pressed side count. With direction.X 1, an
                    // offset of 256 becomes 257 and is kept, while -256 becomes 255 and is
                    // dropped. Candidates are ranked by the smaller cross-axis offset, then by the
                    // smaller offset along the axis.
                    if (dirBut.X != 0 && (Math.Abs(dirBut.X + direction.X) > Math.Abs(dirBut.X)))
                    {
                        if (Math.Abs(dirBut.Y) < distance || (Math.Abs(dirBut.Y) == distance && Math.Abs(dirBut.X) < distanceh))
                        {
                            distance = Math.Abs(dirBut.Y);
                            distanceh = Math.Abs(dirBut.X);
                            newFocus = i;
                        }
                    }

                }
            }

            for (int i = 0; i < levelButtons.Count; ++i)
            {
                // Locked levels are never candidates, so the focus cannot land on them.
                if (i != selectedButton - buttons.Count && !levelButtons[i].locked)
                {
                    Vector2 dirBut = Vector2.Zero;
                    if (selectedButton < buttons.Count)
                        dirBut = levelButtons[i].Position - buttons[selectedButton].Position;
                    else
                        dirBut = levelButtons[i].Position - levelButtons[selectedButton - buttons.Count].Position;

                    if(!horizontal)
                        dirBut = TurnVector(dirBut);

                    if (dirBut.X != 0 && (Math.Abs(dirBut.X + direction.X) > Math.Abs(dirBut.X)))
                    {
                        if (Math.Abs(dirBut.Y) < distance || (Math.Abs(dirBut.Y) == distance && Math.Abs(dirBut.X) < distanceh))
                        {
                            distance = Math.Abs(dirBut.Y);
                            distanceh = Math.Abs(dirBut.X);
                            // Level indices are shifted by buttons.Count to fit the combined
                            // index.
                            newFocus = i + buttons.Count;
                        }
                    }
                }
            }

            

            if (distance != 2000 || distanceh != 2000)
            {
                selectedButton = newFocus;
            }
        }
        /// <summary>
        /// Enter acts like a click at the focused button's Position, which Update then tests like a
        /// pointer position.
        /// </summary>
        protected override Vector2 Select()
        {
            if (selectedButton < buttons.Count)
                return buttons[selectedButton].Position;
            else
                return levelButtons[selectedButton - buttons.Count].Position;
        }

        protected override void DrawSelection(SpriteBatch spriteBatch)
        {


            Rectangle rect;
            if (selectedButton < buttons.Count)
                rect = new Rectangle((int)(buttons[selectedButton].Position.X), (int)(buttons[selectedButton].Position.Y), 10, 10);
            else
                rect = new Rectangle((int)(levelButtons[selectedButton - buttons.Count].Position.X), (int)(levelButtons[selectedButton - buttons.Count].Position.Y), 10, 10);

            // The focus is marked by a 10 by 10 red square whose top-left corner is at the
            // button's Position.
            spriteBatch.Draw(screenManager.Blank, rect, Color.Red);

        }

        protected override void DrawWindowsButtons(SpriteBatch spriteBatch)
        {
            // Walking the combined index draws the focused button, in either list, with the
            // highlight flag true and every other button with false.
            for (int i = 0; i < buttons.Count + levelButtons.Count; ++i)
            {
                if (i == selectedButton)
                    if (i < buttons.Count)
                        buttons[i].Draw(this, spriteBatch, true);
                    else
                        levelButtons[i - buttons.Count].Draw(this, spriteBatch, true);
                else
                    if (i < buttons.Count)
                        buttons[i].Draw(this, spriteBatch, false);
                    else
                        levelButtons[i - buttons.Count].Draw(this, spriteBatch, false);
            }
        }

        /// <summary>
        /// Unlike the preserved branch of Activate, this reloads the high scores first, so levels
        /// cleared during play become unlocked.
        /// </summary>
        private void Reactivate()
        {
            screenManager.data = HighScores.LoadHighScores();

            int unlocked = screenManager.data.LevelsCleared + 1;
            if (unlocked > 7)
                unlocked = 7;
            for (int i = 0; i < 7; ++i)
            {
                if (i < unlocked)
                    levelButtons[i].locked = false;
                else
                    levelButtons[i].locked = true;
            }

            reactivate = false;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus)
            {
                return;
            }
            // Runs before input is handled, so the locks are current when the selection moves.
            if (reactivate)
                Reactivate();

            base.Update(gameTime, otherScreenHasFocus, false);
            // The swap happens one update after the level choice, which gives Draw a frame to show
            // LOADING.
            if (loading)
            {
                screenManager.RemoveScreen(this);
                screenManager.AddScreen(new GameplayScreen(screenManager));
                reactivate = true;
                loading = false;
                return;
            }

            if (GameStateManagement.ScreenManager.Input.GetQuit())
            {
                screenManager.RemoveScreen(this);
                screenManager.AddScreen(new MainMenu(screenManager));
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
            if (pos != new Vector2(-1, -1))
            {
                // Level buttons are tested before Back. The first one that reports a touch stores
                // its 1-based level number and sets loading, and the screen change waits for the
                // next update.
                for (int i = 0; i < levelButtons.Count; ++i)
                {
                    if (levelButtons[i].Touched(pos))
                    {
                        loading = true;
                        GameplayScreen.levelToLoad = i + 1;
                        return;
                    }
                }              


                // Back is the last entry in buttons.
                if (buttons[buttons.Count - 1].Touched(pos))
                {
                    screenManager.RemoveScreen(this);
                    screenManager.AddScreen(new MainMenu(screenManager));
                }
            }
           
        }
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn unless IsActive is true.
            if (!IsActive)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The title is centered on a layout 1280 pixels wide; a 600-pixel title starts at x
            // 340.
            spriteBatch.Begin();

            //draw title to top middle
            spriteBatch.Draw(title, new Vector2((1280 - title.Width) / 2f, 20), Color.White);

            DrawWindowsButtons(spriteBatch);

            float size = 0.8f;
            // size ends as 1, so the scores are drawn at scale 0.75.
            size = 1f;

            for (int i = 0; i < levelButtons.Count; ++i)
            {
                // Score needs at least as many entries as there are level buttons, and index i
                // holds the score for level i + 1.
                int score =  screenManager.data.Score[i];
                // Each score is drawn twice, first black offset by (2, 2) and then yellow, as a
                // shadow. The origin at half the text size centers the text on a point half the
                // button sprite's height below its Position.
                spriteBatch.DrawString(screenManager.Font, score.ToString(), levelButtons[i].Position + new Vector2(2, levelButtons[i].Sprite.Height / 2f + 2f), Color.Black, 0, screenManager.Font.MeasureString(score.ToString()) / 2, size * 0.75f, SpriteEffects.None, 0);
                spriteBatch.DrawString(screenManager.Font, score.ToString(), levelButtons[i].Position + new Vector2(0, levelButtons[i].Sprite.Height / 2f), Color.Yellow, 0, screenManager.Font.MeasureString(score.ToString()) / 2, size * 0.75f, SpriteEffects.None, 0);
            }

            if (loading)
            {
                // The origin is the full text size, so the bottom-right corner of LOADING sits at
                // the given point; the yellow copy is 2 pixels up and left of the black shadow.
                spriteBatch.DrawString(screenManager.Font, "LOADING", new Vector2(1260, 720), Color.Black, 0, screenManager.Font.MeasureString("LOADING"), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(screenManager.Font, "LOADING", new Vector2(1258, 718), Color.Yellow, 0, screenManager.Font.MeasureString("LOADING"), 1, SpriteEffects.None, 0);
            }

            spriteBatch.End();
           
        }
    }
}
