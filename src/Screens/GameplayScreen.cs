/*
 * Runs one level of play. LoadContent loads the shared sprites once. LoadLevel then reads a tile
 * map's properties and layers into wall and trap grids, the static Objects lists, the clock and
 * the soul counts, and ResetLevel rebuilds the same objects from the map already in memory. Update
 * starts each level by adding a countdown, and a story screen when one is pending. Each active
 * frame it then counts the clock down, moves the player, updates enemies, boss and spawners,
 * checks collisions and advances either the normal traps or the boss trap sweep. The static
 * levelState lets other code request a reset (1) or the next map (2), and the next active Update
 * consumes it. Draw renders the world through the camera transform and then the HUD in screen
 * space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;
using WP7Harj02.GameObjects.Enemy_AI;
using System.Xml.Linq;
using TiledLib;
using Microsoft.Xna.Framework.Input;
using WP7Harj02.GameObjects.Enemies;
using WP7Harj02.GameObjects.Bosses;

namespace WP7Harj02.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Screen size in pixels, used as the camera viewport; tileSize matches the 64-pixel tiles
        /// that the rest of the code writes out as a literal.
        /// </summary>
        public const int screenWidth = 1280;
        public const int screenHeight = 720;
        /// <summary>
        /// Update pauses the spawners while this many souls are active.
        /// </summary>
        public const int maxSouls = 40;  // How many soul can there be on the screen at maximum
        public const int tileSize = 64;

        GraphicsDeviceManager graphics;
        Viewport viewport;

        ContentManager content;
        public static SpriteFont Font;

        // Level and collision stuff
        Map map;  // Current map
        /// <summary>
        /// One animation controller per trap slot, created in LoadSprites; being static, the arrays
        /// are shared by every GameplayScreen instance.
        /// </summary>
        static AnimController[] staticTrapAnim = new AnimController[4];
        static AnimController[] dynamicTrapAnim = new AnimController[4];

        // For the backgorund etc. stuff
        Texture2D dummyTexture;
        Rectangle dummyRectangle;
        Color colori;

        // For the player and the HUD
        static Texture2D soulCount;
        Texture2D background;
        Texture2D foreground;
        static Ball ball;
        /// <summary>
        /// Point the ball steers toward, rebuilt from the arrow keys each frame in HandleInput.
        /// </summary>
        Vector2 playerTarget;
        static Texture2D arrow;

        // For the sprites
        static Sprite sprite;

        // For the enemies
        public static int levelState = 0;
        /// <summary>
        /// currSouls starts at zero and remSouls at the map's Souls value; spawners run only while
        /// remSouls is above zero, the HUD shows their sum, and a soul level clears when both are
        /// zero.
        /// </summary>
        public static int currSouls = 0;
        public static int remSouls = 0;
        /// <summary>
        /// Seconds left on the level clock, loaded from the map's Time property; it keeps falling
        /// below zero once the ball is dead.
        /// </summary>
        static float timer;

        Color[] clearColors = {Color.CornflowerBlue, Color.Black, Color.Red};

        int clearColorIndex = 1;

        static int areaSizeX = 100;
        static int areaSizeY = 100;
        
        /// <summary>
        /// Number of the map that LoadLevel reads; it is public and static and is read on every
        /// LoadLevel.
        /// </summary>
        public static int levelToLoad = 1;

        string[][] bStory;

        /// <summary>
        /// Names of the loaded background and foreground, compared in LoadLevel to skip reloading
        /// the same texture.
        /// </summary>
        string oldBG = "";
        string oldFG = "";

        /// <summary>
        /// One grid per dynamic trap pattern layer, with 1 marking a trap cell.
        /// </summary>
        List<int[,]> patterns;
        /// <summary>
        /// Grid indexed [x, y], with 1 for wall tiles and 0 otherwise, sized from the map's first
        /// layer; Draw and the boss sweep take their bounds from its dimensions.
        /// </summary>
        public static int[,] walls;
        TileLayer collLayer;

        /// <summary>
        /// Seconds of play since the level was loaded or reset.
        /// </summary>
        public static float TotalGameTime;

        int state = 1;

        /// <summary>
        /// World size in pixels; LoadLevel overwrites it with 64 times the map's tile count.
        /// </summary>
        static int areaWidth = 6400;
        static int areaHeight = 6400;

        /// <summary>
        /// Seconds until the next dynamic trap placement; on boss levels it also spaces the sweep
        /// placements 0.5 s apart.
        /// </summary>
        float trapTimer = 1.0f;
        bool staticTrapsOn, dynamicTrapsOn;
        int[] dTrapStates = new int[4];  // 0 = off, 1 = charge, 2 = on
        float dSpawnIntervalMin, dSpawnIntervalMax;
        /// <summary>
        /// Column offset of the boss trap sweep, starting at -2 and advanced once per placed pair.
        /// </summary>
        int trapPhase = -2;

        /// <summary>
        /// Set when the loaded map has story entries, so the next level start shows them once.
        /// </summary>
        bool firstTime;
        bool saved;

        /// <summary>
        /// Static, so the shared sprites load once for the process, not once per screen instance.
        /// </summary>
        static bool spritesLoaded = false;
        /// <summary>
        /// False means the next Update runs the level start sequence instead of gameplay.
        /// </summary>
        public static bool started = false;

        /// <summary>
        /// Once set, the HUD is no longer drawn.
        /// </summary>
        bool levelEnded;

        bool up = true;
        #endregion

        #region Properties
        public static float Timer { get { return timer; } }
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(ScreenManager screenManager)
            : base(screenManager)
        {
            // Transition times drive the screen manager's fade in and out; Tools.rnd, seeded here,
            // is used later to pick trap patterns and spawn delays.
            TransitionOnTime = TimeSpan.FromSeconds(1.6);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            graphics = screenManager.Graphics;

            Tools.SetRandomSeed();

            EnabledGestures = GestureType.FreeDrag;
        }

        public override void Activate(bool instancePreserved)
        {
            // Setup runs only for a fresh instance. Initialize must come before LoadContent
            // because it sets viewport, which LoadContent passes to the camera.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                Initialize();
                LoadContent();

                // Resetting the elapsed time keeps the loading time from arriving as one long
                // first frame, which Update would otherwise subtract from the level clock.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public static int AreaWidth { get { return areaWidth; } set { areaWidth = value; } }
        public static int AreaHeight { get { return areaHeight; } set { areaHeight = value; } }

        /// <summary>
        /// Sets up the camera, a 1x1 white texture and empty enemy lists before any map is loaded.
        /// </summary>
        protected void Initialize()
        {
            graphics = ScreenManager.Graphics;
            viewport = ScreenManager.GraphicsDevice.Viewport;

            Camera.Initialize(viewport);

            Camera.WorldRect = new Rectangle(0, 0, areaWidth, areaHeight);
            Camera.Viewport = new Rectangle(0, 0, screenWidth, screenHeight);

            

            sprite = new Sprite("AnimPlayer", content, graphics.GraphicsDevice);
            playerTarget = new Vector2(640, 360);

            dummyRectangle = new Rectangle(0, 0, 64, 64);
            colori = Color.White;
            // A one-pixel white texture can be stretched into any solid rectangle; Draw passes it
            // to the HP bars and the boss drawing.
            dummyTexture = new Texture2D(graphics.GraphicsDevice, 1, 1);
            dummyTexture.SetData(new Color[] { Color.White });

            // Five empty lists are appended here; LoadLevel then replaces Objects.enemyObjects
            // with a fresh set of six, matching the indexes 0 to 5 passed to AddNewObject.
            for (int i = 0; i < 5; i++)
            {
                Objects.enemyObjects.Add(new List<Enemy>());
            }

            EnemyEffectValues.SetValues();
        }
        /// <summary>
        /// Restarts the current map without reloading it. Trap timers, soul counts, the clock, the
        /// player and all enemies, spawners and the boss are rebuilt from the map in memory.
        /// Clearing started makes the next Update replay the countdown.
        /// </summary>
        public void ResetLevel()
        {
            if (staticTrapsOn || dynamicTrapsOn)
            {
                // The fourth '/'-separated field of each of s1 to s4 is that slot's start offset
                // in milliseconds; dividing by 1000f gives seconds, so 1500 becomes 1.5.
                float[] startOffs = new float[4];

                for (int i = 0; i < 4; i++)
                {
                    startOffs[i] = Convert.ToInt32(map.Properties["s" + (i + 1).ToString()].RawValue.Split('/')[3]) / 1000f;
                }
                    
                Tile.ResetTraps(startOffs, collLayer.Width, collLayer.Height);

                // Restarting at -2 makes the boss sweep begin again at column -2 and at its
                // mirror, width + 1.
                trapPhase = -2;
            }

            currSouls = 0;
            remSouls = Convert.ToInt32(map.Properties["Souls"].RawValue);

            ball.Reset();
            timer = Convert.ToInt32(map.Properties["Time"].RawValue);
            // New lists drop every enemy from the previous attempt; there are six, one for each
            // object index from 0 to 5 used below.
            Objects.enemyObjects = new List<List<Enemy>>();

            for (int i = 0; i < 6; i++)
            {
                Objects.enemyObjects.Add(new List<Enemy>());
            }

            Objects.spawnerObjects = new List<Spawner>();
            Objects.boss = null;

            // All eight trap animations return to their off state, so no charge or firing
            // animation carries over from the previous attempt.
            for (int i = 0; i < 4; i++)
            {
                staticTrapAnim[i].StartAnimation("StaticOff", false, false, false);
                dynamicTrapAnim[i].StartAnimation("DynamicOff", false, false, false);
            }

            bool isBossLevel = false;

            // Each object's Type chooses what to create at the top-left corner of its bounds, and
            // any other type is ignored. The indexes passed to AddNewObject are 0 OutSoul, 1
            // InSoul, 2 DerpSoul, 3 GuardSoul, 4 ExploSoul and 5 Grabber.
            MapObjectLayer layer = map.GetLayer("Objects") as MapObjectLayer;
            for (int i = 0; i < layer.Objects.Count; i++)
            {
                switch (layer.Objects[i].Type)
                {
                    case "Player":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            ball.Pos = new Vector2(p.X, p.Y);
                            break;
                        }

                    case "OutSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(0, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "InSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(1, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "DerpSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(2, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "GuardSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(3, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "ExploSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(4, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "FinalBoss":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.CreateFinalBoss(new Vector2(p.X, p.Y));
                            isBossLevel = true;
                            break;
                        }

                    case "Grabber":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(5, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "Spawner":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            // phaseCount gives the number of rows, and each sEventsN property
                            // holds the nine '/'-separated integers of row N-1. With phaseCount 2,
                            // sEvents1 and sEvents2 fill sEvents[0,*] and sEvents[1,*]. A property
                            // with fewer than nine fields makes fields[j] throw.
                            int phases = Convert.ToInt32(layer.Objects[i].Properties["phaseCount"].RawValue);
                            int[,] sEvents = new int[phases, 9];

                            for (int k = 0; k < phases; k++)
                            {
                                string[] fields = layer.Objects[i].Properties["sEvents" + (k + 1)].RawValue.Split('/');

                                for (int j = 0; j < 9; j++)
                                {
                                    sEvents[k, j] = Convert.ToInt32(fields[j]);
                                }
                            }

                            Objects.spawnerObjects.Add(new Spawner(new Rectangle(p.X, p.Y, p.Width, p.Height), sEvents));
                            break;
                        }
                }
            }

            // isBossLevel is set only inside the loop, so the ball learns here whether a FinalBoss
            // object was present.
            ball.BossStage = isBossLevel;
            
            // A zero trapTimer makes the first trap update place a trap at once, because one
            // frame's subtraction makes it negative.
            trapTimer = 0;
            TotalGameTime = 0;

            AudioPlayer.PlayMusic(true);
            started = false;

            levelEnded = false;

            // The camera is centred on the new player position before the fade screen is added
            // over the switch.
            Camera.Update(ball.Pos);
            ScreenManager.AddScreen(new FadeScreen(screenManager, 1f, 0.1f));
        }

        /// <summary>
        /// Loads the current level. 
        /// </summary>
        /// 
        protected void LoadLevel()
        {
            // Level numbers below 10 get a leading zero, so level 3 loads "maps/level_03" and
            // level 12 loads "maps/level_12".
            if (levelToLoad < 10)
            {
                map = content.Load<Map>("maps/level_0" + levelToLoad);
            }
            else
            {
                map = content.Load<Map>("maps/level_" + levelToLoad);
            }

            // The wall grid and Tile.trapType take their size from the first map layer and are
            // indexed [x, y]. The Collisions layer is read with the same bounds.
            walls = new int[map.Layers[0].Width, map.Layers[0].Height];
            Tile.trapType = new int[walls.GetLength(0), walls.GetLength(1)];

            collLayer = map.GetLayer("Collisions") as TileLayer;
            for (int i = 0; i < walls.GetLength(0); i++)
            {
                for (int j = 0; j < walls.GetLength(1); j++)
                {
                    // Empty tiles and tiles whose Type is anything but "1" count as open floor.
                    if (collLayer.Tiles[i, j] != null)
                    {
                        if (collLayer.Tiles[i, j].Properties["Type"].RawValue == "1")
                        {
                            walls[i, j] = 1;
                        }
                        else
                        {
                            walls[i, j] = 0;
                        }
                    }
                    else
                    {
                        walls[i, j] = 0;
                    }
                }
            }
            // Song, Background, Foreground, StaticTraps, DynamicTraps, StoryCount, Souls and Time
            // are read unconditionally, so every map has to define them.
            AudioPlayer.LoadMusic(map.Properties["Song"].RawValue, content);
            AudioPlayer.PlayCrowdApplause(false);
            
            string textureName = map.Properties["Background"].RawValue;
            // A texture is reloaded only when its name differs from the one last loaded, so
            // consecutive levels that share an image keep the existing texture. The background
            // goes through the JPG loader and the foreground through the plain one.
            if (oldBG != textureName)
            {
                oldBG = textureName;
                background = Tools.LoadTextureStreamJPG(graphics.GraphicsDevice, "textures/" + textureName);
            }

            textureName = map.Properties["Foreground"].RawValue;
            if (oldFG != textureName)
            {
                oldFG = textureName;
                foreground = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/" + textureName);
            }
            
            // Each of s1 to s4 holds four '/'-separated millisecond values for one static trap
            // slot. Fields 0 to 3 become startChargeOn, startOn, start and offset in seconds, so a
            // first field of 2000 gives 2.0.
            if (map.Properties["StaticTraps"].RawValue == "true")
            {
                staticTrapsOn = true;

                string[] s1 = map.Properties["s1"].RawValue.Split('/');
                string[] s2 = map.Properties["s2"].RawValue.Split('/');
                string[] s3 = map.Properties["s3"].RawValue.Split('/');
                string[] s4 = map.Properties["s4"].RawValue.Split('/');

                float[] startChargeOn = {Convert.ToInt32(s1[0]) / 1000f,
                                         Convert.ToInt32(s2[0]) / 1000f,
                                         Convert.ToInt32(s3[0]) / 1000f,
                                         Convert.ToInt32(s4[0]) / 1000f};

                float[] startOn = {Convert.ToInt32(s1[1]) / 1000f,
                                   Convert.ToInt32(s2[1]) / 1000f,
                                   Convert.ToInt32(s3[1]) / 1000f,
                                   Convert.ToInt32(s4[1]) / 1000f};

                float[] start = {Convert.ToInt32(s1[2]) / 1000f,
                                 Convert.ToInt32(s2[2]) / 1000f,
                                 Convert.ToInt32(s3[2]) / 1000f,
                                 Convert.ToInt32(s4[2]) / 1000f};

                float[] offset = {Convert.ToInt32(s1[3]) / 1000f,
                                  Convert.ToInt32(s2[3]) / 1000f,
                                  Convert.ToInt32(s3[3]) / 1000f,
                                  Convert.ToInt32(s4[3]) / 1000f};

                Tile.SetStatics(startChargeOn, startOn, start, offset);
            }
            else
            {
                staticTrapsOn = false;
            }

            // Trap animations are reset whether or not the map has traps, so none keeps a state
            // from the previous map.
            for (int i = 0; i < 4; i++)
            {
                staticTrapAnim[i].StartAnimation("StaticOff", false, false, false);
                dynamicTrapAnim[i].StartAnimation("DynamicOff", false, false, false);
            }

            // patterns is rebuilt on every load and stays empty without dynamic traps.
            // UpdateBossTraps reads patterns[0] and patterns[1], so a boss level needs
            // DynamicTraps set to "true" and at least two pattern layers.
            patterns = new List<int[,]>();
            if (map.Properties["DynamicTraps"].RawValue == "true")
            {
                dynamicTrapsOn = true;

                int patCount = Convert.ToInt32(map.Properties["patternCount"].RawValue);

                // Spawn interval bounds are given in milliseconds and stored in seconds;
                // UpdateTraps picks each placement delay between them.
                dSpawnIntervalMin = Convert.ToInt32(map.Properties["dSpawnIntervalMin"].RawValue) / 1000f;
                dSpawnIntervalMax = Convert.ToInt32(map.Properties["dSpawnIntervalMax"].RawValue) / 1000f;

                // Pattern layers are named Pattern1 to PatternN. Each copies the SizeX by SizeY
                // region starting at tile [0, 0], marking tiles of Type "2" as 1 and everything
                // else as 0.
                for (int i = 0; i < patCount; i++)
                {
                    TileLayer pat = map.GetLayer("Pattern" + (i + 1).ToString()) as TileLayer;

                    patterns.Add(new int[Convert.ToInt32(pat.Properties["SizeX"].RawValue), 
                                         Convert.ToInt32(pat.Properties["SizeY"].RawValue)]);
        
                    for (int j = 0; j < patterns[i].GetLength(0); j++)
                    {
                        for (int k = 0; k < patterns[i].GetLength(1); k++)
                        {
                            if (pat.Tiles[j, k] != null)
                            {
                                if (pat.Tiles[j, k].Properties["Type"].RawValue == "2")
                                {
                                    patterns[i][j, k] = 1;
                                }
                                else
                                {
                                    patterns[i][j, k] = 0;
                                }
                            }
                            else
                            {
                                patterns[i][j, k] = 0;
                            }
                        }
                    }
                }

                // Both dynamic trap durations are milliseconds in the map and seconds in
                // Tile.SetDynamics.
                float chargeToOn = Convert.ToInt32(map.Properties["dChrgToOn"].RawValue) / 1000f;
                float onTime = Convert.ToInt32(map.Properties["dOnToOff"].RawValue) / 1000f;

                Tile.SetDynamics(onTime, chargeToOn);
            }
            else
            {
                dynamicTrapsOn = false;
            }

            // Each StoryN property is split on '/' into the parts handed to StoryScreen. With
            // StoryCount 0, bStory and firstTime keep their earlier values.
            int storyCount = Convert.ToInt32(map.Properties["StoryCount"].RawValue);

            if (storyCount > 0)
            {
                bStory = new string[storyCount][];
                firstTime = true;

                for (int i = 0; i < storyCount; i++)
                {
                    bStory[i] = map.Properties["Story" + (i + 1).ToString()].RawValue.Split('/');
                }
            }
                    
            // World size follows from the tile grid at 64 pixels per tile, so a 100 by 50 map
            // gives 6400 by 3200.
            areaWidth = tileSize * walls.GetLength(0);
            areaHeight = tileSize * walls.GetLength(1);

            Camera.WorldRect = new Rectangle(0, 0, areaWidth, areaHeight);

            // From here the method repeats ResetLevel's setup of souls, clock, ball, enemies,
            // spawners and boss for the newly loaded map.
            currSouls = 0;
            remSouls = Convert.ToInt32(map.Properties["Souls"].RawValue);

            ball.Reset();
            timer = Convert.ToInt32(map.Properties["Time"].RawValue);
            Objects.enemyObjects = new List<List<Enemy>>();

            for (int i = 0; i < 6; i++)
            {
                Objects.enemyObjects.Add(new List<Enemy>());
            }

            Objects.spawnerObjects = new List<Spawner>();
            Objects.boss = null;

            bool isBossLevel = false;

            MapObjectLayer layer = map.GetLayer("Objects") as MapObjectLayer;
            for (int i = 0; i < layer.Objects.Count; i++)
            {
                switch (layer.Objects[i].Type)
                {
                    case "Player":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            ball.Pos = new Vector2(p.X, p.Y);
                            break;
                        }

                    case "OutSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(0, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "InSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(1, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "DerpSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(2, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "GuardSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(3, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "ExploSoul":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(4, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "Grabber":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.AddNewObject(5, new Vector2(p.X, p.Y), false);
                            break;
                        }

                    case "FinalBoss":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            Objects.CreateFinalBoss(new Vector2(p.X, p.Y));
                            isBossLevel = true;
                            break;
                        }

                    case "Spawner":
                        {
                            Rectangle p = layer.Objects[i].Bounds;
                            int phases = Convert.ToInt32(layer.Objects[i].Properties["phaseCount"].RawValue);
                            int[,] sEvents = new int[phases, 9];

                            for (int k = 0; k < phases; k++)
                            {
                                string[] fields = layer.Objects[i].Properties["sEvents" + (k + 1)].RawValue.Split('/');

                                for (int j = 0; j < 9; j++)
                                {
                                    sEvents[k, j] = Convert.ToInt32(fields[j]);
                                }
                            }

                            Objects.spawnerObjects.Add(new Spawner(new Rectangle(p.X, p.Y, p.Width, p.Height), sEvents));
                            break;
                        }
                }
            }

            ball.BossStage = isBossLevel;

            trapTimer = 0;
            TotalGameTime = 0;

            AudioPlayer.PlayMusic(true);
            started = false;

            levelEnded = false;

            // The fade screen is added over the switch; started is false, so the next Update adds
            // the countdown and centres the camera.
            screenManager.AddScreen(new FadeScreen(screenManager, 1f, 0.1f));
        }
        /// <summary>
        /// Loads the textures and sprites shared by all levels and hands each enemy class its
        /// sprite through a static setter. The sprite field is reused as a temporary, so afterwards
        /// it holds the trap sprite.
        /// </summary>
        private void LoadSprites()
        {
            arrow = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/arrow");

            sprite = new Sprite("AnimPlayer", content, graphics.GraphicsDevice);
            // The single Ball is created here and reused by every level through Reset, because
            // this method runs only once while spritesLoaded stays set.
            ball = new Ball(new Vector2(0, 0), 32f, sprite);

            soulCount = Tools.LoadTextureStream(graphics.GraphicsDevice, "textures/Ghost-symbol");

            sprite = new Sprite("AnimSpawn", content, graphics.GraphicsDevice);
            Enemy.SetSpawnSprite(sprite);

            sprite = new Sprite("AnimOutSoul", content, graphics.GraphicsDevice);
            OutSoul.SetSprite(sprite);
            sprite = new Sprite("AnimInSoul", content, graphics.GraphicsDevice);
            InSoul.SetSprite(sprite);
            sprite = new Sprite("AnimDerpSoul", content, graphics.GraphicsDevice);
            DerpSoul.SetSprite(sprite);
            sprite = new Sprite("AnimGuardSoul", content, graphics.GraphicsDevice);
            GuardSoul.SetSprite(sprite);
            sprite = new Sprite("AnimExploSoul", content, graphics.GraphicsDevice);
            ExploSoul.SetSprite(sprite);
            sprite = new Sprite("AnimFireBall", content, graphics.GraphicsDevice);
            ExploSlices.SetSprite(sprite);
            sprite = new Sprite("AnimGrabber", content, graphics.GraphicsDevice);
            Grabber.SetSprite(sprite);
            sprite = new Sprite("AnimBoss", content, graphics.GraphicsDevice);
            FinalBoss.SetSprite(sprite);
            FinalBoss.SetShockWaveTexture("shockWave", content, graphics.GraphicsDevice);

            // All eight trap controllers play from the one trap sprite: four follow static trap
            // states and four follow dynamic ones, one per slot.
            sprite = new Sprite("AnimTrap", content, graphics.GraphicsDevice);
            for (int i = 0; i < 4; i++)
            {
                staticTrapAnim[i] = new AnimController(sprite, 30);
                dynamicTrapAnim[i] = new AnimController(sprite, 30);
            }
        }

        /// <summary>
        /// Loads graphics content for this screen. 
        /// </summary>
        protected void LoadContent()
        {
            // A second GameplayScreen skips this block and keeps using the static sprites, ball
            // and trap controllers from the first.
            if (!spritesLoaded)
            {
                spritesLoaded = true;
                LoadSprites();
            }

            Font = content.Load<SpriteFont>("Font");

            // LoadLevel uses ball and the trap controllers, so it has to run after LoadSprites.
            LoadLevel();

            // The camera is set up again after LoadLevel so its world bounds match the new map's
            // tile grid.
            Camera.Initialize(viewport);
            Camera.WorldRect = new Rectangle(0, 0, walls.GetLength(0) * tileSize, walls.GetLength(1) * tileSize);
            Camera.Viewport = new Rectangle(0, 0, screenWidth, screenHeight);
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        protected void UnloadContent()
        {
        }

        #endregion
        /// <summary>
        /// Returns true only on the frame Escape goes down, by comparing the current and previous
        /// keyboard states, so holding the key fires once.
        /// </summary>
        private bool Quit()
        {
            if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Escape) &&
                ScreenManager.Input.prevKeyboard.IsKeyUp(Keys.Escape))
            {
                return true;
            }

            return false;
        }

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                               bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Level start sequence: it runs on the first Update after a load or reset and uses up
            // that frame. It adds the countdown, adds the story screen once if one is pending, and
            // parks the trap animations.
            if (!started)
            {
                Camera.Update(ball.Pos);
                screenManager.AddScreen(new CountdownScreen(screenManager));
                if (firstTime)
                {
                    screenManager.AddScreen(new StoryScreen(screenManager, bStory));
                    firstTime = false;
                }
               for (int i = 0; i < 4; i++)
                {
                    staticTrapAnim[i].StartAnimation("StaticOff", false, false, false);
                    dynamicTrapAnim[i].StartAnimation("StaticOff", false, false, false);
                }

                // On boss levels the first dynamic slot is switched to GoOff.
                if (Objects.boss != null)
                {
                    dynamicTrapAnim[0].StartAnimation("GoOff", false, false, false);
                }

                // Forcing dStateChanged makes the next dynamic or boss trap update refresh every
                // tile and resync the animations.
                Tile.dStateChanged = true;

                started = true;
                return;
            }
            // The clock, input and all actors stop while the screen is not active.
            if (IsActive)
            {
                // Each levelState request ends the frame: 1 rebuilds the current level and 2 loads
                // the map numbered levelToLoad. The value is cleared afterwards.
                if (levelState == 1)
                {
                    ResetLevel();

                    levelState = 0;
                    return;
                }
                else if (levelState == 2)
                {
                    LoadLevel();

                    levelState = 0;
                    return;
                }
                if (ScreenManager.Input.GetQuit())
                {
                    screenManager.AddScreen(new PauseScreen(screenManager, false));
                }

                // TimeSpan ticks are 100 ns, so dividing by 10^7 gives seconds; a 60 Hz frame of
                // 166667 ticks gives about 0.0167.
                float deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000.0f;

                // When the frame is longer than the time left, the clock is clamped to zero and
                // the living ball is killed; with timer 0.01 and delta 0.0167 the ball dies this
                // frame. Once the ball is dead this branch no longer fires.
                if (deltaTime > timer && ball.IsAlive)
                {
                    deltaTime = timer;
                    timer = 0.0f;
                    ball.Kill();
                    return;
                }
                timer -= deltaTime;

                TotalGameTime += deltaTime;
                
                // CheckDeath is consulted only once the ball is dead, and until it returns true
                // the normal update keeps running. FailScreen is told whether the clock had run
                // out, meaning timer at or below zero.
                if (!ball.IsAlive && ball.CheckDeath())
                {
                    levelEnded = true;
                    screenManager.AddScreen(new FailScreen(screenManager, timer <= 0), null);
                }
                else
                {
                    HandleInput(deltaTime);

                    Objects.UpdateEnemyObjects(deltaTime, ball.Pos, ball.radius, ball);
                    if (Objects.boss != null)
                    {
                        Objects.UpdateFinalBoss(deltaTime, ball.Pos, ball.radius, ball);
                    }
                    // Spawners run only while remSouls is positive and fewer than maxSouls (40)
                    // souls are active, so at 40 active souls spawning pauses until the count
                    // drops.
                    if (remSouls > 0 && currSouls < maxSouls)
                    {
                        Objects.UpdateSpawners(deltaTime, ball.Pos, ball.radius);
                    }

                    // Enemy contact is skipped during graceMode and after death; grabber contact
                    // is checked in every case.
                    if (!ball.graceMode && ball.IsAlive)
                    {
                        Objects.CheckPlayerColl(ball.Pos, ball.radius, ball);
                    }
                    Objects.CheckPlayerCollGrabber(ball);

                    Camera.Update(ball.Pos);

                    // Normal levels update static and dynamic traps. Boss levels run the trap
                    // sweep only while the boss reports dangerZone, and otherwise the traps stay
                    // frozen.
                    if (Objects.boss == null)
                    {
                        UpdateTraps(deltaTime);
                    }
                    else if (Objects.boss.dangerZone)
                    {
                        UpdateBossTraps(deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Boss-level traps: advances the dynamic timers with the boss rules, refreshes tiles when
        /// a slot changes state, keeps each slot's animation in step, sweeps trap pairs in from
        /// both side edges along the middle row, and damages the ball on contact.
        /// </summary>
        private void UpdateBossTraps(float deltaTime)
        {
            Tile.dUpdateBoss(deltaTime);

            // Tiles are refreshed only on a state change, and dTrapStates is re-read at the same
            // time, so between changes the per-frame loop below works from the cached states.
            if (Tile.dStateChanged)
            {
                for (int i = 0; i < collLayer.Width; i++)
                {
                    for (int j = 0; j < collLayer.Height; j++)
                    {
                        collLayer.Tiles[i, j].UpdateBoss(i, j);
                    }
                }

                Tile.dStateChanged = false;
                dTrapStates = Tile.DTrapStates();

                for (int i = 0; i < 4; i++)
                {
                    switch (dTrapStates[i])
                    {
                        case 0:
                            {
                                if (dynamicTrapAnim[i].GetAnimationName() != "DynamicOff")
                                {
                                    dynamicTrapAnim[i].StartAnimation("DynamicOff", false, false, false);
                                }
                                break;
                            }

                        // State 1 starts TrapIN unless TrapIN or Charge is already playing, so the
                        // intro is not restarted and a running charge is not cut off.
                        case 1:
                            {
                                if (dynamicTrapAnim[i].GetAnimationName() != "TrapIN" &&
                                    dynamicTrapAnim[i].GetAnimationName() != "Charge")
                                {
                                    dynamicTrapAnim[i].StartAnimation("TrapIN", false, true, false);
                                }
                                break;
                            }

                        case 2:
                            {
                                if (dynamicTrapAnim[i].GetAnimationName() != "GoOff")
                                {
                                    dynamicTrapAnim[i].StartAnimation("GoOff", false, false, false);
                                }
                                break;
                            }

                        default:
                            break;
                    }
                }
            }

            // While charging, the Charge animation is scrubbed by time rather than played: frame =
            // (DIntervals[1] - DTimer[i]) / (DIntervals[1] - DIntervals[0]), so intervals 1 and 3
            // with a timer of 2 give 0.5. Until Charge starts, TrapIN plays normally and hands
            // over to Charge when it ends.
            for (int i = 0; i < 4; i++)
            {
                if (dTrapStates[i] == 1)
                {
                    if (dynamicTrapAnim[i].GetAnimationName() == "Charge")
                    {
                        float frame = ((Tile.DIntervals[1] - Tile.DTimer[i]) /
                            (Tile.DIntervals[1] - Tile.DIntervals[0]));

                        dynamicTrapAnim[i].SetFrame(frame);
                    }
                    else
                    {
                        dynamicTrapAnim[i].Update(deltaTime);

                        if (dynamicTrapAnim[i].AnimationHasEnded())
                        {
                            dynamicTrapAnim[i].StartAnimation("Charge", false, false);
                        }
                    }
                }
                else
                {
                    dynamicTrapAnim[i].Update(deltaTime);
                }
            }
            // After each placement trapTimer is 0.5 s and trapPhase runs from -2 to 5, so at most
            // eight pairs are placed. Only slots 1 to 3 are searched. The first free slot i gets
            // trap id i + 1 and two patterns on the middle row, one at column trapPhase and one at
            // width - 1 - trapPhase; with width 20, phase 0 uses columns 0 and 19.
            trapTimer -= deltaTime;
            if (trapTimer < 0.0f && trapPhase < 6)
            {
                // A local with fresh states, shadowing the cached field.
                int[] dTrapStates = Tile.DTrapStates();

                for (int i = 1; i < 4; i++)
                {
                    if (dTrapStates[i] == 0)
                    {
                        Tile.SetTrap(i + 1, trapPhase, walls.GetLength(1) / 2, patterns[0], collLayer);
                        Tile.SetTrap(i + 1, walls.GetLength(0) - 1 - trapPhase, walls.GetLength(1) / 2, patterns[1], collLayer);
                        trapTimer = 0.5f;

                        dynamicTrapAnim[i].StartAnimation("TrapIN", false, true, false);

                        // Setting i to 4 ends the search after one placement; if no slot is free,
                        // trapTimer stays negative and the next frame tries again.
                        i = 4;
                        trapPhase++;
                    }
                }
            }

            // Each update in which CheckTrapColl reports contact calls BeDamage(30).
            if (ball.CheckTrapColl(collLayer))
            {
                ball.BeDamage(30);
            }
        }
        /// <summary>
        /// Normal-level traps: static slots follow the timers configured from s1 to s4, and dynamic
        /// slots are dropped at the player's tile at random intervals. Both drive their four
        /// animation controllers before contact damage is checked.
        /// </summary>
        private void UpdateTraps(float deltaTime)
        {
            if (staticTrapsOn)
            {
                Tile.sUpdate(deltaTime);

                int[] sTrapStates = Tile.STrapState();

                // States are read every frame, but animations restart only on a change: 0 shows
                // StaticOff, 1 shows Charge unless already charging, and 2 shows GoOff.
                if (Tile.sStateChanged)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        switch (sTrapStates[i])
                        {
                            case 0:
                                {
                                    if (staticTrapAnim[i].GetAnimationName() != "StaticOff")
                                    {
                                        staticTrapAnim[i].StartAnimation("StaticOff", false, false, false);
                                    }
                                    break;
                                }

                            case 1:
                                {
                                    if (staticTrapAnim[i].GetAnimationName() != "Charge")
                                    {
                                        staticTrapAnim[i].StartAnimation("Charge", false, true, false);
                                    }
                                    break;
                                }

                            case 2:
                                {
                                    if (staticTrapAnim[i].GetAnimationName() != "GoOff")
                                    {
                                        staticTrapAnim[i].StartAnimation("GoOff", false, false, false);
                                    }
                                    break;
                                }

                            default:
                                break;
                        }
                    }

                    Tile.sStateChanged = false;
                }

                // During a charge the frame is set from the timer as (SIntervals[i,2] - STimer[i])
                // / (SIntervals[i,2] - SIntervals[i,1]); the denominator is the gap between the
                // slot's second and third interval values. Other states play their animation
                // normally.
                for (int i = 0; i < 4; i++)
                {
                    if (sTrapStates[i] == 1)
                    {
                        if (staticTrapAnim[i].GetAnimationName() == "Charge")
                        {
                            float frame = ((Tile.SIntervals[i, 2] - Tile.STimer[i] - 0.0f) /
                                (Tile.SIntervals[i, 2] - Tile.SIntervals[i, 1] - 0.0f));

                            staticTrapAnim[i].SetFrame(frame);

                        }
                        else
                        {
                            staticTrapAnim[i].Update(deltaTime);
                            if (staticTrapAnim[i].AnimationHasEnded())
                            {
                                staticTrapAnim[i].StartAnimation("Charge", false, false);
                            }
                        }
                    }
                    else
                    {
                        staticTrapAnim[i].Update(deltaTime);
                    }
                }
            }

            if (dynamicTrapsOn)
            {
                Tile.dUpdate(deltaTime);

                // As in the boss version, tiles and animations are resynced only when Tile reports
                // a state change.
                if (Tile.dStateChanged)
                {
                    for (int i = 0; i < collLayer.Width; i++)
                    {
                        for (int j = 0; j < collLayer.Height; j++)
                        {
                            collLayer.Tiles[i, j].Update(i, j);
                        }
                    }

                    Tile.dStateChanged = false;
                    dTrapStates = Tile.DTrapStates();

                    for (int i = 0; i < 4; i++)
                    {
                        switch (dTrapStates[i])
                        {
                            case 0:
                                {
                                    if (dynamicTrapAnim[i].GetAnimationName() != "DynamicOff")
                                    {
                                        dynamicTrapAnim[i].StartAnimation("DynamicOff", false, false, false);
                                    }
                                    break;
                                }

                            case 1:
                                {
                                    if (dynamicTrapAnim[i].GetAnimationName() != "TrapIN" &&
                                        dynamicTrapAnim[i].GetAnimationName() != "Charge")
                                    {
                                        dynamicTrapAnim[i].StartAnimation("TrapIN", false, true, false);
                                    }
                                    break;
                                }

                            case 2:
                                {
                                    if (dynamicTrapAnim[i].GetAnimationName() != "GoOff")
                                    {
                                        dynamicTrapAnim[i].StartAnimation("GoOff", false, false, false);
                                    }
                                    break;
                                }

                            default:
                                break;
                        }
                    }
                }

                // The same charge scrubbing as in UpdateBossTraps, from Tile.DIntervals and
                // Tile.DTimer.
                for (int i = 0; i < 4; i++)
                {
                    if (dTrapStates[i] == 1)
                    {
                        if (dynamicTrapAnim[i].GetAnimationName() == "Charge")
                        {
                            float frame = ((Tile.DIntervals[1] - Tile.DTimer[i]) /
                                (Tile.DIntervals[1] - Tile.DIntervals[0]));

                            dynamicTrapAnim[i].SetFrame(frame);
                        }
                        else
                        {
                            dynamicTrapAnim[i].Update(deltaTime);

                            if (dynamicTrapAnim[i].AnimationHasEnded())
                            {
                                dynamicTrapAnim[i].StartAnimation("Charge", false, false);
                            }
                        }
                    }
                    else
                    {
                        dynamicTrapAnim[i].Update(deltaTime);
                    }
                }

                // When the delay runs out, the first free of the four slots gets trap id i + 1 at
                // the player's tile, so a ball at (200, 130) uses tile (3, 2). The pattern is
                // random among those loaded. The next delay is min + r * (max - min) with r from
                // 0.00 to 0.99, so min 2, max 4 and a roll of 50 give 3 s. If every slot is busy,
                // placement is retried each frame.
                trapTimer -= deltaTime;
                if (trapTimer < 0.0f)
                {
                    int[] dTrapStates = Tile.DTrapStates();

                    for (int i = 0; i < 4; i++)
                    {
                        if (dTrapStates[i] == 0)
                        {
                            Tile.SetTrap(i + 1, (int)ball.Pos.X / tileSize, (int)ball.Pos.Y/tileSize,
                                patterns[Tools.rnd.Next(0, patterns.Count)], collLayer);

                            trapTimer = (Tools.rnd.Next(100)/100f) * 
                                (dSpawnIntervalMax - dSpawnIntervalMin) + dSpawnIntervalMin;

                            dynamicTrapAnim[i].StartAnimation("TrapIN", false, true, false);

                            i = 4;
                        }
                    }
                }
            }

            if (ball.CheckTrapColl(collLayer))
            {
                ball.BeDamage(30);
            }
        }

        /// <summary>
        /// Lets the game respond to player input.
        /// </summary>
        private void HandleInput(float deltaTime)
        {
            // A fresh Escape press skips this frame's movement and the level-clear check.
            if (Quit())
            {
                return;
            }

            #region NotMobile

            // Arrow keys build a direction with each axis in -1..1, and opposite keys cancel. The
            // target is 100 pixels per axis from the ball, so Left and Up give ball.Pos + (-100,
            // -100). Any held arrow sets autoShoot.
            Vector2 accel = Vector2.Zero;
            bool autoShoot = false;

            // Otetaan keyboard-komennot vastaan jos ollaan pc:ssä
            if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Left))
            {
                accel.X--;
                autoShoot = true;
            }
            if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Right))
            {
                accel.X++;
                autoShoot = true;
            }
            if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Up))
            {
                accel.Y--;
                autoShoot = true;
            }
            if (ScreenManager.Input.keyboard.IsKeyDown(Keys.Down))
            {
                accel.Y++;
                autoShoot = true;
            }

            playerTarget = ball.Pos + accel * 100;

            ball.Update(deltaTime, playerTarget, autoShoot);
            #endregion

            
            // Boss levels clear only when the boss reports IsFullyDestroyed, and soul levels clear
            // when currSouls and remSouls are both zero. isBoss is therefore true in the first
            // branch and false in the second, and LevelClearScreen receives the score and the time
            // left.
            if (Objects.boss != null)
            {
                if (Objects.boss.IsFullyDestroyed)
                {
                    levelEnded = true;
                    bool isBoss = (Objects.boss != null);
                    screenManager.AddScreen(new LevelClearScreen(screenManager, ball.Score, timer, isBoss), null);
                }
                
            }
            else if (currSouls == 0 && remSouls == 0)
            {
                levelEnded = true;
                bool isBoss = (Objects.boss != null);
                screenManager.AddScreen(new LevelClearScreen(screenManager, ball.Score, timer, isBoss), null);
            }
        }
        /// <summary>
        /// Moves ball.Scale by 0.01 per call, back and forth between 0.5 and 3.0. At a bound the
        /// direction flips and the second check takes a step back in the same call, so reaching 3.0
        /// leaves 2.99.
        /// </summary>
        private void Scale()
        {
            if (up)
            {
                ball.Scale += 0.01f;
                if (ball.Scale > 3.0f)
                {
                    ball.Scale = 3.0f;
                    up = false;
                }
            }
            if (!up)
            {
                ball.Scale -= 0.01f;
                if (ball.Scale < 0.5)
                {
                    ball.Scale = 0.5f;
                    up = true;
                }
            }
        }

        private void Save()
        {
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            #region Main world drawing
            // World pass, drawn with the camera transform, so all positions below are world
            // pixels.
            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Camera.TransformMatrix());

            // The visible world rectangle is the camera centre plus or minus half the viewport
            // divided by zoom. With the centre at (640, 360), zoom 1 and a 1280x720 viewport it
            // spans 0..1280 by 0..720. The half size uses integer division before the division by
            // Zoom.
            float camX = Camera.Position.X - Camera.viewport.Width / 2 / Camera.Zoom;
            float camMaxX = Camera.Position.X + Camera.viewport.Width / 2 / Camera.Zoom;
            float camY = Camera.Position.Y - Camera.viewport.Height / 2 / Camera.Zoom;
            float camMaxY = Camera.Position.Y + Camera.viewport.Height / 2 / Camera.Zoom;

            // Edges are clamped to the last tile's left or top edge, (tiles - 1) * 64, and
            // truncated to whole pixels; these values also bound the tile loop below.
            camX = (int)MathHelper.Clamp(camX, 0, (walls.GetLength(0) - 1) * tileSize);
            camMaxX = (int)MathHelper.Clamp(camMaxX, 0, (walls.GetLength(0) - 1) * tileSize);
            camY = (int)MathHelper.Clamp(camY, 0, (walls.GetLength(1) - 1) * tileSize);
            camMaxY = (int)MathHelper.Clamp(camMaxY, 0, (walls.GetLength(1) - 1) * tileSize);

            // The background copies the visible part of its texture shifted 64 pixels up and left
            // in texture space and draws it 2 pixels larger than the visible span; the foreground
            // below does the same.
            sb.Draw(background, new Rectangle((int)camX, (int)camY, (int)(camMaxX - camX + 2), (int)(camMaxY - camY + 2)),
                new Rectangle((int)camX - 64, (int)camY - 64, (int)(camMaxX - camX + 2), (int)(camMaxY - camY + 2)),
                Color.White);

            // Trap tiles are drawn on normal levels, and on boss levels only during dangerZone,
            // for the visible tile range alone.
            if (Objects.boss == null || Objects.boss.dangerZone)
            {
                if (dynamicTrapsOn || staticTrapsOn)
                {
                    for (int i = (int)camX / tileSize; i <= (int)camMaxX / tileSize; i++)
                    {
                        for (int j = (int)camY / tileSize; j < (int)camMaxY / tileSize + 1; j++)
                        {
                            if (i >= 0 && j >= 0 && i < walls.GetLength(0) && j <= walls.GetLength(1))
                            {
                                // Tile.Draw returns which trap animation to overlay: above 10
                                // picks static slot trap - 11 (11 to 14 give 0 to 3), 1 to 10
                                // picks dynamic slot trap - 1, and 0 or less draws nothing. The
                                // overlay is centred on the tile, so tile (2, 3) gets (160, 224).
                                int trap = collLayer.Tiles[i, j].Draw(sb, i, j);
                                if (trap > 10)
                                {
                                    staticTrapAnim[trap - 11].Draw(sb, new Vector2(i + 0.5f, j + 0.5f) * tileSize,
                                        0f, 1f);
                                }
                                else if (trap > 0)
                                {
                                    dynamicTrapAnim[trap - 1].Draw(sb, new Vector2(i + 0.5f, j + 0.5f) * tileSize,
                                        0f, 1f);
                                }
                            }
                        }
                    }
                }
            }

            // Draw order sets the layering: grabbers go under the ball, enemies and the boss over
            // it, then the foreground over every actor and the arrow last.
            Objects.DrawGrabbers(sb, Camera.Position);
            ball.Draw(sb);

            Objects.DrawEnemyObjects(sb, Camera.Position, IsActive);
            if (Objects.boss != null)
            {
                Objects.DrawFinalBoss(sb, Camera.Position, dummyTexture, IsActive);
            }

            // The foreground is skipped when it is missing or at most 10 pixels wide.
            if (foreground != null && foreground.Width > 10)
            {
                sb.Draw(foreground, new Rectangle((int)camX, (int)camY, (int)(camMaxX - camX + 2), (int)(camMaxY - camY + 2)),
                    new Rectangle((int)camX - 64, (int)camY - 64, (int)(camMaxX - camX + 2), (int)(camMaxY - camY + 2)),
                    Color.White);
            }

            // The pointer shows on soul levels once fewer than six souls remain in total and at
            // least one is active. It targets the nearest living enemy closer than 1000 pixels
            // (squared distance under 1,000,000) in lists 0, 1 and 2. List 4 is tried only if none
            // of those qualify, and list 3 is not searched.
            if (Objects.boss == null && currSouls + remSouls < 6 && currSouls > 0)
            {
                Vector2 arrowPos = new Vector2(1f, 0f);
                float arrowLength = 1000000f;

                for (int i = 0; i < 5; i++)
                {
                    if (i != 3 && (i != 4 || arrowLength >= 1000000f))
                    {
                        for (int j = 0; j < Objects.enemyObjects[i].Count; j++)
                        {
                            Vector2 temp = Objects.enemyObjects[i][j].Pos - ball.Pos;
                            if (Objects.enemyObjects[i][j].IsAlive && temp.LengthSquared() < arrowLength)
                            {
                                arrowLength = temp.LengthSquared();
                                arrowPos = temp;
                            }
                        }
                    }
                }
                // The offset is normalised and the arrow drawn at the ball's rim at half size,
                // rotated by the offset angle plus π, with its origin at the middle of the
                // texture's right edge.
                if (arrowLength < 1000000f)
                {
                    arrowPos.Normalize();
                    sb.Draw(arrow, ball.Pos + arrowPos * ball.radius, arrow.Bounds, Color.White, (float)(Math.Atan2(arrowPos.Y, arrowPos.X) + Math.PI), new Vector2(arrow.Width, arrow.Height / 2f), .5f, SpriteEffects.None, 0.0f);
                }
            }

            sb.End();
            
            #endregion


            #region Hud
            // HUD in screen space, drawn until levelEnded is set.
            if (!levelEnded)
            {
                sb.Begin();
                ball.DrawHp(sb, dummyTexture);
                float scale = .8f;

                // Boss levels show the boss HP bar in place of the soul counter; the counter shows
                // active plus remaining souls.
                if (Objects.boss != null)
                {
                    Objects.boss.DrawHp(sb, dummyTexture);
                }
                else
                {
                    sb.Draw(soulCount, new Vector2(8, 8), Color.White);
                    sb.DrawString(Font, "x" + (currSouls + remSouls).ToString(), new Vector2(8 + soulCount.Width, 20), Color.White, 0, new Vector2(0, Font.MeasureString((currSouls + remSouls).ToString()).Y / 4f), scale, SpriteEffects.None, 0f);
                }
                sb.DrawString(Font, "TIME", new Vector2(642, 20), Color.White, 0, Font.MeasureString("TIME") / 2f, scale * .75f, SpriteEffects.None, 0f);
                Color tempColor = Color.White;

                // The clock turns red under 10 s and is rounded up for display, so 4.2 shows 5 and
                // 4.0 shows 4; zero or negative time shows 0.
                if (timer < 10)
                {
                    tempColor = Color.Red;
                }
                if (timer > .0f)
                {
                    sb.DrawString(Font, ((int)(timer + 0.999)).ToString(), new Vector2(642, 45), tempColor, 0, Font.MeasureString(((int)(timer + 0.999)).ToString()) / 2f, scale, SpriteEffects.None, 0f);
                }
                else
                {
                    sb.DrawString(Font, "0", new Vector2(642, 45), tempColor, 0, Font.MeasureString("0") / 2f, scale, SpriteEffects.None, 0f);
                }
                sb.End();
            }

            #endregion

            base.Draw(gameTime);
        }

        
        #endregion
    }
}
