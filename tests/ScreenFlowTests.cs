// One test per screen flow, through MyGame as it starts and the screens as they add each other.
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using WP7Harj02.Screens;
using Xunit;

namespace WP7Harj02.Tests
{
    public class ScreenFlowTests
    {
        /// <summary>
        /// Reads the private static field `ball` of GameplayScreen by reflection, so
        /// `GetValue(null)` needs no instance; if that field is renamed, `GetField` returns null
        /// and every test that reads `PlayerBall` throws.
        /// </summary>
        static readonly FieldInfo ballField = typeof(GameplayScreen).GetField("ball", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Gives the time-up test write access to the private static `timer`, so it can nearly
        /// empty the clock without waiting for the countdown to run out.
        /// </summary>
        static readonly FieldInfo timerField = typeof(GameplayScreen).GetField("timer", BindingFlags.NonPublic | BindingFlags.Static);

        static Ball PlayerBall { get { return (Ball)ballField.GetValue(null); } }

        /// <summary>Picks a level on level select and waits for its story.</summary>
        static void OpenStory(GameDriver d, int x, int y)
        {
            d.Show(new LevelSelectScreen(d.Manager));
            d.Click(x, y, 5);
            // The click only starts the change of screens, so the helper polls until StoryScreen
            // is on top and fails the test if the limit of 10 passes first.
            Assert.True(d.RunUntil(() => d.Top<StoryScreen>() != null, 10));
        }

        /// <summary>Picks a level, closes its story and waits out the countdown.</summary>
        static void StartLevel(GameDriver d, int x, int y)
        {
            OpenStory(d, x, y);
            d.Press(Keys.Enter);
            // Both halves of the condition are needed: the countdown must be gone and
            // GameplayScreen must be active, because the clock only runs once both hold.
            Assert.True(d.RunUntil(() => d.Top<CountdownScreen>() == null && d.Top<GameplayScreen>().IsActive, 10));
        }

        [Fact]
        public void StartAsksAboutAudioThenShowsTheLogoAndTheMainMenu()
        {
            var d = GameDriver.Get();
            // The order matters: MenuBackGround sits under the audio question at start.
            Assert.Equal(new[] { typeof(MenuBackGround), typeof(MusicQueryScreen) }, d.InitialScreens);
            d.Show(new MusicQueryScreen(d.Manager));
            // A click at the right-hand spot turns on both music and sound effects and brings up
            // MelrarenScreen at once; the main menu only replaces it after some frames.
            d.Click(960, 480);
            Assert.True(AudioPlayer.MusicOn && AudioPlayer.SfxOn);
            Assert.NotNull(d.Top<MelrarenScreen>());
            Assert.True(d.RunUntil(() => d.Top<MainMenu>() != null, 10));
            Assert.Null(d.Top<MelrarenScreen>());
        }

        [Fact]
        public void MainMenuTogglesMusicAndSoundAndStartsLevelSelect()
        {
            var d = GameDriver.Get();
            d.Show(new MusicQueryScreen(d.Manager));
            // A click at the left-hand spot leaves sound effects off, so the toggles below start
            // from a known state.
            d.Click(320, 480);
            Assert.False(AudioPlayer.SfxOn);
            d.Show(new MainMenu(d.Manager));

            // Each toggle click flips its setting, so one click turns back on what the query left
            // off.
            d.Click(1097, 540);
            Assert.True(AudioPlayer.MusicOn);
            d.Click(1097, 360);
            Assert.True(AudioPlayer.SfxOn);
            d.Click(640, 288);
            Assert.Null(d.Top<MainMenu>());
            Assert.NotNull(d.Top<LevelSelectScreen>());
        }

        [Fact]
        public void LevelSelectOpensLevelsUpToOnePastTheClearedOnes()
        {
            // With 2 levels cleared, the button for level 3 at (768, 240) opens, and the button
            // for level 4 at (1024, 240) does nothing.
            var d = GameDriver.Get(2);
            d.Show(new LevelSelectScreen(d.Manager));
            Assert.Equal(100, d.Manager.data.Score[1]);

            d.Click(1024, 240);
            Assert.Null(d.Top<GameplayScreen>());
            d.Click(768, 240);
            Assert.NotNull(d.Top<GameplayScreen>());
            Assert.Equal(3, GameplayScreen.levelToLoad);

            d.Show(new LevelSelectScreen(d.Manager));
            d.Press(Keys.Escape);
            Assert.NotNull(d.Top<MainMenu>());
        }

        [Fact]
        public void StoryAndCountdownComeBeforeTheClockRuns()
        {
            var d = GameDriver.Get();
            OpenStory(d, 256, 240);
            // Sampling the timer during the story and again after 10 frames shows that the clock
            // has not started yet.
            float time = GameplayScreen.Timer;
            d.Frames(10);
            Assert.Equal(time, GameplayScreen.Timer);

            d.Press(Keys.Enter, 1);
            Assert.NotNull(d.Top<CountdownScreen>());
            // The timer only drops once the countdown started by Enter has finished.
            Assert.True(d.RunUntil(() => GameplayScreen.Timer < time, 10));
        }

        [Fact]
        public void ArrowKeysMoveTheBallWhileTheClockRuns()
        {
            var d = GameDriver.Get();
            StartLevel(d, 256, 240);
            Vector2 start = PlayerBall.Pos;
            float time = GameplayScreen.Timer;

            // Right is held for all 10 frames, so both the ball's position and the clock must move
            // in the same run.
            d.Frames(10, Keys.Right);
            Assert.True(PlayerBall.Pos.X > start.X);
            Assert.True(GameplayScreen.Timer < time);
        }

        [Fact]
        public void PauseStopsTheClockAndContinuesOrLeavesForLevelSelect()
        {
            var d = GameDriver.Get();
            StartLevel(d, 256, 240);

            d.Press(Keys.Escape);
            Assert.NotNull(d.Top<PauseScreen>());
            float time = GameplayScreen.Timer;
            d.Frames(10);
            Assert.Equal(time, GameplayScreen.Timer);

            // Continue resumes the clock, so the timer falls below the value it held while paused.
            d.Click(640, 240);
            Assert.Null(d.Top<PauseScreen>());
            Assert.True(GameplayScreen.Timer < time);

            d.Press(Keys.Escape);
            // The first Escape pauses the game, and the second leaves the paused game for level
            // select.
            d.Press(Keys.Escape);
            Assert.Null(d.Top<GameplayScreen>());
            Assert.NotNull(d.Top<LevelSelectScreen>());
        }

        [Fact]
        public void TimeUpShowsTheFailScreenAndRetryRestartsTheLevel()
        {
            var d = GameDriver.Get();
            StartLevel(d, 256, 240);

            // With only 0.01 left on the clock, the next frames of play run out the time and bring
            // up FailScreen.
            timerField.SetValue(null, 0.01f);
            Assert.True(d.RunUntil(() => d.Top<FailScreen>() != null, 10));

            d.Click(640, 288);
            Assert.Null(d.Top<FailScreen>());
            // Retry reloads the level, so the timer climbs back above 100, well past the value
            // forced above.
            Assert.True(d.RunUntil(() => GameplayScreen.Timer > 100, 10));
        }

        [Fact]
        public void ClearingALevelSavesItAndUnlocksTheNext()
        {
            var d = GameDriver.Get();
            StartLevel(d, 256, 240);

            // Setting both soul counts to zero meets the clear condition on the next frame without
            // any play.
            GameplayScreen.currSouls = 0;
            GameplayScreen.remSouls = 0;
            Assert.True(d.RunUntil(() => d.Top<LevelClearScreen>() != null, 5));
            d.Frames(5);
            // The clear is saved to high scores at once, so `LevelsCleared` becomes 1 before any
            // button is pressed.
            Assert.Equal(1, HighScores.LoadHighScores().LevelsCleared);

            // The buttons answer once the time bonus has been counted into the score.
            Assert.True(d.RunUntil(() => { d.Click(320, 480, 1); return d.Top<LevelClearScreen>() == null; }, 30));
            // The button at (320, 480) on LevelClearScreen moves on to the next level, which is 2
            // after clearing level 1.
            Assert.Equal(2, GameplayScreen.levelToLoad);
        }

        [Fact]
        public void TheLastLevelRunsTheFinalBoss()
        {
            var d = GameDriver.Get(6);
            StartLevel(d, 896, 480);
            // With 6 levels cleared, the button at (896, 480) loads the level that creates
            // `Objects.boss`.
            Assert.NotNull(Objects.boss);

            // Holding Left for 150 frames runs the boss fight for a while, and the game screen
            // must still be on top afterwards.
            d.Frames(150, Keys.Left);
            Assert.NotNull(d.Top<GameplayScreen>());
        }

        [Fact]
        public void CreditsPagesTurnAndGoBackToTheMainMenu()
        {
            var d = GameDriver.Get();
            d.Show(new MainMenu(d.Manager));
            d.Click(640, 432);
            Assert.NotNull(d.Top<CreditsScreen>());

            d.Click(1152, 648);
            // The spot at (1152, 648) turns to the second credits page, and (128, 648) turns back
            // to the first.
            Assert.NotNull(d.Top<CreditsScreen2>());
            d.Click(128, 648);
            Assert.NotNull(d.Top<CreditsScreen>());
            d.Press(Keys.Escape);
            Assert.Null(d.Top<CreditsScreen>());
            // After Escape closes the credits, the main menu must be active again and not just
            // present under another screen.
            Assert.True(d.Top<MainMenu>().IsActive);
        }
    }
}
