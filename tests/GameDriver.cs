// Runs the real MyGame one frame at a time in the test display. MonoGame keeps one graphics
// device per process, so all tests share one game; Get restarts the stored scores for each test.
// Keys go in through MonoGame's keyboard, so the ScreenManager reads them as it does in play; a
// click is handed to the top screen the way the manager would, since the mouse cannot be set
// from code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using WP7Harj02;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WP7Harj02.Tests
{
    public sealed class GameDriver
    {
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly FieldInfo screensField = typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance);

        static GameDriver shared;

        public readonly MyGame Game;
        public readonly ScreenManager Manager;
        /// <summary>The screens MyGame starts with.</summary>
        public readonly List<Type> InitialScreens;

        GameDriver()
        {
            Game = new MyGame();
            Game.RunOneFrame();
            Manager = Game.Components.OfType<ScreenManager>().Single();
            InitialScreens = Screens.Select(s => s.GetType()).ToList();
        }

        /// <summary>Points the high-score store at this test run's own file and empties it.</summary>
        public static void ClearScores()
        {
            HighScores.FilePath = Path.Combine(Path.GetTempPath(), "wp7harj02-tests-" + Environment.ProcessId, "highscores.txt");
            if (File.Exists(HighScores.FilePath)) File.Delete(HighScores.FilePath);
        }

        public static GameDriver Get(int levelsCleared = 0)
        {
            ClearScores();
            shared ??= new GameDriver();
            if (levelsCleared > 0) HighScores.SaveHighScore(100, levelsCleared, new HighScoreData());
            return shared;
        }

        public List<GameScreen> Screens { get { return (List<GameScreen>)screensField.GetValue(Manager); } }

        public T Top<T>() where T : GameScreen { return Screens.OfType<T>().LastOrDefault(); }

        public void Frames(int count, params Keys[] held)
        {
            setKeys.Invoke(null, new object[] { held.ToList() });
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
            setKeys.Invoke(null, new object[] { new List<Keys>() });
        }

        /// <summary>Presses and releases a key, then lets the screens run for settle frames.</summary>
        public void Press(Keys key, int settle = 20)
        {
            Frames(1, key);
            Frames(settle);
        }

        public void Click(int x, int y, int settle = 20)
        {
            var input = ScreenManager.Input;
            input.prevMouse = new MouseState();
            input.mouse = new MouseState(x, y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Screens.Last().Update(new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(333333)), false, false);
            input.mouse = input.prevMouse;
            Frames(settle);
        }

        /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
        public bool RunUntil(Func<bool> condition, double seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
                Game.RunOneFrame();
            return condition();
        }

        /// <summary>Clears the stack down to the menu background and adds screen on top.</summary>
        public void Show(GameScreen screen)
        {
            Manager.RemoveScreens(Screens.Count - 1);
            Manager.AddScreen(screen, null);
            Frames(20);
        }
    }
}
