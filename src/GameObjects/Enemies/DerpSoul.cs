/*
 * Runs one soul enemy as a four-state machine (calm, alarm, panic, stun) that the caller advances
 * each frame with the player's position. Draw picks a compass-named animation from the soul's
 * velocity. All souls share one static Sprite, so SetSprite must run before the first constructor
 * call, because the constructor builds the AnimController from it. While panicking, Update moves
 * the soul on X and calls CheckCollisionBool, then moves it on Y and checks again only if X found
 * nothing. CheckCollisionBool reads the shared GameplayScreen.walls grid of 64-pixel tiles, pushes
 * pos back out of walls and may negate rdir, the angle that the stun state rolls the next flee
 * direction around. Draw also reads ContinueFrame, which Update clears whenever it picks a new
 * direction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using WP7Harj02.Screens;

namespace WP7Harj02.GameObjects.Enemies
{
    class DerpSoul : Enemy
    {
        /// <summary>
        /// Shared by every instance and null until SetSprite is called.
        /// </summary>
        static Sprite sprite;
        static public void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }

        public enum DerpState {calm, alarm, panic, stun };
        public DerpState derpState;
        /// <summary>
        /// These are durations in seconds, compared against Timer, which each state adds deltaTime
        /// to.
        /// </summary>
        float alarmTime = 0.5f;
        float panicTime = 0.5f;
        float stunTime = 0.5f;
        /// <summary>
        /// Holds the seconds spent in the current state; most transitions reset it to 0.
        /// </summary>
        float Timer;

        /// <summary>
        /// Update clears this when it picks a new flee direction. The next panic Draw then passes
        /// false instead of true as StartAnimation's second argument and sets the flag back to
        /// true.
        /// </summary>
        bool ContinueFrame = true;
       
       
        /// <summary>
        /// Unit vector that velocity is built from; in calm it points from the soul toward the
        /// player, and velocity is its negative.
        /// </summary>
        Vector2 direction;    // Seuraava suunta mihin pelaaja kääntyy
        /// <summary>
        /// Half-width in degrees of the window around rdir that the stun state rolls from, so 90
        /// gives a 180-degree spread.
        /// </summary>
        int randomDegree = 90; // kuinka paljon arvotaan suuntaa
       
        /// <summary>
        /// Held in radians. The panic state writes it on a wall hit, corner contacts in
        /// CheckCollisionBool negate it, and the stun state reads it as the centre of its next
        /// roll.
        /// </summary>
        float rdir;             // random kulman suunta
        Vector2 targetPos;

        /// <summary>
        /// Magnitude of every velocity Update assigns.
        /// </summary>
        float panicSpeed = 450f;

        /// <summary>
        /// Starts the soul in calm with the "Move" animation; sprite must already be set, because
        /// the AnimController is built from it here.
        /// </summary>
        public DerpSoul(Vector2 pos) : base(pos)
        {
            radius = 28;
            maxSpeed = 300;
            scale = 1f;

            soulEnergy = 40;
            animController = new AnimController(sprite, 30);
            derpState = DerpState.calm;
            animController.StartAnimation("Move", false, false,false);


            //Special: innerradius

            innerRadius = 264f;
        }
        
        bool indirectCollision;
        /// <summary>
        /// Advances the state machine once per frame, with pPos as the player position. Dead souls
        /// return at once and their animation does not advance. Spawning souls run only the base
        /// update plus the animation update.
        /// </summary>
        public void Update(float deltaTime, Vector2 pPos, int thisIndex)
        {
            if (!IsAlive) return;
            if (IsSpawn) base.Update(deltaTime);
            else
            {
                switch (derpState)
                {
                    case DerpState.calm:
                         // Runs when the Tools.DistanceSquared check of the player against
                         // innerRadius passes. Because direction points from soul to player, the
                         // negated velocity runs straight away: a player 100 px to the right gives
                         // direction (1,0) and velocity (-450,0). The zero check avoids
                         // normalizing a zero vector when both positions coincide; velocity then
                         // keeps its old value.
                         if (Tools.DistanceSquared(pPos, pos, innerRadius))
                         {
                             direction = new Vector2(pPos.X - pos.X, pPos.Y - pos.Y);
                             if (direction.X != 0 || direction.Y != 0)
                             {
                                 direction.Normalize();
                                 angle = (float)Math.Atan2(direction.X, direction.Y);
                                 velocity = -direction * panicSpeed;
                             }

                             derpState = DerpState.alarm;
                             animController.StartAnimation("Alarm", false, true, false);
                             Timer = 0;
                         }
                        break;
                    case DerpState.alarm:
                        Timer += deltaTime;
                        if (Timer > alarmTime) { derpState = DerpState.panic; Timer = 0; }
                        break;
                    case DerpState.panic:
                        Timer += deltaTime;
                        // The soul moves only while Timer is below panicTime. tempPos keeps the
                        // position from before the move, so the code can tell which way the
                        // push-back left the soul. A hit on X ends this frame's movement without
                        // trying Y.
                        if (panicTime > Timer)
                        {
                            //collision
                            Vector2 tempPos = pos;
                            pos.X += velocity.X * deltaTime;
                            if (CheckCollisionBool(true, out indirectCollision) == true)
                            {
                                // Sets rdir from the net X change over the move plus push-back.
                                // Ending left of tempPos gives 0, and since cos 0 is 1 the stun
                                // roll centres on +X; ending right gives π; no net change keeps
                                // the previous rdir.
                                if (tempPos.X > Pos.X) rdir = MathHelper.ToRadians(0);
                                else if (tempPos.X < Pos.X) rdir = MathHelper.ToRadians(180);

                                velocity = Vector2.Zero;
                                derpState = DerpState.stun;
                                Timer = 0;
                                animController.StartAnimation("STUNNED", false,false,false);
                            }
                            else
                            {
                                pos.Y += velocity.Y * deltaTime;
                                if (CheckCollisionBool(false, out indirectCollision) == true)
                                {
                                    // Applies the same rule on Y: ending at a smaller Y than
                                    // tempPos gives 90 degrees (sin = 1, so +Y), ending at a
                                    // larger Y gives 270.
                                    if (tempPos.Y > Pos.Y) rdir = MathHelper.ToRadians(90);
                                    else if (tempPos.Y < Pos.Y) rdir = MathHelper.ToRadians(270);

                                    velocity = Vector2.Zero;
                                    derpState = DerpState.stun;
                                    Timer = 0;
                                    animController.StartAnimation("STUNNED", false, false,false);
                                }
                            }
                        }
                        else
                        {
                            // Once panicTime has passed, a player still inside the wider
                            // innerRadius + 100 check keeps the soul in panic with a new velocity
                            // and a restarted Timer; otherwise it returns to calm and the "Move"
                            // animation.
                            if (Tools.DistanceSquared(pPos, pos, innerRadius + 100f))
                            {
                                rdir = MathHelper.ToRadians(Tools.rnd.Next(0, 360));

                                targetPos = new Vector2(pos.X + 1f * (float)Math.Cos(rdir), pos.Y + 1f * (float)Math.Sin(rdir));
                                direction = new Vector2(targetPos.X - pos.X, targetPos.Y - pos.Y);
                                if (direction.X != 0 || direction.Y != 0)
                                {
                                    direction.Normalize();
                                    angle = (float)Math.Atan2(direction.X, direction.Y);
                                    velocity = direction * panicSpeed;
                                }

                             
                                derpState = DerpState.panic;
                                ContinueFrame = false;
                                Timer = 0;
                            }
                            else
                            {
                                Timer = 0;
                                derpState = DerpState.calm;
                                animController.StartAnimation("Move", false, true, false);
                            }
                        }
                        break;
                    case DerpState.stun:
                        Timer += deltaTime;
                        // After stunTime the soul either flees again or calms down, using the same
                        // wider radius test as the panic state.
                        if (stunTime < Timer)
                        {
                            if (Tools.DistanceSquared(pPos, pos, innerRadius + 100f))
                            {
                                // Rolls a whole-degree angle in [d1, d2), since Random.Next
                                // excludes its upper bound. For rdir = π the bounds come out near
                                // 90 and 270, so the new heading lies between about 90 and 269
                                // degrees. d1 stays below d2 because randomDegree is positive, and
                                // a negated rdir only makes both bounds negative.
                                float d1 = (int)MathHelper.ToDegrees(rdir - MathHelper.ToRadians(randomDegree));
                                float d2 = (int)MathHelper.ToDegrees(rdir + MathHelper.ToRadians(randomDegree));
                                rdir = MathHelper.ToRadians(Tools.rnd.Next( (int)d1 ,  (int)d2));
                                // targetPos lies one unit along rdir, so direction becomes (cos
                                // rdir, sin rdir) and the soul flees toward rdir itself; 90
                                // degrees gives a velocity of about (0, 450).
                                targetPos = new Vector2(pos.X + 1f * (float)Math.Cos(rdir), pos.Y + 1f * (float)Math.Sin(rdir));
                                direction = new Vector2(targetPos.X - pos.X, targetPos.Y - pos.Y);

                                if (direction.X != 0 || direction.Y != 0)
                                {
                                    direction.Normalize();
                                    angle = (float)Math.Atan2(direction.X, direction.Y);
                                    velocity = direction * panicSpeed;
                                }
                                ContinueFrame = false; 
                                derpState = DerpState.panic;
                                Timer = 0;
                            
                            }
                            else
                            {
                                Timer = 0;
                                derpState = DerpState.calm;
                                animController.StartAnimation("Move", false, false, false);
                            }
                        }
                        break;
                }   
            }
      
            // Reached by spawning and living souls only, because dead ones returned at the top.
            animController.Update(deltaTime);
        }

        /// <summary>
        /// Tests the soul's circle against tiles holding 1 in GameplayScreen.walls (64 px squares,
        /// indexed [column, row]) and moves pos out of them; horizontal tells which axis just
        /// moved. It returns true only when at least one off-axis contact point was recorded.
        /// IndirectCollision reports whether a corner contact negated rdir.
        /// </summary>
        private bool CheckCollisionBool(bool horizontal, out bool IndirectCollision)
        {


            IndirectCollision = false;
            int tl, tr, tu;
            int td = 0;

            // Finds the tile range covering the circle's bounding box. For example, pos (100, 200)
            // with radius 28 gives columns 72/64 to 128/64, that is 1 to 2, and rows 172/64 to
            // 228/64, that is 2 to 3; td is the bottom row.
            tl = (int)((pos.X - radius) / 64f);
            tr = (int)((pos.X + radius) / 64f);
            tu = (int)((pos.Y - radius) / 64f);
            td = (int)((pos.Y + radius) / 64f);

            // Clamping keeps the indices inside the walls array, so a soul partly outside the grid
            // tests only the edge tiles.
            tl = (int)MathHelper.Clamp(tl, 0, GameplayScreen.walls.GetLength(0) - 1);
            tr = (int)MathHelper.Clamp(tr, 0, GameplayScreen.walls.GetLength(0) - 1);
            tu = (int)MathHelper.Clamp(tu, 0, GameplayScreen.walls.GetLength(1) - 1);
            td = (int)MathHelper.Clamp(td, 0, GameplayScreen.walls.GetLength(1) - 1);

            int x, y;
            List<Vector2> CollidedWalls = new List<Vector2>();

            Rectangle tileRect = new Rectangle();
            tileRect.Width = 64;
            tileRect.Height = 64;

            for (int i = tl; i <= tr; i++)
            {
                for (int j = tu; j <= td; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        tileRect.X = i * 64;
                        tileRect.Y = j * 64;

                        // x and y become the point of the tile rectangle nearest the circle
                        // centre. On an axis where the centre lies inside the tile's span, the
                        // point keeps the centre's truncated coordinate.
                        if (pos.X < tileRect.X)
                        {
                            x = tileRect.X;
                        }
                        else
                            if (pos.X > tileRect.X + tileRect.Width)
                            {
                                x = tileRect.X + tileRect.Width;
                            }
                            else x = (int)pos.X;

                        if (pos.Y < tileRect.Y)
                        {
                            y = tileRect.Y;
                        }
                        else
                            if (pos.Y > tileRect.Y + tileRect.Height)
                            {
                                y = tileRect.Y + tileRect.Height;
                            }
                            else y = (int)pos.Y;

                        // CircleCollision is given the offset from the centre to that nearest
                        // point.
                        if (CircleCollision(new Vector2(x - pos.X, y - pos.Y)))
                        {
                            if (horizontal)
                            {
                                // For a horizontal step, a nearest point level with the centre
                                // (within 1 px) means the circle touched a vertical tile face.
                                // pos.X then snaps to the tile's left or right side, chosen by
                                // which half of the tile the centre is on, and the method returns
                                // true at once.
                                if (pos.Y - y < 1 && pos.Y - y > -1)
                                {
                                    if (pos.X < tileRect.X + tileRect.Width / 2)
                                        pos.X = tileRect.X - radius;
                                    else pos.X = tileRect.X + tileRect.Width + radius;
                                    return true;
                                }
                                else
                                {
                                    // Otherwise the nearest point is compared with each tile
                                    // corner. Each corner match that also passes the
                                    // Tools.DistanceSquared test against radius negates rdir and
                                    // sets IndirectCollision. The point itself is recorded in
                                    // every case for the correction below.
                                    if (x == tileRect.X && y == tileRect.Y && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    if (x == tileRect.X + tileRect.Width && y == tileRect.Y && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    if (x == tileRect.X && y == tileRect.Y + tileRect.Height && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    if (x == tileRect.X + tileRect.Width && y == tileRect.Y + tileRect.Height && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }


                                    CollidedWalls.Add(new Vector2(x, y));
                                }
                            }//end if horizontal
                            else
                            {
                                // Mirrors the horizontal case for a vertical step: a nearest point
                                // in line with the centre's X snaps pos.Y above or below the tile.
                                if (pos.X - x < 1 && pos.X - x > -1)
                                {
                                    if (pos.Y < tileRect.Y + tileRect.Height / 2)
                                        pos.Y = tileRect.Y - radius;
                                    else pos.Y = tileRect.Y + tileRect.Height + radius;

                                    return true;
                                }
                                else
                                {

                                    if (x == tileRect.X && y == tileRect.Y && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;

                                    }

                                    if (x == tileRect.X + tileRect.Width && y == tileRect.Y && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    if (x == tileRect.X && y == tileRect.Y + tileRect.Height && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    if (x == tileRect.X + tileRect.Width && y == tileRect.Y + tileRect.Height && Tools.DistanceSquared(pos, new Vector2(x, y), radius))
                                    {
                                        rdir = -rdir;
                                        IndirectCollision = true;
                                    }

                                    CollidedWalls.Add(new Vector2(x, y));
                                }
                            }//end else horizontal
                        }//end if collision
                    }//end if isWall
                }
            }

            // With nothing recorded the method returns false.
            if (CollidedWalls.Count == 0)
            {
                return false;
            }


            //korjaus

            float d = 1000;
            int index = 0;

            // Picks the contact nearest along the axis that did not move (Y for a horizontal
            // step), with ties going to the contact nearest along the moving axis. d starts at
            // 1000, which is larger than any offset a contact within the scanned tiles can have.
            for (int i = 0; i < CollidedWalls.Count; i++)
            {
                if (horizontal)
                {
                    float newD = Math.Abs(CollidedWalls[i].Y - pos.Y);
                    if (newD < d)
                    {
                        d = newD;
                        index = i;
                    }
                    else
                        if (newD == d && Math.Abs(CollidedWalls[i].X - pos.X) < Math.Abs(CollidedWalls[index].X - pos.X))
                        {
                            index = i;
                        }
                }
                else
                {
                    float newD = Math.Abs(CollidedWalls[i].X - pos.X);
                    if (newD < d)
                    {
                        d = newD;
                        index = i;
                    }
                    else
                        if (newD == d && Math.Abs(CollidedWalls[i].Y - pos.Y) < Math.Abs(CollidedWalls[index].Y - pos.Y))
                        {
                            index = i;
                        }
                }



            }

            // Pushes the centre out along the line from the chosen point until it sits exactly
            // radius away. For example, point (128, 192) and pos (110, 168) give d = 30 and a new
            // pos of (111.2, 169.6), which is 28 from the point. pos.Y is assigned first, but the
            // X line reads only pos.X, so both lines use the centre from before the correction.
            d = (float)Math.Sqrt((CollidedWalls[index].Y - pos.Y) * (CollidedWalls[index].Y - pos.Y) +
                                   (CollidedWalls[index].X - pos.X) * (CollidedWalls[index].X - pos.X));

            pos.Y = CollidedWalls[index].Y - radius * (CollidedWalls[index].Y - pos.Y) / d;
            pos.X = CollidedWalls[index].X - radius * (CollidedWalls[index].X - pos.X) / d;
            return true;
        }

        /// <summary>
        /// Living souls in panic get a direction-named animation drawn with 0 as the third
        /// argument. Dead souls draw with angle, which grows by 0.1 per call while
        /// GameplayScreen.Timer is positive and IsActive is true. Other states draw with 0. The
        /// spawn effect is drawn last while spawning.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, bool IsActive) 
        {
            if (IsAlive && derpState == DerpState.panic)
            {
                // Atan2 takes X first here, so 0 means velocity along +Y and ±π means along -Y.
                // The thresholds pick a NORTH/SOUTH part and an EAST/WEST part that can combine,
                // and every angle gets at least one, so the name is never empty. Examples: (0,
                // 450) gives 0, "SOUTH"; (450, 0) gives about 1.571, "EAST"; (318, 318) gives
                // about 0.785, "SOUTHEAST".
                angle = (float)Math.Atan2(velocity.X, velocity.Y);
                string state = "";

                if (Math.Abs(angle) > MathHelper.Pi * 5 / 8) state += "NORTH";
                else if (Math.Abs(angle) < MathHelper.Pi * 3 / 8) state += "SOUTH";

                if (Math.Abs(angle) > MathHelper.Pi / 8 && Math.Abs(angle) < MathHelper.Pi * 7 / 8)
                {
                    if (angle > 0) state += "EAST";
                    else state += "WEST";
                }
                if (ContinueFrame)
                animController.StartAnimation(state, true, false, false);
                else 
                    {
                        animController.StartAnimation(state, false, false, false);
                        ContinueFrame = true;
                    }
                animController.Draw(spriteBatch, Pos, 0f, scale);
                angle = 0f;
            }else if (!IsAlive)
            {
                if (GameplayScreen.Timer > 0f)
                    if (IsActive)
                    {
                        angle += 0.1f;
                    }
                animController.Draw(spriteBatch, Pos, angle, scale);
            }else
            animController.Draw(spriteBatch, Pos, 0f, scale);
            if (IsSpawn) DrawSpawnEffect(spriteBatch);    
        }
    }
}
