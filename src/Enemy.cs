/*
 * Enemy is the base class for on-map creatures. It holds position, velocity, collision radius and
 * animation state, and it plays a spawn and disappear effect from one static sprite that every
 * enemy shares. The flocking step passes summed steering vectors to SetPositionAfterFlocking. That
 * method caps the speed and moves the enemy one axis at a time, pushing it out of solid tiles in
 * the 64-pixel grid GameplayScreen.walls after each axis. Update runs the spawn or disappear
 * animation and changes IsSpawn or IsAlive when it ends, while Draw turns the body to face its
 * velocity. Subclasses must assign animController and radius, because Draw and the collision
 * checks read them and the constructor sets neither.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using WP7Harj02.Screens;
using Microsoft.Xna.Framework.Input;

namespace WP7Harj02 {
    internal class Enemy {
        //sprite for the enemies to show that they are being spawned....
        static Sprite spawnSprite;

        /// <summary>
        /// The sprite is shared by every Enemy and subclass. It must be set before the first enemy
        /// is constructed, because each constructor builds its spawnController from it.
        /// </summary>
        public static void SetSpawnSprite(Sprite _sprite)
        {
            spawnSprite = _sprite;
        }

        /// <summary>
        /// When true, SetPositionAfterFlocking adds the steering sum twice, so the enemy turns
        /// twice as hard. Nothing else in this class reads it.
        /// </summary>
        public bool ComingAlive;        
        //Needed radius for mapObjects
        protected float innerRadius;
        protected float outerRadius;
        //////////////////////////////////////////////////////
        //MovementMembers
        protected Vector2 velocity;
        /// <summary>
        /// This is the maximum speed, exposed as Speed. SetPositionAfterFlocking scales any longer
        /// velocity down to this length.
        /// </summary>
        protected float maxSpeed;

        public float InnerRadius { get { return innerRadius; } }
        public float OuterRadius { get { return outerRadius; } }
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        public float Speed { get { return maxSpeed; } set { maxSpeed = value; } }
        //////////////////////////////////////////////////////
        //GameItems
        protected int soulEnergy;
        public int SoulEnergy { get { return soulEnergy; } set { soulEnergy = value; } }

        ///////////////////////////////////////////////////
        //Good basic members
        protected AnimController animController;
        /// <summary>
        /// Plays the Spawning animation for both arrival and disappearance. Each enemy creates its
        /// own in the constructor.
        /// </summary>
        protected AnimController spawnController;
        protected Vector2 pos;
        protected Vector2 relPos;

        public Vector2 Pos { get { return pos; } set { pos = value; } }
        public Vector2 RelPos { get { return relPos; } set { relPos = value; } }

        protected float conTime;
        public float ConTime { get { return conTime; } set { conTime = value; } }

        /// <summary>
        /// Scales both the body and the spawn effect when drawn. The constructor does not set it,
        /// so it stays 0 until a subclass or caller assigns it.
        /// </summary>
        protected float scale;
        public float Scale { get { return scale; } set { scale = value; } }

        protected Vector2 origin;
        protected static Texture2D texture;

        //Needed for statemanager
        public float radius;
        public bool isActive;       
        /// <summary>
        /// The field and the property hold one value. Inside Draw, the parameter with the same name
        /// hides this property.
        /// </summary>
        public bool IsActive { get{return isActive;} set{isActive = value;} }

        public bool IsAlive = true;

        /// <summary>
        /// While true, Update advances spawnController and DrawSpawnEffect draws it. Update clears
        /// the flag once the animation has ended.
        /// </summary>
        public bool IsSpawn;
        private bool disappear;

        #region Constructor
        //Good constructor
        public Enemy(Vector2 pos)
        {
            this.pos = pos;
            conTime = 1f;
            IsAlive = true;
            origin = new Vector2(50, 50);
            // The animation starts here, but Update only advances it while IsSpawn or Disappear is
            // true. A caller therefore sets IsSpawn to play the arrival effect.
            spawnController = new AnimController(spawnSprite, 30);
            spawnController.StartAnimation("Spawning", false, true, false);
        }        
        #endregion
        #region Update
        /// <summary>
        /// Two separate phases share spawnController. In the spawn phase, IsSpawn is cleared when
        /// the animation ends. In the disappear phase, IsAlive is set to false and Disappear is
        /// reset when the animation ends.
        /// </summary>
        public virtual void Update(float deltaTime){
            if (IsSpawn && !spawnController.AnimationHasEnded())
            {
                spawnController.Update(deltaTime);
            }
            else if (IsSpawn && spawnController.AnimationHasEnded())
            {
                IsSpawn = false;
            }
            if (Disappear && !spawnController.AnimationHasEnded())
            {
                spawnController.Update(deltaTime);
            }
            else if (Disappear && spawnController.AnimationHasEnded())
            {
                IsAlive = false;
                // This assignment goes through the Disappear property, which starts the Spawning
                // animation again. IsAlive is already false by then.
                Disappear = false;
            }
        }
        #endregion

        /// <summary>
        /// Rotation angle in radians, negated when drawn. Draw recomputes it from velocity while
        /// the enemy is alive, and ExploSlices sets it once in its constructor.
        /// </summary>
        protected float angle;
        #region Draw
        public virtual void Draw(SpriteBatch spriteBatch, bool IsActive){
            if (IsAlive){
                // Atan2(X, Y) measures the angle from the +Y axis. For example, velocity (0, 1)
                // gives 0, and (1, 0) gives π/2, which is drawn as -π/2.
                angle = (float)Math.Atan2(velocity.X, velocity.Y);
            }
            else if (GameplayScreen.Timer > 0)
            {
                if (IsActive)
                    angle += 0.1f;
            }
            // This class never creates animController, so a subclass must assign it before the
            // first Draw.
            animController.Draw(spriteBatch, Pos, -angle, scale);
            // The effect is drawn after the body, so it appears on top.
            DrawSpawnEffect(spriteBatch);
        }

        #region Disappear
        public bool Disappear
        {
            get { return disappear; }
            // Every assignment, true or false, starts the Spawning animation again with its last
            // flag set. Update's disappear phase then waits for that new run to end.
            set { disappear = value; spawnController.StartAnimation("Spawning", false, true, true); }
        }

        /// <summary>
        /// Draws the effect at the enemy's position and scale with no rotation, during either
        /// phase.
        /// </summary>
        public void DrawSpawnEffect(SpriteBatch spriteBatch)
        {
            if (IsSpawn || disappear)
            {
                spawnController.Draw(spriteBatch, pos, 0, scale);
            }
        }
        #endregion

        #endregion


        #region SetPositionAfterFlocking
        
        /// <summary>
        /// Adds the six steering vectors from the flocking step to velocity, doubling them while
        /// ComingAlive is true. It then caps the velocity's length at maxSpeed before moving.
        /// </summary>
        public void SetPositionAfterFlocking(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, Vector2 v5, Vector2 v6, float deltaTime)
        {
            if (ComingAlive)
                Velocity += (v1 + v2 + v3 + v4 + v5 + v6) * 2;
            else
                Velocity += (v1 + v2 + v3 + v4 + v5 + v6);

            //maximum speed restriction
            // Comparing squared lengths avoids a square root. Example: with maxSpeed = 100 and
            // velocity (300, 400) of length 500, the velocity becomes (0.6, 0.8) * 100 = (60, 80).
            if (velocity.X * velocity.X + velocity.Y * velocity.Y > maxSpeed * maxSpeed) { 
                velocity.Normalize();
                velocity *= maxSpeed; //summasta nopeudeksi, eli maksiminopeuden suuntainen vektori * maksiminopeus.
            }
       
            if(velocity.X > maxSpeed || velocity.Y > maxSpeed)
            {
                velocity.X = maxSpeed;
            }
            
            // X and Y are moved and resolved separately, so a wall touched on one axis blocks only
            // that axis and the enemy can slide along it. CheckCollision(true) handles side
            // contacts, and CheckCollision(false) handles top and bottom contacts.
            pos.X += Velocity.X * deltaTime;
            CheckCollision(true);

            pos.Y += Velocity.Y * deltaTime;
            CheckCollision(false);
            
            // Keeps the centre between 64 and one tile short of the far edge on each axis. For
            // example, with 20 columns X is held within [64, 1216].
            Pos = new Vector2(MathHelper.Clamp( Pos.X, 64, (GameplayScreen.walls.GetLength(0) -1)*64),MathHelper.Clamp(Pos.Y, 64, (GameplayScreen.walls.GetLength(1) -1)*64));
        }
        /// <summary>
        /// Works the same way as the six-vector overload, but sums seven steering vectors.
        /// </summary>
        public void SetPositionAfterFlocking(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, Vector2 v5, Vector2 v6, Vector2 v7, float deltaTime)
        {
            if (ComingAlive)
                Velocity += (v1 + v2 + v3 + v4 + v5 + v6 + v7) * 2;
            else
                Velocity += (v1 + v2 + v3 + v4 + v5 + v6 + v7);

            //maximum speed restriction
            if (velocity.X * velocity.X + velocity.Y * velocity.Y > maxSpeed * maxSpeed)
            {
                velocity.Normalize();
                velocity *= maxSpeed; //summasta nopeudeksi, eli maksiminopeuden suuntainen vektori * maksiminopeus.
            }

            if (velocity.X > maxSpeed || velocity.Y > maxSpeed)
            {
                velocity.X = maxSpeed;
            }

            pos.X += Velocity.X * deltaTime;
            CheckCollision(true);

            pos.Y += Velocity.Y * deltaTime;
            CheckCollision(false);

            Pos = new Vector2(MathHelper.Clamp(Pos.X, 64, (GameplayScreen.walls.GetLength(0) - 1) * 64), MathHelper.Clamp(Pos.Y, 64, (GameplayScreen.walls.GetLength(1) - 1) * 64));
        }
        #endregion

        #region Collision
        /// <summary>
        /// Uses the same scan and push as CheckCollision. When several wall corners are in range,
        /// it picks the one nearest along the other axis instead of the first one found.
        /// </summary>
        protected void CheckCollisionBoss(bool horizontal)
        {
            int startx;
            int stopx;
            int starty;
            int stopy = 0;
            //Find the coordinates for checking in two dimensional array
            startx = (int)((pos.X - radius) / 64);
            stopx = (int)((pos.X + radius) / 64);
            starty = (int)((pos.Y - radius) / 64);
            stopy = (int)((pos.Y + radius) / 64);

            // Clamping keeps the indices inside the walls array, so a circle that reaches past the
            // map scans only the edge tiles.
            startx = (int)MathHelper.Clamp(startx, 0, GameplayScreen.walls.GetLength(0) - 1);
            stopx = (int)MathHelper.Clamp(stopx, 0, GameplayScreen.walls.GetLength(0) - 1);
            starty = (int)MathHelper.Clamp(starty, 0, GameplayScreen.walls.GetLength(1) - 1);
            stopy = (int)MathHelper.Clamp(stopy, 0, GameplayScreen.walls.GetLength(1) - 1);

            int closestX, closestY = 0;
            List<Vector2> collisionVectors = new List<Vector2>();

            Rectangle temp;
            temp.Width = 64;
            temp.Height = 64;
            //Check for wall collision
            for (int i = startx; i <= stopx; i++)
            {
                // Both loops include stopx and stopy, so the tile holding the circle's far edge is
                // checked.
                for (int j = starty; j <= stopy; j++)
                {
                    // A cell value of 1 is a solid wall; any other value is ignored.
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        temp.X = i * 64;
                        temp.Y = j * 64;
                        //find the closest point to the center of the enemy
                        if (pos.X < temp.X)
                        {
                            closestX = temp.X;
                        }
                        else if (pos.X > temp.X + temp.Width)
                        {
                            closestX = temp.X + temp.Width;
                        }
                        else
                        {
                            closestX = (int)pos.X;
                        }

                        if (pos.Y < temp.Y)
                        {
                            closestY = temp.Y;
                        }
                        else if (pos.Y > temp.Y + temp.Height)
                        {
                            closestY = temp.Y + temp.Height;
                        }
                        else
                        {
                            closestY = (int)pos.Y;
                        }
                        //calculate the distance between the enemy midpoint and the closest corner of a wall and compare to the radius
                        if (CircleCollision(new Vector2(closestX - pos.X, closestY - pos.Y)))
                        {
                            //If there are more than one corner, wall, or moving object within the radius use the corner vectors to stop or bounce the object
                            if (horizontal)
                            {

                                // An offset under 1 pixel on Y means the centre is level with the
                                // tile, so the contact is on a side. The centre is set exactly
                                // radius outside the nearer vertical edge, and the scan stops.
                                // Example: with the tile at X 128, radius 18 and the centre at X
                                // 120, pos.X becomes 110.
                                if (pos.Y - closestY < 1 && pos.Y - closestY > -1)
                                {
                                    if (pos.X < temp.X + temp.Width / 2)
                                        pos.X = temp.X - radius;
                                    else
                                        pos.X = temp.X + temp.Width + radius;
                                    return;
                                }
                                else
                                {
                                    // Otherwise the contact is at a corner, and the point is kept
                                    // for the push below.
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }

                            }
                            else
                            {
                                // The vertical pass mirrors this. A centre within 1 pixel of the
                                // nearest X means top or bottom contact, which is resolved against
                                // the nearer horizontal edge.
                                if (pos.X - closestX < 1 && pos.X - closestX > -1)
                                {
                                    if (pos.Y < temp.Y + temp.Height / 2)
                                        pos.Y = temp.Y - radius;
                                    else
                                        pos.Y = temp.Y + temp.Height + radius;
                                    return;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }
                            }
                        }
                    }
                }
            }
            
            #region Collision change test;
            if (collisionVectors.Count == 0)
                return;

            // The horizontal pass chooses the corner with the smallest |dy|, with ties going to
            // the smaller |dx|, and the vertical pass swaps the axes. Each stored offset is
            // shorter than radius on both axes, so the starting value 1000 is always beaten while
            // radius stays below 1000.
            float lowest = 1000f;
            int index = 0;
            for (int i = 0; i < collisionVectors.Count; i++)
            {
                if (horizontal)
                {
                    float n = Math.Abs(collisionVectors[i].Y - pos.Y);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].X - pos.X) < Math.Abs(collisionVectors[index].X - pos.X))
                        {
                            index = i;
                        }
                    }
                }
                else
                {
                    float n = Math.Abs(collisionVectors[i].X - pos.X);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].Y - pos.Y) < Math.Abs(collisionVectors[index].Y - pos.Y))
                        {
                            index = i;
                        }
                    }
                }
            }
            // lowest is reused as the straight-line distance, and the centre is placed on the line
            // from the corner through the old centre, exactly radius away. Example: with corner
            // (128, 128), centre (120, 122) and radius 18, the distance is 10, so pos becomes (128
            // - 18*8/10, 128 - 18*6/10) = (113.6, 117.2). pos.Y is written first, but the X line
            // reads only pos.X, so the order does not change the result.
            lowest = (float)Math.Sqrt(((collisionVectors[index].Y - pos.Y) * (collisionVectors[index].Y - pos.Y)
                + (collisionVectors[index].X - pos.X) * (collisionVectors[index].X - pos.X)));
            pos.Y = (collisionVectors[index].Y - radius * (collisionVectors[index].Y - pos.Y) / lowest);
            pos.X = (collisionVectors[index].X - radius * (collisionVectors[index].X - pos.X) / lowest);
            #endregion
        }
        /// <summary>
        /// Pushes the enemy out of solid tiles along one axis, using the same scan as
        /// CheckCollisionBoss. When there are several corner contacts, it uses the first one
        /// stored, in scan order: columns left to right, and within each column rows top to bottom.
        /// </summary>
        protected void CheckCollision(bool horizontal)
        {
            int startx;
            int stopx;
            int starty;
            int stopy=0 ;
            //Find the coordinates for checking in two dimensional array
            startx = (int)((pos.X - radius) / 64);
            stopx = (int)((pos.X + radius) / 64);
            starty = (int)((pos.Y - radius) / 64);
            stopy = (int)((pos.Y + radius) / 64);

            startx = (int)MathHelper.Clamp(startx, 0, GameplayScreen.walls.GetLength(0) - 1);
            stopx = (int)MathHelper.Clamp(stopx, 0, GameplayScreen.walls.GetLength(0) - 1);
            starty = (int)MathHelper.Clamp(starty, 0, GameplayScreen.walls.GetLength(1) - 1);
            stopy = (int)MathHelper.Clamp(stopy, 0, GameplayScreen.walls.GetLength(1) - 1);

            int closestX, closestY = 0;
            List<Vector2> collisionVectors = new List<Vector2>();

            Rectangle temp;
            temp.Width = 64;
            temp.Height = 64;
            //Check for wall collision
            for (int i = startx; i <= stopx; i++)
            {
                for (int j = starty; j <= stopy; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        temp.X = i * 64;
                        temp.Y = j * 64;
                        //find the closest point to the center of the enemy
                        if (pos.X < temp.X)
                        {
                            closestX = temp.X;
                        }
                        else if (pos.X > temp.X + temp.Width)
                        {
                            closestX = temp.X + temp.Width;
                        }
                        else
                        {
                            closestX = (int)pos.X;
                        }

                        if (pos.Y < temp.Y)
                        {
                            closestY = temp.Y;
                        }
                        else if (pos.Y > temp.Y + temp.Height)
                        {
                            closestY = temp.Y + temp.Height;
                        }
                        else
                        {
                            closestY = (int)pos.Y;
                        }
                        //calculate the distance between the enemy midpoint and the closest corner of a wall and compare to the radius
                        if (CircleCollision(new Vector2(closestX - pos.X, closestY - pos.Y)))
                        {
                            //If there are more than one corner, wall, or moving object within the radius use the corner vectors to stop or bounce the object
                            if (horizontal)
                            {

                                if (pos.Y - closestY < 1 && pos.Y - closestY > -1)
                                {
                                    if (pos.X < temp.X + temp.Width / 2)
                                        pos.X = temp.X - radius;
                                    else
                                        pos.X = temp.X + temp.Width + radius;
                                    return;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }

                            }
                            else
                            {
                                if (pos.X - closestX < 1 && pos.X - closestX > -1)
                                {
                                    if (pos.Y < temp.Y + temp.Height / 2)
                                        pos.Y = temp.Y - radius;
                                    else
                                        pos.Y = temp.Y + temp.Height + radius;
                                    return;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }
                            }
                        }
                    }
                }
            }
            if (collisionVectors.Count == 0)
                return;

            // Moves the centre away from that first corner to exactly radius, as in
            // CheckCollisionBoss.
            float distance = (float)Math.Sqrt(((collisionVectors[0].Y - pos.Y) * (collisionVectors[0].Y - pos.Y)
               + (collisionVectors[0].X - pos.X) * (collisionVectors[0].X - pos.X)));
            pos.Y = (collisionVectors[0].Y - radius * (collisionVectors[0].Y - pos.Y) / distance );
            pos.X = (collisionVectors[0].X - radius * (collisionVectors[0].X - pos.X) / distance );
        }
        /// <summary>
        /// Uses the same detection, push and corner choice as CheckCollisionBoss. It returns true
        /// when it moved the centre and false when nothing was within radius; ExploSlices uses the
        /// result to end its flight.
        /// </summary>
        protected bool CheckCollisionBool(bool horizontal)
        {
            int startx;
            int stopx;
            int starty;
            int stopy = 0;
            //Find the coordinates for checking in two dimensional array
            startx = (int)((pos.X - radius) / 64);
            stopx = (int)((pos.X + radius) / 64);
            starty = (int)((pos.Y - radius) / 64);
            stopy = (int)((pos.Y + radius) / 64);

            startx = (int)MathHelper.Clamp(startx, 0, GameplayScreen.walls.GetLength(0) - 1);
            stopx = (int)MathHelper.Clamp(stopx, 0, GameplayScreen.walls.GetLength(0) - 1);
            starty = (int)MathHelper.Clamp(starty, 0, GameplayScreen.walls.GetLength(1) - 1);
            stopy = (int)MathHelper.Clamp(stopy, 0, GameplayScreen.walls.GetLength(1) - 1);

            int closestX, closestY = 0;
            List<Vector2> collisionVectors = new List<Vector2>();

            Rectangle temp;
            temp.Width = 64;
            temp.Height = 64;
            //Check for wall collision
            for (int i = startx; i <= stopx; i++)
            {
                for (int j = starty; j <= stopy; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        temp.X = i * 64;
                        temp.Y = j * 64;
                        //find the closest point to the center of the enemy
                        if (pos.X < temp.X)
                        {
                            closestX = temp.X;
                        }
                        else if (pos.X > temp.X + temp.Width)
                        {
                            closestX = temp.X + temp.Width;
                        }
                        else
                        {
                            closestX = (int)pos.X;
                        }

                        if (pos.Y < temp.Y)
                        {
                            closestY = temp.Y;
                        }
                        else if (pos.Y > temp.Y + temp.Height)
                        {
                            closestY = temp.Y + temp.Height;
                        }
                        else
                        {
                            closestY = (int)pos.Y;
                        }
                        //calculate the distance between the enemy midpoint and the closest corner of a wall and compare to the radius
                        if (CircleCollision(new Vector2(closestX - pos.X, closestY - pos.Y)))
                        {
                            //If there are more than one corner, wall, or moving object within the radius use the corner vectors to stop or bounce the object
                            if (horizontal)
                            {

                                if (pos.Y - closestY < 1 && pos.Y - closestY > -1)
                                {
                                    if (pos.X < temp.X + temp.Width / 2)
                                        pos.X = temp.X - radius;
                                    else
                                        pos.X = temp.X + temp.Width + radius;
                                    return true;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }

                            }
                            else
                            {
                                if (pos.X - closestX < 1 && pos.X - closestX > -1)
                                {
                                    if (pos.Y < temp.Y + temp.Height / 2)
                                        pos.Y = temp.Y - radius;
                                    else
                                        pos.Y = temp.Y + temp.Height + radius;
                                    return true;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }
                            }
                        }
                    }
                }
            }
            if (collisionVectors.Count == 0)
                return false;

            float lowest = 1000f;
            int index = 0;
            for (int i = 0; i < collisionVectors.Count; i++)
            {
                if (horizontal)
                {
                    float n = Math.Abs(collisionVectors[i].Y - pos.Y);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].X - pos.X) < Math.Abs(collisionVectors[index].X - pos.X))
                        {
                            index = i;
                        }
                    }
                }
                else
                {
                    float n = Math.Abs(collisionVectors[i].X - pos.X);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].Y - pos.Y) < Math.Abs(collisionVectors[index].Y - pos.Y))
                        {
                            index = i;
                        }
                    }
                }
            }
            lowest = (float)Math.Sqrt(((collisionVectors[index].Y - pos.Y) * (collisionVectors[index].Y - pos.Y)
                + (collisionVectors[index].X - pos.X) * (collisionVectors[index].X - pos.X)));
            pos.Y = (collisionVectors[index].Y - radius * (collisionVectors[index].Y - pos.Y) / lowest);
            pos.X = (collisionVectors[index].X - radius * (collisionVectors[index].X - pos.X) / lowest);

            return true;
        }
        /// <summary>
        /// Uses the same scan, push and corner choice as the one-argument overload.
        /// </summary>
        protected bool CheckCollisionBool(bool horizontal, Vector2 oldPos)
        {
            int startx;
            int stopx;
            int starty;
            int stopy = 0;
            //Find the coordinates for checking in two dimensional array
            startx = (int)((pos.X - radius) / 64);
            stopx = (int)((pos.X + radius) / 64);
            starty = (int)((pos.Y - radius) / 64);
            stopy = (int)((pos.Y + radius) / 64);

            startx = (int)MathHelper.Clamp(startx, 0, GameplayScreen.walls.GetLength(0) - 1);
            stopx = (int)MathHelper.Clamp(stopx, 0, GameplayScreen.walls.GetLength(0) - 1);
            starty = (int)MathHelper.Clamp(starty, 0, GameplayScreen.walls.GetLength(1) - 1);
            stopy = (int)MathHelper.Clamp(stopy, 0, GameplayScreen.walls.GetLength(1) - 1);

            int closestX, closestY = 0;
            List<Vector2> collisionVectors = new List<Vector2>();

            Rectangle temp;
            temp.Width = 64;
            temp.Height = 64;
            //Check for wall collision
            for (int i = startx; i <= stopx; i++)
            {
                for (int j = starty; j <= stopy; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        temp.X = i * 64;
                        temp.Y = j * 64;
                        //find the closest point to the center of the enemy
                        if (pos.X < temp.X)
                        {
                            closestX = temp.X;
                        }
                        else if (pos.X > temp.X + temp.Width)
                        {
                            closestX = temp.X + temp.Width;
                        }
                        else
                        {
                            closestX = (int)pos.X;
                        }

                        if (pos.Y < temp.Y)
                        {
                            closestY = temp.Y;
                        }
                        else if (pos.Y > temp.Y + temp.Height)
                        {
                            closestY = temp.Y + temp.Height;
                        }
                        else
                        {
                            closestY = (int)pos.Y;
                        }
                        //calculate the distance between the enemy midpoint and the closest corner of a wall and compare to the radius
                        if (CircleCollision(new Vector2(closestX - pos.X, closestY - pos.Y)))
                        {
                            //If there are more than one corner, wall, or moving object within the radius use the corner vectors to stop or bounce the object
                            if (horizontal)
                            {

                                if (pos.Y - closestY < 1 && pos.Y - closestY > -1)
                                {
                                    if (pos.X < temp.X + temp.Width / 2)
                                        pos.X = temp.X - radius;
                                    else
                                        pos.X = temp.X + temp.Width + radius;
                                    return true;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }

                            }
                            else
                            {
                                if (pos.X - closestX < 1 && pos.X - closestX > -1)
                                {
                                    if (pos.Y < temp.Y + temp.Height / 2)
                                        pos.Y = temp.Y - radius;
                                    else
                                        pos.Y = temp.Y + temp.Height + radius;
                                    return true;
                                }
                                else
                                {
                                    collisionVectors.Add(new Vector2(closestX, closestY));
                                }
                            }
                        }
                    }
                }
            }
            if (collisionVectors.Count == 0)
                return false;

            float lowest = 1000f;
            int index = 0;
            for (int i = 0; i < collisionVectors.Count; i++)
            {
                if (horizontal)
                {
                    float n = Math.Abs(collisionVectors[i].Y - pos.Y);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].X - pos.X) < Math.Abs(collisionVectors[index].X - pos.X))
                        {
                            index = i;
                        }
                    }
                }
                else
                {
                    float n = Math.Abs(collisionVectors[i].X - pos.X);
                    if (n < lowest)
                    {
                        lowest = n;
                        index = i;
                    }
                    else if (n == lowest)
                    {
                        if (Math.Abs(collisionVectors[i].Y - pos.Y) < Math.Abs(collisionVectors[index].Y - pos.Y))
                        {
                            index = i;
                        }
                    }
                }
            }
            lowest = (float)Math.Sqrt(((collisionVectors[index].Y - pos.Y) * (collisionVectors[index].Y - pos.Y)
                + (collisionVectors[index].X - pos.X) * (collisionVectors[index].X - pos.X)));
            pos.Y = (collisionVectors[index].Y - radius * (collisionVectors[index].Y - pos.Y) / lowest);
            pos.X = (collisionVectors[index].X - radius * (collisionVectors[index].X - pos.X) / lowest);

            return true;
        }
        #endregion
        #region CircleCollision
        /// <summary>
        /// point is the offset from the enemy centre. Squared lengths are compared, so no square
        /// root is needed, and a point exactly at radius is not a hit.
        /// </summary>
        protected bool CircleCollision(Vector2 point){

            if (point.X * point.X + point.Y * point.Y < radius * radius)
                return true;
            else
                return false;
        }
        #endregion
    } 
}
