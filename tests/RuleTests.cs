// The rules the screen flows rest on: trap timing, high-score save codes and fresh input presses.
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using TiledLib;
using Xunit;

namespace WP7Harj02.Tests
{
    public class RuleTests
    {
        static Tile Cell(string type)
        {
            var properties = new PropertyCollection();
            properties["Type"] = new Property { RawValue = type };
            return new Tile(properties);
        }

        [Fact]
        public void StaticTrapsAreOffThenChargeThenHurtAndStartOver()
        {
            // Slot 0: a 4 s cycle, charging from 3 s left, on from 1 s left; slot 1 starts 2 s
            // in; slot 2 has no cycle and stays off.
            Tile.SetStatics(new float[] { 3, 3, 0, 0 }, new float[] { 1, 1, 0, 0 }, new float[] { 4, 4, 0, 0 }, new float[4]);
            Tile.ResetTraps(new float[] { 0, 2, 0, 0 }, 1, 1);
            Assert.Equal(new[] { 0, 1, 0, 0 }, Tile.STrapState());

            Tile.sStateChanged = false;
            Tile.sUpdate(1.5f);
            Assert.Equal(new[] { 1, 2, 0, 0 }, Tile.STrapState());
            Assert.True(Tile.sStateChanged);

            Tile.sUpdate(1.75f);
            Assert.Equal(new[] { 2, 1, 0, 0 }, Tile.STrapState());
            Tile.sStateChanged = false;
            Tile.sUpdate(0.25f);
            Assert.False(Tile.sStateChanged);

            Tile.sUpdate(1f);
            Assert.Equal(new[] { 0, 1, 0, 0 }, Tile.STrapState());
        }

        [Fact]
        public void DynamicTrapsCoverThePatternsFloorCellsAndLeaveThemWhenOff()
        {
            var layer = new TileLayer { Width = 3, Height = 3, Tiles = new Tile[3, 3] };
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                    layer.Tiles[x, y] = Cell("0");
            layer.Tiles[0, 0] = Cell("1");
            layer.Tiles[2, 2] = null;
            var pattern = new int[,] { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 0, 1 } };

            Tile.SetDynamics(1f, 1f);
            Tile.ResetTraps(new float[4], 3, 3);
            Tile.SetTrap(2, 1, 1, pattern, layer);
            Assert.Equal(0, Tile.trapType[0, 0]);
            Assert.Equal(2, Tile.trapType[1, 1]);
            Assert.Equal(0, Tile.trapType[2, 1]);
            Assert.Equal(0, Tile.trapType[2, 2]);
            Assert.Equal(new[] { 0, 1, 0, 0 }, Tile.DTrapStates());
            Assert.Equal(2, layer.Tiles[1, 1].Draw(null, 1, 1));
            Assert.Equal(13, Cell("13").Draw(null, 1, 1));

            Tile.dUpdate(1.5f);
            Assert.Equal(2, Tile.DTrapStates()[1]);
            layer.Tiles[1, 1].Update(1, 1);
            Assert.Equal(2, Tile.trapType[1, 1]);

            Tile.dUpdate(1f);
            Assert.Equal(0, Tile.DTrapStates()[1]);
            layer.Tiles[1, 1].Update(1, 1);
            Assert.Equal(0, Tile.trapType[1, 1]);
        }

        [Fact]
        public void SavingReportsANewHighScoreANewlyClearedLevelOrBothAndKeepsThem()
        {
            GameDriver.ClearScores();

            var data = HighScores.LoadHighScores();
            Assert.Equal(0, data.LevelsCleared);
            Assert.Equal(3, HighScores.SaveHighScore(100, 1, data));
            Assert.Equal(0, HighScores.SaveHighScore(90, 1, data));
            Assert.Equal(1, HighScores.SaveHighScore(150, 1, data));
            Assert.Equal(2, HighScores.SaveHighScore(0, 2, data));

            var stored = HighScores.LoadHighScores();
            Assert.Equal(2, stored.LevelsCleared);
            Assert.Equal(new[] { 150, 0, 0, 0, 0, 0, 0 }, stored.Score);
        }

        [Fact]
        public void EscapeAndClicksCountOnlyOnTheFrameTheyGoDown()
        {
            var escape = new KeyboardState(Keys.Escape);
            var pressed = new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            var input = new InputState { keyboard = escape, mouse = pressed };
            Assert.True(input.GetQuit());
            Assert.True(input.Clicked());

            input.prevKeyboard = escape;
            input.prevMouse = pressed;
            Assert.False(input.GetQuit());
            Assert.False(input.Clicked());

            input.keyboard = new KeyboardState();
            input.mouse = new MouseState();
            Assert.False(input.GetQuit());
            Assert.False(input.Clicked());
        }
    }
}
