/*
 * Holds Tile, the map cell that carries the trap logic, and two simple drawable map objects,
 * Tile2 for walls and Item, each with a position, scale, texture and alive and solid flags.
 * Both draw their texture at pos, untinted, with no scaling.
 * They differ only in IsSolid's starting value, true for Tile2 and false for Item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TiledLib;

namespace WP7Harj02
{
    /// <summary>
    /// One cell of a map's tile layer with its tile properties, and the trap timing shared by all
    /// cells. Collision tiles have a "Type": 0 floor, 1 wall, 2 a boss-level trap tile held by
    /// dynamic slot 0, and 11 to 14 a static trap of slot 0 to 3.
    /// Trap states are 0 off, 1 charging and 2 on (hurts).
    /// Static slot i counts STimer[i] down from its cycle length SIntervals[i, 0]: above
    /// SIntervals[i, 2] (the chargeOn time) it is off, above SIntervals[i, 1] (the on time) it
    /// charges, down to 0 it is on, and then it starts over.
    /// Dynamic slot i (trap id i + 1) is placed by SetTrap on trapType cells and counts DTimer[i]
    /// down from DIntervals[1] (on time plus charge time): above DIntervals[0] it charges, above 0
    /// it is on, then it is off and Update clears its cells.
    /// </summary>
    public class Tile
    {
        public static int[,] trapType;
        public static float[] STimer = new float[4];
        public static float[,] SIntervals = new float[4, 3];
        public static float[] DTimer = new float[4];
        public static float[] DIntervals = new float[2];
        public static bool sStateChanged;
        public static bool dStateChanged;

        private static int[] sStates = new int[4];
        private static int[] dStates = new int[4];

        public PropertyCollection Properties { get; private set; }

        public Tile(PropertyCollection properties)
        {
            Properties = properties;
        }

        public static void SetStatics(float[] startChargeOn, float[] startOn, float[] start, float[] offset)
        {
            for (int i = 0; i < 4; i++)
            {
                SIntervals[i, 0] = start[i];
                SIntervals[i, 1] = startOn[i];
                SIntervals[i, 2] = startChargeOn[i];
            }
            ResetStatics(offset);
        }

        public static void SetDynamics(float onTime, float chargeToOn)
        {
            DIntervals = new float[] { onTime, onTime + chargeToOn };
            ResetDynamics();
        }

        /// <summary>
        /// Restarts every slot: static slot i begins offs[i] seconds into its cycle, and all
        /// dynamic traps are removed.
        /// </summary>
        public static void ResetTraps(float[] offs, int width, int height)
        {
            trapType = new int[width, height];
            ResetStatics(offs);
            ResetDynamics();
        }

        private static void ResetStatics(float[] offs)
        {
            for (int i = 0; i < 4; i++)
            {
                STimer[i] = SIntervals[i, 0] > 0 ? SIntervals[i, 0] - offs[i] % SIntervals[i, 0] : 0;
                sStates[i] = StaticState(i);
            }
            sStateChanged = true;
        }

        private static void ResetDynamics()
        {
            for (int i = 0; i < 4; i++)
            {
                DTimer[i] = 0;
                dStates[i] = 0;
            }
            dStateChanged = true;
        }

        private static int StaticState(int i)
        {
            if (SIntervals[i, 0] <= 0 || STimer[i] > SIntervals[i, 2]) return 0;
            return STimer[i] > SIntervals[i, 1] ? 1 : 2;
        }

        private static int DynamicState(int i)
        {
            if (DTimer[i] <= 0) return 0;
            return DTimer[i] > DIntervals[0] ? 1 : 2;
        }

        public static int[] STrapState()
        {
            return (int[])sStates.Clone();
        }

        public static int[] DTrapStates()
        {
            return (int[])dStates.Clone();
        }

        public static void sUpdate(float deltaTime)
        {
            for (int i = 0; i < 4; i++)
            {
                if (SIntervals[i, 0] <= 0) continue;
                STimer[i] -= deltaTime;
                while (STimer[i] <= 0) STimer[i] += SIntervals[i, 0];

                int state = StaticState(i);
                if (state != sStates[i])
                {
                    sStates[i] = state;
                    sStateChanged = true;
                }
            }
        }

        public static void dUpdate(float deltaTime)
        {
            for (int i = 0; i < 4; i++)
                UpdateDynamic(i, deltaTime);
        }

        /// <summary>
        /// On the boss level slot 0 stays on, for the map's Type 2 tiles; the others run as usual.
        /// </summary>
        public static void dUpdateBoss(float deltaTime)
        {
            DTimer[0] = DIntervals[0];
            if (dStates[0] != 2)
            {
                dStates[0] = 2;
                dStateChanged = true;
            }
            for (int i = 1; i < 4; i++)
                UpdateDynamic(i, deltaTime);
        }

        private static void UpdateDynamic(int i, float deltaTime)
        {
            if (DTimer[i] <= 0) return;
            DTimer[i] -= deltaTime;

            int state = DynamicState(i);
            if (state != dStates[i])
            {
                dStates[i] = state;
                dStateChanged = true;
            }
        }

        /// <summary>
        /// Places dynamic trap id (slot id - 1) on the floor cells that pattern marks, with the
        /// pattern centred on cell (x, y), and starts that slot's charge.
        /// </summary>
        public static void SetTrap(int id, int x, int y, int[,] pattern, TileLayer layer)
        {
            int left = x - pattern.GetLength(0) / 2;
            int top = y - pattern.GetLength(1) / 2;

            for (int i = 0; i < pattern.GetLength(0); i++)
            {
                for (int j = 0; j < pattern.GetLength(1); j++)
                {
                    int tx = left + i, ty = top + j;
                    if (pattern[i, j] == 0 || tx < 0 || ty < 0 || tx >= layer.Width || ty >= layer.Height) continue;
                    if (layer.Tiles[tx, ty] == null || layer.Tiles[tx, ty].Properties["Type"].RawValue != "0") continue;
                    trapType[tx, ty] = id;
                }
            }

            DTimer[id - 1] = DIntervals[1];
            dStates[id - 1] = DynamicState(id - 1);
            dStateChanged = true;
        }

        /// <summary>
        /// Frees this cell when its dynamic trap has gone off.
        /// </summary>
        public void Update(int i, int j)
        {
            if (trapType[i, j] > 0 && dStates[trapType[i, j] - 1] == 0)
                trapType[i, j] = 0;
        }

        public void UpdateBoss(int i, int j)
        {
            if (Properties["Type"].RawValue == "2")
                trapType[i, j] = 1;
            else
                Update(i, j);
        }

        /// <summary>
        /// Which trap animation the screen overlays on this cell: the Type (11 to 14) of a static
        /// trap, the trap id of a dynamic trap on it, or 0 for none.
        /// </summary>
        public int Draw(SpriteBatch sb, int i, int j)
        {
            int type = Convert.ToInt32(Properties["Type"].RawValue);
            return type > 10 ? type : trapType[i, j];
        }
    }
    class Tile2
    {
        protected Vector2 pos;
        protected float scale;
        protected Texture2D texture;

        public Vector2 Pos { get { return pos; } set{ pos = value;}}
        public float Scale { get { return scale; } set { scale = value; } }

        /// <summary>
        /// Both flags are public fields, set and read directly by other code.
        /// </summary>
        public bool IsAlive = true;
        public bool IsSolid = true;


        public Tile2(Vector2 pos, Texture2D tex)
        {
            this.pos = pos;
            this.texture = tex;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, pos, Color.White);
        }
    }

    class Item
    {
        protected Vector2 pos;
        protected float scale;
        protected Texture2D texture;


        public Vector2 Pos
        {
            get { return pos; }
            set
            {
                pos = value;
            }
        }
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public bool IsAlive = true;
        /// <summary>
        /// Unlike Tile2, starts as false.
        /// </summary>
        public bool IsSolid;

        public Item(Vector2 pos, Texture2D tex)
        {
            this.pos = pos;
            this.texture = tex;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, pos, Color.White);
        }
    }
}
