/*
 * Shows the level-clear score screen, counts the time bonus into the score a step at a time, then
 * offers the next-step buttons. The constructor fixes the final total from the run's score and its
 * remaining time. Activate builds the buttons, reads the stored best for the level and saves the
 * new score before any animation runs. Update has two phases split by scoreRunning: first the
 * count-up, which a click or Enter can skip, then button input. Draw shows the three numbers at
 * once, but the buttons and the new-high-score banner appear only in the second phase.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace WP7Harj02.Screens
{
    /// <summary>
    /// Score screen.
    /// </summary>
    class LevelClearScreen : GenericMenuScreen
    {
        /// <summary>
        /// Points per remaining second, so 13 seconds give a bonus of 1300.
        /// </summary>
        private const int multi = 100;
        /// <summary>
        /// Cap on the points moved from bonus to score in one frame; the step grows by one each
        /// frame until it reaches this.
        /// </summary>
        private const int countSpeedMax = 37;

        /// <summary>
        /// Final total (score plus full time bonus), fixed in the constructor and used both for
        /// saving and for skipping the count.
        /// </summary>
        private int score;

        Texture2D scoreBox;
        Texture2D highscoreTex;

        /// <summary>
        /// Result code from HighScores.SaveHighScore; the values 1 and 3 load and show the
        /// new-high-score banner.
        /// </summary>
        private int message;
        private int time;
        /// <summary>
        /// Starts as the stored best for the level, read before the save, and rises on screen as
        /// runningScore passes it.
        /// </summary>
        private int highscore;
        private int timeBonus;
        private int runningScore;
        private bool finalLevel;
        /// <summary>
        /// Points moved per frame during the count; starts at 1 and climbs to countSpeedMax.
        /// </summary>
        private int countSpeed = 1;
        private bool scoreRunning = true;
        /// <summary>
        /// Seconds to wait before the count starts; reduced each frame by the elapsed time.
        /// </summary>
        private float pause = 1.5f;

        public LevelClearScreen(ScreenManager screenManager, int _score, float timer, bool _finalLevel)
            : base(screenManager)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            finalLevel = _finalLevel;
            // Rounds any fraction of a second of at least 0.001 up: 12.3 gives 13, while 12.0
            // stays 12.
            time = (int)(timer + 0.999);
            runningScore = _score;
            timeBonus = time * multi;
            // The total is fixed here, so the count-up only animates toward it and never changes
            // what gets saved.
            score = _score + (time) * multi; ;

            EnabledGestures = (GestureType.Tap | GestureType.DoubleTap);
        }
        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                // Update reads buttons by index, so the order matters: 0 is level select, 1 is
                // quit, 2 is retry and 3 is next level.
                buttons.Add(new Button(content, "textures/buttons/Button_Level-Select", new Vector2(320, 600),
                    graphics.GraphicsDevice));
                buttons.Add(new Button(content, "textures/buttons/Button_QuitS", new Vector2(960, 600),
                    graphics.GraphicsDevice));
                // The final level has no next-level button, so retry alone sits centred at x 640
                // and the list has three entries.
                if (!finalLevel)
                {
                    buttons.Add(new Button(content, "textures/buttons/Button_Retry", new Vector2(960, 480),
                        graphics.GraphicsDevice));
                    buttons.Add(new Button(content, "textures/buttons/Button_Next-level", new Vector2(320, 480),
                        graphics.GraphicsDevice));
                }
                else
                {
                    buttons.Add(new Button(content, "textures/buttons/Button_Retry", new Vector2(640, 480),
                        graphics.GraphicsDevice));
                }
                // Preselects the last button added: next level normally, retry on the final level.
                selectedButton = buttons.Count - 1;

                title = Tools.LoadTextureStream(
                    graphics.GraphicsDevice, "textures/buttons/Level-Clear");

                scoreBox = Tools.LoadTextureStream(
                    graphics.GraphicsDevice, "textures/buttons/Scorebox");

                // Levels are numbered from 1, while the Score array starts at 0.
                highscore = screenManager.data.Score[GameplayScreen.levelToLoad - 1];

                // The save happens when the screen opens, so the score is kept even if the player
                // quits during the count.
                message = HighScores.SaveHighScore(score, GameplayScreen.levelToLoad, screenManager.data);
                if (message == 3 || message == 1)
                {
                    highscoreTex = Tools.LoadTextureStream(
                        graphics.GraphicsDevice, "textures/buttons/New-High-Scores");
                }
                AudioPlayer.PlayCrowdApplause(true);
            }
        }

        public override void Unload()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (otherScreenHasFocus)
                return;

            // Passes false for coveredByOtherScreen so the transition keeps running while another
            // screen is drawn over this one.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (!scoreRunning)
            {
                if (ScreenManager.Input.GetQuit())
                {
                    AudioPlayer.StopMusic();
                    // Takes down screens with RemoveScreens(2), then pushes level select and a
                    // fade over it.
                    screenManager.RemoveScreens(2);
                    screenManager.AddScreen(new LevelSelectScreen(screenManager), null);
                    screenManager.AddScreen(new FadeScreen(screenManager, 1.0f, 0.1f), null);
                    return;
                }

                // get marker triangle position
                Vector2 markerPos = Vector2.Zero;

                MoveSelection();

                // Touch/Mouse - WindowsX
                if (ScreenManager.Input.Clicked())
                    markerPos = ScreenManager.Input.GetPos();

                // Keyboard - WindowsX
                else if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Enter) && !ScreenManager.Input.prevKeyboard.IsKeyDown(Keys.Enter))
                    markerPos = Select();
                else
                    return;


                // A marker position of (-1,-1) means nothing was picked, so the frame ends without
                // an action.
                if (markerPos != new Vector2(-1, -1))
                {
                    if (buttons[0].Touched(markerPos))
                    {
                        AudioPlayer.PlayCrowdApplause(false);
                        AudioPlayer.StopMusic();
                        screenManager.RemoveScreens(2);
                        screenManager.AddScreen(new LevelSelectScreen(screenManager), null);
                        screenManager.AddScreen(new FadeScreen(screenManager, 1.0f, 0.1f), null);
                        return;
                    }
                    else if (buttons[1].Touched(markerPos))
                    {
                        AudioPlayer.PlayCrowdApplause(false);
                        ScreenManager.Game.Exit();
                    }
                    else if (buttons[2].Touched(markerPos))
                    {
                        //retry
                        AudioPlayer.PlayCrowdApplause(false);
                        // Retry and next level only remove this screen and set levelState, leaving
                        // the screen beneath to act on that value and on levelToLoad.
                        GameplayScreen.levelState = 1;
                        screenManager.RemoveScreen(this);
                        return;
                    }
                    else if (buttons.Count > 3 && buttons[3].Touched(markerPos))
                    {
                        //next level
                        AudioPlayer.PlayCrowdApplause(false);
                        GameplayScreen.levelToLoad++;
                        GameplayScreen.levelState = 2;
                        screenManager.RemoveScreen(this);
                        return;
                    }
                    else
                        return;
                }
                else
                    return;
            }
            else
            {
                // Skip: moves the whole remaining bonus at once and ends the count, so buttons
                // become usable on the next frame.
                if (ScreenManager.Input.Clicked() || ScreenManager.Input.keyboard.IsKeyDown(Keys.Enter) && !ScreenManager.Input.prevKeyboard.IsKeyDown(Keys.Enter))
                {
                    // skip to the end score
                    runningScore = score;
                    timeBonus = 0;
                    
                    if (runningScore > highscore)
                        highscore = runningScore;
                    scoreRunning = false;
                    return;
                }
                else
                {
                    // small pause before adding points
                    if (pause > 0)
                    {
                        // ElapsedGameTime ticks are 100-nanosecond units, so dividing by
                        // 10,000,000 gives seconds.
                        float deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000f;
                        pause -= deltaTime;
                        return;
                    }

                    // add count speed
                    if (timeBonus > countSpeed)
                    {
                        timeBonus -= countSpeed;
                        runningScore += countSpeed;

                        if (countSpeed < countSpeedMax)
                            countSpeed++;
                        
                    }
                    else
                    {
                        // Once the bonus is no larger than the step, the rest is added in one go
                        // so the total lands exactly on score.
                        runningScore += timeBonus;
                        timeBonus = 0;
                        scoreRunning = false;
                    }
                    if (runningScore > highscore)
                        highscore = runningScore;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Skips drawing while the screen is not active.
            if (!IsActive)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Center the background title texture.
            spriteBatch.Draw(title, new Vector2((1280 - title.Width) / 2f,
                                                                    20),
                             Color.White);

            SpriteFont font = screenManager.Font;

            spriteBatch.Draw(scoreBox, new Vector2((1280 - scoreBox.Width) / 2f,
                                                                    144),
                             Color.White);

            // 0.8 doubled and then scaled by 0.75 below draws the numbers at 1.2 times the font
            // size.
            float scale = 0.8f;

            scale *= 2;

            // Using the string's measured width as the origin right-aligns each number at x 930.9;
            // the three rows sit 48 px apart, starting a fifth of the way down the score box.
            spriteBatch.DrawString(font, timeBonus.ToString(),
                new Vector2(930.9091f, 144 + (scoreBox.Height / 5)), Color.White,
                0f, new Vector2(font.MeasureString(timeBonus.ToString()).X, 0f), scale * 0.75f, SpriteEffects.None, 0f);

            spriteBatch.DrawString(font, runningScore.ToString(),
                new Vector2(930.9091f, 144 + (scoreBox.Height / 5) + 48), Color.White,
                0f, new Vector2(font.MeasureString(runningScore.ToString()).X, 0f), scale * 0.75f, SpriteEffects.None, 0f);

            spriteBatch.DrawString(font, highscore.ToString(),
                new Vector2(930.9091f, 144 + (scoreBox.Height / 5) + 96), Color.White,
                0f, new Vector2(font.MeasureString(highscore.ToString()).X, 0f), scale * 0.75f, SpriteEffects.None, 0f);
            
            if (!scoreRunning)
            {
                DrawWindowsButtons(spriteBatch);

                if (message == 3 || message == 1)
                {
                    // The banner is placed so its bottom edge lines up with the bottom of the
                    // score box.
                    spriteBatch.Draw(highscoreTex, new Vector2((1280 - highscoreTex.Width) / 2f,
                        144 + scoreBox.Height - highscoreTex.Height),
                             Color.White);
                }
            }

            spriteBatch.End();
        }
    }
}
