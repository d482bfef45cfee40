/*
 * Simulates and draws the player's orb. Each frame Update drains its health, steers it toward a
 * target point with capped acceleration and braking, and moves it one axis at a time. After each
 * axis it calls CheckCollision to push the orb out of wall tiles in GameplayScreen.walls.
 * SetSoulEnergy heals it, raises its health cap, grows it and builds the score multiplier;
 * BeDamage does the reverse and starts a grace period that Update counts down. Update or Kill
 * starts the death animation, and CheckDeath reports when it ends. Draw picks an eight-way facing
 * animation, and DrawHp paints the health bar, score and multiplier.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;
using WP7Harj02.GameObjects.Enemies;
using TiledLib;
using WP7Harj02.Screens;

namespace WP7Harj02
{
    /// <summary>
    /// Position, radius, scale, IsAlive and animController are inherited from Obj. Positions are in
    /// pixels, and walls are 64-pixel tiles.
    /// </summary>
    class Ball : Obj
    {
        private Vector2 m_target;               // tähän pallon liike perustuu
        /// <summary>
        /// Measured in pixels per second. Update adds to it from accel, clamps its length to
        /// maxSpeed and integrates it into pos.
        /// </summary>
        public Vector2 velocity;                // nopeus xy-suunassa
        /// <summary>
        /// Both rates are in pixels per second squared. At 60 frames per second each one is 60 px/s
        /// per frame, so from rest the ball reaches the 700 cap in about 12 frames.
        /// </summary>
        private const float accel = 3600f;      // kiihtyvyys
        private const float decel = 3600f;      // jarrutusvoima
        private bool bossStage;
        private const float speedingDecel = 2800;   // lisäjarrutusvoima kun pallo ylittää sille määrätyn max-nopeuden
        /// <summary>
        /// A running total that sets maxHp through maxDiv. BeDamage subtracts damage from it, so it
        /// can drop below zero, but maxHp is not lowered until Reset.
        /// </summary>
        public int soulEnergy;
        private const int startMax = 100;
        /// <summary>
        /// Also the height in pixels of the health bar in DrawHp.
        /// </summary>
        private int maxHp = startMax;
        /// <summary>
        /// Kept as a float so the small per-frame drain in Update accumulates. SetSoulEnergy caps
        /// it at maxHp.
        /// </summary>
        private float hp = 66.666664f;          // pallon punaiset hp
        private int score;
        private float dimRate = origDimRate;    // nopeus minkä verran hp pienenee tietyajassa
        private const float maxDiv = 16f;       // kun valo käy pallossa, niin kuinka paljon kasvattaa pallon koko ylärajaa
        private const float div = 4f;           // kuinka paljo saatu energia kasvattaa pallon menettämättömiä hp:tä
        private float maxScale = 1.28f;         // kun valoa käytetty, niin jos scale ylittää tämä arvon niin ylimäärä vähennetään
        /// <summary>
        /// Stored in tenths: 10 is x1.0 and multiRoof 30 is x3.0. DrawHp divides it by 10 for
        /// display, and SetSoulEnergy multiplies raw energy by it.
        /// </summary>
        private int multiplier = 10;            // neljäsosan pisteiden multiplier
        private const int multiAdd = 1;         // kuinka paljo multipplier kasvaa per 1x valo otettu
        private const int multiRoof = 30;       // multiplierin katto (30/10 = 3.0)
        private const float origDimRate = 2.5f; // hp:n vähenemisnopeus normaalisti
        private const float dimAcc = 0.5f;      // kiihtyvyys hp:n vähenemisnopeuteen
        /// <summary>
        /// Measured in seconds. Update ends grace only once Timer has gone past this value.
        /// </summary>
        private int graceTime = 1;              // kuinka pitkään pallo on haavoittumaton kun se on ottanut vahinkoa
        public bool graceMode = false;      // true kun pallo on haavoittumaton
        private float Timer = 0;                // pallon haavoittumattomuus timer
        /// <summary>
        /// The baseline that SetSpeed subtracts from; maxSpeed is the live cap that Update uses.
        /// </summary>
        public float realMaxSpeed = 700f;       // alku nopeus, tätä voi muutta pienentäen mutta ei kasvattaa
        public float maxSpeed = 700f;           // nopeus mihin pallo voi kiihtyä ajan kanssa
        const float minMaxSpeed = 50;           // maxspeedille min arvo
        private Vector2 direction = Vector2.Zero;    // pallon suunta
        private bool PushMode = false;
        private float PushTime = 0.22f;
        private float PushTimer = 0f;
        private bool flick = false;
        private bool dangerFlick;
        private bool playDeathSound = true;
        private int hue = 0;     //   edustavat pallon värejä
        private int lum = 120;   //   kun osuu ansaan
        private int sat = 240;   //

        /// <summary>
        /// Turning the boss stage on refills hp to maxHp. While it is on, Update skips the health
        /// drain and the multiplier reset, and BeDamage drops no souls.
        /// </summary>
        public bool BossStage
        {
            get
            {
                return bossStage;
            }
            set
            {
                if (value) hp = maxHp;
                bossStage = value;
            }
        }

        /// <summary>
        /// Read-only here; only SetSoulEnergy, BeDamage and Reset change it.
        /// </summary>
        public int Score
        {
            get
            {
                return score;
            }
        }

        /*constructor for the ball*/
        public Ball(Vector2 pos, float radius, Sprite sprite)
            :base(pos, radius, sprite)
        {
            velocity = Vector2.Zero;
        }

        /// <summary>
        /// Lowers the cap by Value below realMaxSpeed, but only if the result stays at least
        /// minMaxSpeed; otherwise the previous cap is kept. Zero restores the full cap. Example:
        /// 300 gives 400, while 680 would give 20 and is ignored.
        /// </summary>
        public void SetSpeed(int Value)
        {
            if (Value != 0)
            {
                if ((realMaxSpeed - Value) >= minMaxSpeed) 
                    maxSpeed = realMaxSpeed - Value;
            }
            else
                maxSpeed = realMaxSpeed;
        }

        /// <summary>
        /// Returns per-run state to its starting values so the same Ball can start a new run.
        /// bossStage, maxSpeed and maxScale are left as they are.
        /// </summary>
        public void Reset()
        {            
			score = 0;
            radius = 32;  //  Player radius is 32 pixels
            scale = (2 * radius) / 100;
            graceTime = 1;
            multiplier = 10;
            graceMode = false;
            Timer = 0f;
            velocity = Vector2.Zero;
            direction = Vector2.Zero;
            IsAlive = true;
            // Replaces the Hurt or Die animation left over from the previous run with the
            // south-facing one.
            animController.StartAnimation("GoSouth", false, false, false);
            // Rearms the one-shot death sound in Update.
            playDeathSound = true;
            dimRate = origDimRate;
            maxHp = startMax;
            hp = 66.666664f;
            soulEnergy = 0;
        }

        /// <summary>
        /// Ignored once the ball is dead. Order matters here: the score uses the multiplier from
        /// before this pickup raises it, and the multiplier rises only if hp was above half before
        /// the heal is added.
        /// </summary>
        public void SetSoulEnergy(int _soulEnergy)
        {
            if (!IsAlive) return;

            soulEnergy += _soulEnergy;
            // Raises the cap to startMax plus soulEnergy/16 but never lowers it. For example, 320
            // total energy gives a cap of 120.
            if ((soulEnergy / maxDiv) + startMax > maxHp)
                maxHp = (int)(startMax + soulEnergy / maxDiv);

            // Example: 20 energy at multiplier 15 (x1.5) adds 300 points.
            score += _soulEnergy * multiplier;

            if (hp > (maxHp / 2f))
            {
                multiplier = multiplier + multiAdd;
                if (multiplier > multiRoof) multiplier = multiRoof;
            }

            // div is a float, so 20 energy heals exactly 5 hp.
            hp += _soulEnergy / div;

            if (hp > maxHp)
                hp = maxHp;

            //pallon kooksi ku otettu soulEnergya, katsotaan että ei laita yli maxScalen
            if (this.scale != maxScale)
            {
                // Growth shrinks with the square of scale relative to 0.64: 20 energy adds 0.02 at
                // scale 0.64 but only 0.005 at 1.28. One step may overshoot maxScale, and the next
                // pickup then snaps it back to maxScale.
                if (this.Scale < maxScale)
                    this.Scale += (_soulEnergy / 1000f) / ((scale / 0.64f) * (scale / 0.64f));
                else if (this.Scale > maxScale)
                    this.Scale = maxScale;

            }

            // Each pickup restarts the accelerating drain in Update from its base rate.
            this.dimRate = origDimRate;

        }

        /// <summary>
        /// Does nothing during grace, at zero hp or after death. It does not kill the ball itself;
        /// Update does that on its next call once hp has reached zero.
        /// </summary>
        public void BeDamage(int dmg)
        {
            if (graceMode || (hp == 0 || !IsAlive)) return;

            AudioPlayer.PlaySound("OUCH");

            // Any hit drops the multiplier back to x1.0 and starts the grace period that Update
            // times.
            multiplier = 10;
            graceMode = true;
            animController.StartAnimation("Hurt", false, false, false);

            // The penalty is damage times 30, floored at zero.
            score -= (dmg * multiRoof);
            if (score < 0) score = 0;

            soulEnergy -= dmg;
            // The hp from before the hit decides how many souls the loop below may drop.
            float tempHp = hp;
            //pallon hp vähenee
            hp -= dmg / div;
            if (hp < 0) hp = 0;


            // pudotetaan mustat soulit pallon menettettyä hp:tä
            for (int i = 0; i < 3 && i * 10 < dmg; i++)
            {
                // The loop drops one soul per started 10 points of damage, at most three. For
                // example, 25 damage runs i = 0, 1 and 2, while 10 damage runs only i = 0. The
                // whole drop stops once GameplayScreen.currSouls reaches 60.
                if (GameplayScreen.currSouls >= 60) return;

                // Soul i drops only if the ball had more than i*10 hp before the hit, and never in
                // the boss stage.
                if (tempHp > (i * 10) && !bossStage)
                {

                    OutSoul outsoul = new OutSoul(this.pos);

                    // Each soul starts at scale 0 and coming alive, placed at the ball, and joins
                    // enemyObjects[0]; currSouls is raised to match.
                    outsoul.ComingAlive = true;
                    outsoul.IsAlive = true;
                    outsoul.Scale = 0f;
                    outsoul.ConTime = 0f;

                    Objects.enemyObjects[0].Add(outsoul);
                    GameplayScreen.currSouls++;

                }
            }
        } 

        /// <summary>
        /// Starts the death animation once; calling it again on a dead ball does nothing.
        /// </summary>
        public void Kill()
        {
            if (IsAlive)
            {
                IsAlive = false;
                animController.StartAnimation("Die", false, true, false);
            }
        }

        /// <summary>
        /// Reports whether the current animation has finished, which after Kill or an hp death is
        /// the Die animation.
        /// </summary>
        public bool CheckDeath()
        {
            if (animController.AnimationHasEnded()) return true;
            else return false;
        }

        /// <summary>
        /// target is the point the ball accelerates toward, and move says whether to steer this
        /// frame. A dead ball ignores move and only coasts.
        /// </summary>
        public void Update(float deltaTime, Vector2 target, bool move)
        {

            if (!IsAlive)
            {
                move = false;
            }

            //sallii pallon olla osumatta ansoihin. Pallon ansoihin osumisen jälkeen pallo on osumaton n sekuntia.
            if (graceMode)
            {
                // Timer counts up each frame during grace. On the first call after it exceeds
                // graceTime, grace ends and Timer is zeroed for the next hit.
                if (Timer > graceTime) { 
                    graceMode = false; 
                    Timer = 0; 
                } else { 
                    Timer = Timer + deltaTime; 
                }
            }

            // Outside the boss stage, the multiplier is lost while hp is under half, and health
            // drains at a rate that grows by dimAcc each second.
            if (!bossStage)
            {
                // pallon hp vähenee ajan kanssa
                if (hp < maxHp / 2f)
                    multiplier = 10;

                // Averaging the rate before and after this frame integrates the linear growth
                // exactly. From the base rate of 2.5 per second, ten seconds drain 2.5*10 +
                // 0.25*10² = 50 hp and end at 7.5 per second.
                float tempDimRate = dimRate;
                dimRate += dimAcc * deltaTime;
                hp = hp - deltaTime * (tempDimRate + dimRate) / 2;
            }
            //jos hp loppuu niin pallo inahtaa
            if (IsAlive && hp <= 0)
            {
                // Zero or negative hp kills the ball, starts the Die animation and clamps hp to
                // zero.
                IsAlive = false;
                animController.StartAnimation("Die", false, true, false);
                hp = 0;
            }

            // Plays once per run, on the first frame the current animation is past frame 28. Reset
            // rearms it.
            if (playDeathSound && animController.GetCurrentFrame() > 28)
            {
                GameStateManagement.AudioPlayer.PlaySound("PlayerDeath");
                playDeathSound = false;
            }


            /*pallon liikkeen ohjaus*/
            m_target = target;
            if (move)
            {
                Vector2 acceleration = Vector2.Zero;
                acceleration = new Vector2(target.X - this.pos.X, target.Y - this.pos.Y);
                // The raw offset to the target is kept in direction so Draw can face that way. It
                // is then normalized so the acceleration is the same at any distance.
                direction = acceleration;
                // A ball already at the target gets no push, which also avoids normalizing a zero
                // vector.
                if (acceleration.X != 0 || acceleration.Y != 0)
                {
                    acceleration.Normalize();
                    velocity += acceleration * accel * deltaTime;
                    // Caps the speed by rescaling the whole vector, so the direction is kept.
                    if (velocity.LengthSquared() > maxSpeed * maxSpeed)
                    {
                        velocity.Normalize();
                        velocity *= maxSpeed;
                    }
                }
            }
            else if (IsAlive)
            {
                // Without steering, speed drops by decel per second. A speed above maxSpeed, which
                // happens after SetSpeed lowers the cap, is first cut to the cap. Example at 1/60
                // s: 700 becomes 640, and once the speed is under 60 the ball stops dead.
                float length = velocity.Length();
                velocity.Normalize();
                if (length > maxSpeed)
                {
                    velocity *= maxSpeed;
                }
                else if (length > Ball.decel * deltaTime)
                {
                    velocity *= length - Ball.decel * deltaTime;
                }
                else
                {
                    velocity = Vector2.Zero;
                }


            }
            else
            {
                // A dead ball brakes at a fixed 1200 pixels per second squared, a third of the
                // live braking, so it slides farther. CheckCollision reverses it on flat wall
                // hits.
                float length = velocity.Length();
                velocity.Normalize();
                if (length > maxSpeed)
                {
                    velocity *= maxSpeed;
                }
                else if (length > 1200f * deltaTime)
                {
                    velocity *= length - 1200f * deltaTime;
                }
                else
                {
                    velocity = Vector2.Zero;
                }
            }


            //liikkuu eri suuntiin liikkuessa voi mennä seinän läpi, siksi pitää kutsua checkcollision erikseen eri suuntiin.
            if (velocity != Vector2.Zero)
                this.pos.X += velocity.X * deltaTime;

            // X is moved and resolved before Y so each push-out only corrects the axis that just
            // moved. Passing true tells CheckCollision that X moved.
            CheckCollision(true);

            if (velocity != Vector2.Zero)
                this.pos.Y += velocity.Y * deltaTime;

            CheckCollision(false);

            animController.Update(deltaTime);

        }

        /*checks if ball and wall are in collision*/
        private void CheckCollision(bool horizontal)
        {
            // Scans only the tiles under the ball's bounding box, 64 pixels each, where a walls
            // value of 1 marks a wall. For each wall tile, the point nearest the centre is found
            // by clamping, and if it lies inside the radius the ball is pushed out.
            int tileLeft, tileRight, tileTop;
            int tileBottom = 0;

            tileLeft = (int)((this.pos.X - this.radius) / 64);
            tileRight = (int)((this.pos.X + this.radius) / 64);
            tileTop = (int)((this.pos.Y - this.radius) / 64);
            tileBottom = (int)((this.pos.Y + this.radius) / 64);

            // Clamping keeps a ball that is partly off the map from indexing outside walls.
            tileLeft = (int)MathHelper.Clamp(tileLeft, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileRight = (int)MathHelper.Clamp(tileRight, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileTop = (int)MathHelper.Clamp(tileTop, 0, GameplayScreen.walls.GetLength(1) - 1);
            tileBottom = (int)MathHelper.Clamp(tileBottom, 0, GameplayScreen.walls.GetLength(1) - 1);

            int circleX, circleY;
            List<Vector2> nearRecs = new List<Vector2>();

            Rectangle rec = new Rectangle();
            rec.Width = 64;
            rec.Height = 64;

            /*seinäblockien läpi käydään ja katsotaan koskeeko niiden mikään pallon ulkoreunoista*/
            for (int i = tileLeft; i <= tileRight; i++)
            {
                for (int j = tileTop; j <= tileBottom; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        rec.X = i * 64;
                        rec.Y = j * 64;

                        // Clamping the centre to the rectangle gives the tile's nearest point.
                        // When the centre lies within the tile's span on one axis, that coordinate
                        // is the centre's own value truncated to an int.
                        if (this.pos.X < rec.X) circleX = rec.X;
                        else if (this.pos.X > rec.X + rec.Width) circleX = rec.X + rec.Width;
                        else circleX = (int)this.pos.X;

                        if (this.pos.Y < rec.Y) circleY = rec.Y;
                        else if (this.pos.Y > rec.Y + rec.Height) circleY = rec.Y + rec.Height;
                        else circleY = (int)this.pos.Y;

                        if (CircleCollision(circleX - pos.X, circleY - pos.Y))
                        {
                            //poistaa jumiutumisen nurkkiin ja seiniin
                            if (horizontal)
                            {
                                // Within one pixel means the centre is level with the tile's face,
                                // so it is a flat side hit. The ball is placed radius away on
                                // whichever side of the tile's middle it is on, and the scan ends;
                                // a dead ball also has its X velocity and facing reversed, so it
                                // bounces. Other contacts are edges or corners met at an angle and
                                // are kept for the pass below.
                                if ((pos.Y - circleY < 1 && pos.Y - circleY > -1))
                                {
                                    if (pos.X < rec.X + rec.Width / 2) pos.X = rec.X - this.radius;
                                    else pos.X = rec.X + rec.Width + this.radius;
                                    if (!IsAlive)
                                    {
                                        direction.X *= -1;
                                        velocity.X *= -1;
                                    }
                                    return;
                                }
                                else
                                {
                                    nearRecs.Add(new Vector2(circleX, circleY));
                                }
                            }
                            else
                            {
                                // Same as above with the axes swapped, for a vertical move.
                                if ((pos.X - circleX < 1 && pos.X - circleX > -1))
                                {
                                    if (pos.Y < rec.Y + rec.Height / 2) pos.Y = rec.Y - this.radius;
                                    else pos.Y = rec.Y + rec.Height + this.radius;
                                    if (!IsAlive)
                                    {
                                        direction.Y *= -1;
                                        velocity.Y *= -1;
                                    }
                                    return;
                                }
                                else
                                {
                                    nearRecs.Add(new Vector2(circleX, circleY));
                                }
                            }
                        }
                    }
                }
            }

            // Reached only when no flat hit occurred; with no contacts there is nothing to
            // resolve.
            if (nearRecs.Count == 0) return;

            // Picks the contact most in line with the centre across the moving axis (the smallest
            // |dy| for a horizontal move), breaking ties by the one nearer along it. 1000 is only
            // a starting bound; every contact is within the radius.
            float nearest = 1000;
            int index = 0;
            for (int i = 0; i < nearRecs.Count; i++)
            {
                if (horizontal)
                {
                    float dist = Math.Abs(nearRecs[i].Y - pos.Y);
                    if (dist < nearest)
                    {
                        nearest = dist;
                        index = i;
                    }
                    else if (dist == nearest)
                        if (Math.Abs(nearRecs[i].X - pos.X) < Math.Abs(nearRecs[index].X - pos.X))
                            index = i;

                }
                else
                {
                    float dist = Math.Abs(nearRecs[i].X - pos.X);
                    if (dist < nearest)
                    {
                        nearest = dist;
                        index = i;
                    }
                    else if (dist == nearest)
                        if (Math.Abs(nearRecs[i].Y - pos.Y) < Math.Abs(nearRecs[index].Y - pos.Y))
                            index = i;

                }
            }
            // Pushes the centre straight away from that contact until it is exactly radius away.
            // Example with radius 32: a centre at (115,110) against the corner at (128,128) is
            // 22.2 away, so it moves to about (109.3,102.1). A dead ball is not bounced here.
            nearest = (float)Math.Sqrt((nearRecs[index].Y - pos.Y) * (nearRecs[index].Y - pos.Y) + (nearRecs[index].X - pos.X) * (nearRecs[index].X - pos.X));
            pos.Y = nearRecs[index].Y - this.radius * (nearRecs[index].Y - pos.Y) / nearest;
            pos.X = nearRecs[index].X - this.radius * (nearRecs[index].X - pos.X) / nearest;

        }

        /// <summary>
        /// a and b are the offsets from the centre to a point. A point exactly at the radius does
        /// not count.
        /// </summary>
        private bool CircleCollision(float a, float b)
        {
            if (((a * a) + (b * b) < this.radius * this.radius))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports whether the ball overlaps any tile whose trap state is 2, using the same
        /// nearest-point test as the wall checks. The tile range is clamped to the size of walls,
        /// so the layer must be at least that large.
        /// </summary>
        public bool CheckTrapColl(TileLayer layer)
        {
            int tileLeft, tileRight, tileTop;
            int tileBottom = 0;

            tileLeft = (int)((this.pos.X - this.radius) / 64);
            tileRight = (int)((this.pos.X + this.radius) / 64);
            tileTop = (int)((this.pos.Y - this.radius) / 64);
            tileBottom = (int)((this.pos.Y + this.radius) / 64);

            tileLeft = (int)MathHelper.Clamp(tileLeft, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileRight = (int)MathHelper.Clamp(tileRight, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileTop = (int)MathHelper.Clamp(tileTop, 0, GameplayScreen.walls.GetLength(1) - 1);
            tileBottom = (int)MathHelper.Clamp(tileBottom, 0, GameplayScreen.walls.GetLength(1) - 1);

            List<Vector2> nearRecs = new List<Vector2> { };

            int circleX, circleY;

            Rectangle rec = new Rectangle {Width = 64, Height = 64};

            for (int i = tileLeft; i <= tileRight; i++)
            {
                for (int j = tileTop; j <= tileBottom; j++)
                {
                    // Types above 10 index Tile.STrapState() at Type - 11, so Type 11 is entry 0.
                    // Other types use the per-tile Tile.trapType, where 0 means no trap and n
                    // reads Tile.DTrapStates()[n - 1]; Type 1 is skipped outright.
                    int value = Convert.ToInt32(layer.Tiles[i,j].Properties["Type"].RawValue);

                    if (value > 10)
                    {
                        if (Tile.STrapState()[value - 11] != 2) continue;
                    }
                    else if (value == 1 || Tile.trapType[i, j] == 0 || Tile.DTrapStates()[Tile.trapType[i, j] - 1] != 2) continue;

                    rec.X = i * 64;
                    rec.Y = j * 64;

                    if (this.pos.X < rec.X) circleX = rec.X;
                    else if (this.pos.X > rec.X + rec.Width) circleX = rec.X + rec.Width;
                    else circleX = (int)this.pos.X;

                    if (this.pos.Y < rec.Y) circleY = rec.Y;
                    else if (this.pos.Y > rec.Y + rec.Height) circleY = rec.Y + rec.Height;
                    else circleY = (int)this.pos.Y;

                    if (CircleCollision(circleX - pos.X, circleY - pos.Y))
                    {
                        // Stops at the first overlapping tile in state 2.
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (IsAlive && !graceMode)
            {
                // Atan2 with X and Y swapped measures the angle from straight down (+Y), positive
                // toward +X. Beyond 112.5° adds North, under 67.5° adds South, and between 22.5°
                // and 157.5° adds East or West by sign, giving eight names. Example: direction (1,1)
                // is 45°, so GoSouthEast; (1,0) is 90°, so GoEast; a zero direction gives GoSouth.
                float angle = (float)Math.Atan2(direction.X, direction.Y);

                string wantedAnimation = "Go";
                if (Math.Abs(angle) > MathHelper.PiOver2 + MathHelper.PiOver4 / 2)
                    wantedAnimation += "North";
                else if (Math.Abs(angle) < MathHelper.PiOver4 + MathHelper.PiOver4 / 2)
                    wantedAnimation += "South";

                if (Math.Abs(angle) > MathHelper.PiOver4 / 2 && Math.Abs(angle) < MathHelper.PiOver4 / 2 + MathHelper.PiOver2 + MathHelper.PiOver4)
                {
                    if (angle > 0)
                        wantedAnimation += "East";
                    else
                        wantedAnimation += "West";
                }

                animController.StartAnimation(wantedAnimation, true, false, false);
                animController .Draw(spriteBatch, Pos, 0f, scale);
                angle = 0;

                return;
            }
            else if (!IsAlive || graceMode)
            {
                // While the ball is hurt or dead, the current Hurt or Die animation is drawn
                // without changing the facing.
                animController.Draw(spriteBatch ,Pos, 0f, scale);
            }
        }


        /// <summary>
        /// Draws at fixed screen positions: a bar whose height in pixels equals maxHp, with its
        /// bottom at y 670 and a 3-pixel frame.
        /// </summary>
        public void DrawHp(SpriteBatch spriteBatch, Texture2D dummy)
        {
            #region hp sponge
            // While GameplayScreen.Timer is positive, the frame alternates white and purple on
            // each call when hp is under 20% or during grace.
            if (GameplayScreen.Timer > 0)
            {
                if ((hp / maxHp) < 0.20f || graceMode)
                {
                    if (dangerFlick)
                    {
                        dangerFlick = false;
                        spriteBatch.Draw(dummy, new Rectangle(1227, 670 - maxHp - 3, 26, maxHp + 6), Color.White);
                    }
                    else
                    {
                        dangerFlick = true;
                        spriteBatch.Draw(dummy, new Rectangle(1227, 670 - maxHp - 3, 26, maxHp + 6), Color.Purple);
                    }

                }
                else
                    spriteBatch.Draw(dummy, new Rectangle(1227, 670 - maxHp - 3, 26, maxHp + 6), Color.White);
            }
            else
                spriteBatch.Draw(dummy, new Rectangle(1227, 670 - maxHp - 3, 26, maxHp + 6), Color.White);

            spriteBatch.Draw(dummy, new Rectangle(1227 + 3, 670 - maxHp, 20, maxHp), Color.Black);

            // The fill colour fades from green at full hp through yellow at half to red at zero.
            // At half, red is (int)127.5*2 = 254, and green is 256 clamped to 255.
            int colr = (int)(255 - ((hp / maxHp) * 255)) * 2;
            int colg = 255 * 2 - colr;
            colr = (int)MathHelper.Clamp((float)colr, 0, 255);
            colg = (int)MathHelper.Clamp((float)colg, 0, 255);
            spriteBatch.Draw(dummy, new Rectangle(1227 + 3, 670 - (int)hp, 20, (int)hp), new Color(colr, colg, 0));
            
            #endregion

            #region pisteet
            float textScale = 0.8f;
            // Using the measured width as the origin right-aligns the text at x 1270, scaled by
            // 0.8.
            spriteBatch.DrawString(GameplayScreen.Font, score.ToString(), new Vector2(1270, 0), Color.White, 0, new Vector2(GameplayScreen.Font.MeasureString(score.ToString()).X, 0), textScale, SpriteEffects.None, 0);

            if (multiplier % 10 != 0)   //   pitää huolen että esitettäessä .0 jos kerroin luku on täys ja muulloin desimaalin.
                spriteBatch.DrawString(GameplayScreen.Font, "x" + ((float)multiplier / 10).ToString(), new Vector2(1270, 40), Color.White, 0, new Vector2(GameplayScreen.Font.MeasureString("x" + ((float)multiplier / 10)).X, 0), textScale, SpriteEffects.None, 0);
            else
                spriteBatch.DrawString(GameplayScreen.Font, "x" + ((float)multiplier / 10) + ".0", new Vector2(1270, 40), Color.White, 0, new Vector2(GameplayScreen.Font.MeasureString("x" + ((float)multiplier / 10) + ".0").X, 0), textScale, SpriteEffects.None, 0);
            #endregion
        }

        /// <summary>
        /// Uses the same wall scan and circle test as CheckCollision, but only reports whether any
        /// wall tile still overlaps the ball, without moving it.
        /// </summary>
        public bool StillColliding()
        {

            int tileLeft, tileRight, tileTop;
            int tileBottom = 0;

            tileLeft = (int)((this.pos.X - this.radius) / 64);
            tileRight = (int)((this.pos.X + this.radius) / 64);
            tileTop = (int)((this.pos.Y - this.radius) / 64);
            tileBottom = (int)((this.pos.Y + this.radius) / 64);

            tileLeft = (int)MathHelper.Clamp(tileLeft, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileRight = (int)MathHelper.Clamp(tileRight, 0, GameplayScreen.walls.GetLength(0) - 1);
            tileTop = (int)MathHelper.Clamp(tileTop, 0, GameplayScreen.walls.GetLength(1) - 1);
            tileBottom = (int)MathHelper.Clamp(tileBottom, 0, GameplayScreen.walls.GetLength(1) - 1);

            int circleX, circleY;
            List<Vector2> nearRecs = new List<Vector2>();

            Rectangle rec = new Rectangle();
            rec.Width = 64;
            rec.Height = 64;

            for (int i = tileLeft; i <= tileRight; i++)
            {
                for (int j = tileTop; j <= tileBottom; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1)
                    {
                        rec.X = i * 64;
                        rec.Y = j * 64;

                        if (this.pos.X < rec.X) circleX = rec.X;
                        else if (this.pos.X > rec.X + rec.Width) circleX = rec.X + rec.Width;
                        else circleX = (int)this.pos.X;

                        if (this.pos.Y < rec.Y) circleY = rec.Y;
                        else if (this.pos.Y > rec.Y + rec.Height) circleY = rec.Y + rec.Height;
                        else circleY = (int)this.pos.Y;

                        if (CircleCollision(circleX - pos.X, circleY - pos.Y))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;

        }
    }
}
