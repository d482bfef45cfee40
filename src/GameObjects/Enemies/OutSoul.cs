/*
 * An enemy whose instances all share one static sprite; it animates each frame and can push itself
 * out of solid map tiles. Update advances the animation and then runs the base enemy logic.
 * CheckCollision reads the static GameplayScreen.walls grid of 64-pixel tiles, where 1 marks a
 * solid tile. It finds the tiles that overlap the enemy's circle and moves pos so the circle just
 * touches the chosen tile edge. Direction, Distance and CircleCollision are geometry helpers, and
 * CheckCollision uses CircleCollision.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using WP7Harj02.Screens;


namespace WP7Harj02.GameObjects.Enemies
{
    class OutSoul : Enemy
    {
        /// <summary>
        /// SetSprite must run before the first OutSoul is constructed, because the constructor
        /// hands this value to its AnimController.
        /// </summary>
        private static Sprite sprite;
        public OutSoul(Vector2 pos) : base(pos)
        {
            radius = 18;
            scale = 1;

            this.SoulEnergy = 25;

            this.maxSpeed = 370;
            animController = new AnimController(sprite, 30);
        }

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }
        /// <summary>
        /// When IsSpawn is true, base.Update runs twice in one call; the animation advances once
        /// either way.
        /// </summary>
        public void Update(float deltaTime, Vector2 destination, float player_radius)
        {
            if(this.IsSpawn == true)
                base.Update(deltaTime);
            animController.Update(deltaTime);
            base.Update(deltaTime);
        }

        /// <summary>
        /// Returns the angle in radians, from -pi to pi, of the vector from (x2, y2) to (x, y), as
        /// Math.Atan2 measures it with dy first.
        /// </summary>
        protected float Direction(float x, float y, float x2, float y2)
        {
            float dx = x - x2;
            float dy = y - y2;

            return (float)Math.Atan2(dy, dx);

        }
        /// <summary>
        /// Returns the squared distance with no square root, so compare the result against a
        /// squared length; points (0, 0) and (3, 4) give 25.
        /// </summary>
        protected float Distance(float x1, float y1, float x2, float y2)
        {
            float dx = (x1 - x2)*(x1 - x2);
            float dy = (y1 - y2)*(y1 - y2);

            return dx + dy;
        }
        /// <summary>
        /// horizontal decides whether the corner push and the ranking of contact points work along
        /// X or along Y.
        /// </summary>
        protected void CheckCollision(bool horizontal)
        {
            int beginX, beginY, endX, endY;

            // the area to check is the one with size radius*2 around position
            beginX = (int)((pos.X - radius) / 64);
            // Truncating the division gives tile indices; with pos.X 100 and radius 18, 82/64 and
            // 118/64 both give column 1, so only one column is scanned.
            endX = (int)((pos.X + radius) / 64);
            beginY = (int)((pos.Y - radius) / 64);
            endY = (int)((pos.Y + radius) / 64);

            // ensure no collision to the ouside of the map is detected
            beginX = (int)MathHelper.Clamp(beginX, 0, GameplayScreen.walls.GetLength(0) - 1);
            // Clamping keeps the indices inside the walls array, so a circle reaching past the map
            // edge is tested against the edge tiles instead of indexing out of range.
            endX = (int)MathHelper.Clamp(endX, 0, GameplayScreen.walls.GetLength(0) - 1);
            beginY = (int)MathHelper.Clamp(beginY, 0, GameplayScreen.walls.GetLength(1) - 1);
            endY = (int)MathHelper.Clamp(endY, 0, GameplayScreen.walls.GetLength(1) - 1);

            int x, y;
            // Holds the nearest wall point of each overlapping tile that did not take a corner
            // return.
            List<Vector2> validRedirectionPoints = new List<Vector2>();
            Rectangle rect;
            rect.Width = 64;
            rect.Height = 64;

            for (int tx = beginX; tx <= endX; ++tx)
            {
                for (int ty = beginY; ty <= endY; ++ty)
                {
                    if (GameplayScreen.walls[tx, ty] == 1)
                    {
                        rect.X = tx * 64;
                        rect.Y = ty * 64;

                        // the deal with circles and colliding rectangles
                        // closest point between circle center and the rectangle 
                        if (pos.X < rect.X)
                            x = rect.X;
                        else if (pos.X > rect.X + rect.Width)
                            x = rect.X + rect.Width;
                        else
                            x = (int)pos.X;

                        // Like x, y is the center's coordinate clamped into the tile's span, so
                        // (x, y) is the tile point nearest the center; a center inside the tile
                        // gives its own truncated coordinates.
                        if (pos.Y < rect.Y)
                            y = rect.Y;
                        else if (pos.Y > rect.Y + rect.Height)
                            y = rect.Y + rect.Height;
                        else
                            y = (int)pos.Y;

                        // check if overlapping
                        if (CircleCollision(new Vector2(x - pos.X, y - pos.Y)))
                        {
                            // adjust position to not overlap
                            if (horizontal)
                            {
                                // A Y offset under one pixel means the center is level with the
                                // tile. The circle is then placed just left or right of the tile,
                                // depending on which half the center is in, and the method returns
                                // without checking further tiles. With rect.X 128 and pos.X 140,
                                // 140 < 160 sets pos.X to 128 - 18 = 110.
                                if (pos.Y - y < 1 && pos.Y - y > -1)
                                {
                                    // stopped at the corner
                                    // aim for a point on the side
                                    if (pos.X < rect.X + rect.Width / 2)
                                    {
                                        // left corner
                                        pos.X = rect.X - radius;
                                        return;
                                    }
                                    else
                                    {
                                        // right corner
                                        pos.X = rect.X + rect.Width + radius;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Points stored here have a Y offset of at least one pixel, so
                                    // the later push never divides by a zero distance.
                                    validRedirectionPoints.Add(new Vector2(x, y));
                                }
                            }
                            else
                            {
                                // Same corner test on the other axis: an X offset under one pixel
                                // puts the circle straight above or below the tile and returns.
                                if (pos.X - x < 1 && pos.X - x > -1)
                                {
                                    // stopped at the corner
                                    // aim for a point on the side
                                    if (pos.Y < rect.Y + rect.Height / 2)
                                    {
                                        // up corner
                                        pos.Y = rect.Y - radius;
                                        return;
                                    }
                                    else
                                    {
                                        // down corner
                                        pos.Y = rect.Y + rect.Height + radius;
                                        return;
                                    }
                                }
                                else
                                {
                                    validRedirectionPoints.Add(new Vector2(x, y));
                                }
                            }
                        }
                    }
                }
            }


            // Nothing overlapped, so pos stays unchanged.
            if (validRedirectionPoints.Count == 0)
            {
                return;
            }

            // find closest point to redirect the collision
            float distance = 1000;
            // Horizontal mode keeps the point with the smallest Y offset, otherwise the smallest X
            // offset; ties go to the smaller offset on the other axis. For example, points (128,
            // 100) and (140, 96) with pos.Y 94 give Y offsets 6 and 2, so the second wins. The
            // start value 1000 exceeds any offset, since every stored point lies within radius of
            // the center.
            int closest = 0;
            for (int i = 0; i < validRedirectionPoints.Count; ++i)
            {
                if (horizontal)
                {
                    float distanceY = Math.Abs(validRedirectionPoints[i].Y - pos.Y);
                    if (distanceY < distance)
                    {
                        distance = distanceY;
                        closest = i;
                    }
                    else if (distanceY == distance && Math.Abs(validRedirectionPoints[i].X - pos.X) < Math.Abs(validRedirectionPoints[closest].X - pos.X))
                    {
                        // Y coordinate are same, the point closer to this circle center is chosen
                        closest = i;
                    }
                }
                else
                {
                    float distanceX = Math.Abs(validRedirectionPoints[i].X - pos.X);
                    if (distanceX < distance)
                    {
                        distance = distanceX;
                        closest = i;
                    }
                    else if (distanceX == distance && Math.Abs(validRedirectionPoints[i].Y - pos.Y) < Math.Abs(validRedirectionPoints[closest].Y - pos.Y))
                    {
                        // X coordinate are same, the point closer to this circle center is chosen
                        closest = i;
                    }
                }
            }

            // Both branches place the center exactly radius away from the chosen point, on the
            // line from that point through the old center. Point (128, 100) and center (120, 94)
            // give offset (8, 6) and distance 10, so the new center is (128 - 18 * 0.8, 100 - 18 *
            // 0.6) = (113.6, 89.2).
            if (horizontal)
            {
                // update position, outside the circle in direction of wall
                distance = (float)Math.Sqrt((validRedirectionPoints[closest].Y - pos.Y) * (validRedirectionPoints[closest].Y - pos.Y) + (validRedirectionPoints[closest].X - pos.X) * (validRedirectionPoints[closest].X - pos.X));

                pos.Y = validRedirectionPoints[closest].Y - radius * (validRedirectionPoints[closest].Y - pos.Y) / distance;
                // pos.X is computed from its own unchanged value and the distance taken
                // beforehand, so the write to pos.Y just above does not change it.
                pos.X = validRedirectionPoints[closest].X - radius * (validRedirectionPoints[closest].X - pos.X) / distance;
            }
            else
            {
                distance = (float)Math.Sqrt((validRedirectionPoints[closest].Y - pos.Y) * (validRedirectionPoints[closest].Y - pos.Y) + (validRedirectionPoints[closest].X - pos.X) * (validRedirectionPoints[closest].X - pos.X));

                pos.Y = validRedirectionPoints[closest].Y - radius * (validRedirectionPoints[closest].Y - pos.Y) / distance;
                pos.X = validRedirectionPoints[closest].X - radius * (validRedirectionPoints[closest].X - pos.X) / distance;
            }
        }

        /// <summary>
        /// The comparison is strict: a point exactly radius away does not count as an overlap, so a
        /// circle left touching an edge is not pushed again.
        /// </summary>
        protected bool CircleCollision(Vector2 point)
        {
            if ((point.X * point.X) + (point.Y * point.Y) < (radius * radius))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
