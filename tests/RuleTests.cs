// The rules the screen flows rest on: trap timing, high-score save codes, fresh input presses,
// animation playback and the souls' fleeing and flocking.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TiledLib;
using WP7Harj02.GameObjects.Enemies;
using WP7Harj02.GameObjects.Enemy_AI;
using WP7Harj02.Screens;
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

        [Fact]
        public void AnimationsStartedBackwardsBeginOnTheLastFrameOfTheNewAnimation()
        {
            var boss = new AnimController(new Sprite("AnimBoss", null, GameDriver.Get().Game.GraphicsDevice), 30);
            boss.StartAnimation("Defeat", false, true, true);
            Assert.Equal(7, boss.GetCurrentFrame());
            boss.StartAnimation(0, false, true, true);
            Assert.Equal(3, boss.GetCurrentFrame());
        }

        [Fact]
        public void SoulsStayAlarmedThenFleeUntilAWallStunsThemAndLaterFleeAlongTheRolledAngle()
        {
            var graphics = GameDriver.Get().Game.GraphicsDevice;
            Tools.SetRandomSeed();
            Enemy.SetSpawnSprite(new Sprite("AnimSpawn", null, graphics));
            DerpSoul.SetSprite(new Sprite("AnimDerpSoul", null, graphics));
            int[,] walls = GameplayScreen.walls;
            GameplayScreen.walls = new int[4, 4];
            GameplayScreen.walls[3, 1] = 1;
            try
            {
                // The player on the left sends the soul right, toward the wall tile at x 192.
                var soul = new DerpSoul(new Vector2(150, 96));
                var player = new Vector2(100, 96);
                soul.Update(0.1f, player, 0);
                soul.Update(0.1f, player, 0);
                Assert.Equal(DerpSoul.DerpState.alarm, soul.derpState);
                soul.Update(0.5f, player, 0);
                Assert.Equal(DerpSoul.DerpState.panic, soul.derpState);
                soul.Update(0.1f, player, 0);
                Assert.Equal(DerpSoul.DerpState.stun, soul.derpState);
                Assert.Equal(164f, soul.Pos.X);

                soul.Update(0.6f, player, 0);
                soul.Update(0.6f, player, 0);
                Assert.Equal(DerpSoul.DerpState.panic, soul.derpState);
                float rdir = (float)typeof(DerpSoul).GetField("rdir", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(soul);
                Assert.Equal(450 * MathF.Cos(rdir), soul.Velocity.X, 0.1f);
                Assert.Equal(450 * MathF.Sin(rdir), soul.Velocity.Y, 0.1f);
            }
            finally
            {
                GameplayScreen.walls = walls;
            }
        }

        [Fact]
        public void CohesionPullsASoulFromItsOwnPlaceTowardItsNeighbours()
        {
            var graphics = GameDriver.Get().Game.GraphicsDevice;
            Enemy.SetSpawnSprite(new Sprite("AnimSpawn", null, graphics));
            DerpSoul.SetSprite(new Sprite("AnimDerpSoul", null, graphics));
            var enemies = Objects.enemyObjects;
            Objects.enemyObjects = new List<List<Enemy>> { new List<Enemy> { new DerpSoul(new Vector2(100, 100)), new DerpSoul(new Vector2(150, 100)) } };
            try
            {
                var rule3 = typeof(FlockingAI).GetMethod("rule3", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.Equal(new Vector2(50, 0) / 8, rule3.Invoke(null, new object[] { 0, new Vector2(100, 100), 2, 0 }));
            }
            finally
            {
                Objects.enemyObjects = enemies;
            }
        }
    }
}
