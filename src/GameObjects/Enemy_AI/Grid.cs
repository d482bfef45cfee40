/*
 * Holds one cell's search bookkeeping: G, H and F costs, a walkable flag, the parent cell's
 * coordinates and a closed flag. reset clears everything except walkable so the cell can be
 * reused.
 */
using Microsoft.Xna.Framework;


namespace WP7Harj02.GameObjects.Enemy_AI
{
    class Grid
    {
        public int G;      //gridin etäisyys alku node:sta
        public int H;       //gridin etäisyys loppu node:sta
        public int F;       //gridin etäisyys yhteensä
        public bool walkable;       //voiko heppu kävellä tämän niin että walkables == true walkable eli voi kävellä
        public Point parent = new Point(0, 0);      //edellinen X ja Y veks,
        public bool closed = false;
        public void reset()
        {
            G = 0;
            H = 0;
            F = 0;
            parent = new Point(0, 0);
            closed = false;
        }

    }
}
