/*
 * Drives a guard enemy through a four-state cycle kept in guardState. It stays calm until the
 * player comes within innerRadius, winds up angry for one second, dashes in a straight line toward
 * where the player was, then cools down for two seconds. After the cooldown it goes back to angry
 * or calm depending on the player's distance. The caller passes the player's position and this
 * guard's index in the shared guard list, which the rage state uses to push apart overlapping
 * raging guards. One Timer serves every timed state and is reset at each transition, and Draw
 * picks the dash sprite from the velocity direction instead of rotating the image.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;

namespace WP7Harj02.GameObjects.Enemies
{
    class GuardSoul : Enemy
    {
        /// <summary>
        /// Shared by all guards; the constructor hands it to a new AnimController, so SetSprite has
        /// to run before guards are created.
        /// </summary>
        private static Sprite sprite;
        public enum GuardState
        {
            calm,
            angry,
            rage,
            coolDown
        }
        /// <summary>
        /// Read by other guards inside the rage loop to find which of them are also raging.
        /// </summary>
        public GuardState guardState;

        /// <summary>
        /// Seconds spent in the current timed state; it accumulates in angry, rage and cooldown and
        /// is zeroed whenever the state changes.
        /// </summary>
        private float Timer;
        private float angryTime = 1.0f; // Time until adjusting speed and flying towards player
        private float rageTime = 1.0f; // Time spent raging, then cooldown
        private float coolDownTime = 2.0f; // Time until the enemy active again
        public int dmg = 85;

        private float normalSpeed = 150; // Normally speed on the patrol
        private float rageSpeed = 500;
        private float coolDownSpeed = 150; // Speed on cooldown, same as normal speed

        Vector2 m_target;

        #region GETSETS

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }
        #endregion

        public GuardSoul(Vector2 pos)
            : base(pos)
        {
            radius = 52.0f;
            scale = 1.0f;
            animController = new AnimController(sprite,30);
            Speed = normalSpeed;
            guardState = GuardState.calm;

            // Player detection distance used in calm and at the end of cooldown, compared against
            // the distance between centres.
            innerRadius = 264.0f;
            // Set after the field initializer, so dmg ends up 30, not 85.
            dmg = 30;
        }

        /// <summary>
        /// thisIndex must be this guard's position in Objects.enemyObjects for the GUARD type,
        /// since the overlap loop skips only that entry. Spawning or disappearing guards go to the
        /// base Update and skip the state machine, but the animation still advances at the end.
        /// </summary>
        public void Update(float deltaTime, Vector2 pPos, float pRadius, int thisIndex)
        {
            if (IsSpawn || Disappear) { base.Update(deltaTime); }
            else
            {
                switch (guardState)
                {
                    case GuardState.calm:
                        // Strict test: with innerRadius 264, a player 263 units away triggers and
                        // one exactly 264 away does not.
                        if (Tools.DistanceSquared(pPos, pos, innerRadius))
                        {
                                guardState = GuardState.angry;
                                animController.StartAnimation("Angry",false,true);
                        }
                        break;
                    case GuardState.angry:
                        {
                            Timer += deltaTime;
                            // The direction is sampled only here, so the dash heads to where the
                            // player stood at the end of the one-second wind-up and does not track
                            // them afterwards.
                            if (angryTime <= Timer)
                            {
                                Vector2 direction = new Vector2(pPos.X - pos.X, pPos.Y - pos.Y);
                                // Skips the zero vector that occurs when the guard sits exactly on
                                // the player, because it cannot be normalized; velocity then keeps
                                // its previous value.
                                if (direction.X != 0 || direction.Y != 0)
                                {
                                    direction.Normalize();
                                    angle = (float)Math.Atan2(-direction.X, -direction.Y);
                                    // Example: a player 300 units straight to the right gives
                                    // direction (1, 0) after normalizing and velocity (500, 0).
                                    velocity = direction * rageSpeed;
                                }
                                Timer = 0;

                                guardState = GuardState.rage;
                                animController.StartAnimation("AttackEast",false,false);

                            }
                            break;
                        }
                    case GuardState.rage: // Attack
                        {
                            Timer += deltaTime;
                            if (rageTime > Timer)
                            {
                                // Solving collision problem between enemies while raging
                                for (int i = 0; i < Objects.enemyObjects[(int)Objects.EnemyTypes.GUARD].Count; ++i)
                                {
                                    if (i != thisIndex)
                                    {
                                        GuardSoul soulTemp = (GuardSoul)Objects.enemyObjects[(int)Objects.EnemyTypes.GUARD][i];
                                        if (soulTemp.guardState == GuardState.rage
                                            && Tools.DistanceSquared(this.pos, soulTemp.pos, this.radius + soulTemp.radius))
                                        {
                                            float distance = (this.radius + soulTemp.radius) - Tools.Distance(this.pos, soulTemp.pos);
                                            Vector2 pushDir = soulTemp.pos - this.pos;
                                            pushDir.Normalize();

                                            this.pos -= pushDir * distance / 2;
                                            soulTemp.Pos += pushDir * distance / 2;
                                        }
                                    }
                                }

                                // Movement is split by axis so CheckCollisionBool can test the X
                                // move and the Y move separately; it is called with true after the
                                // X step and false after the Y step.
                                pos.X += velocity.X * deltaTime;
                                if (CheckCollisionBool(true))
                                {
                                    Timer = 0;
                                    guardState = GuardState.coolDown;
                                    Speed = coolDownSpeed;
                                    animController.StartAnimation("Cooldown",false,false);
                                    velocity = Vector2.Zero;

                                    // Ends the frame early, so neither the Y step nor
                                    // animController.Update runs this frame.
                                    return;
                                }
                                pos.Y += velocity.Y * deltaTime;
                                if (CheckCollisionBool(false))
                                {
                                    Timer = 0;
                                    guardState = GuardState.coolDown;
                                    Speed = coolDownSpeed;
                                    animController.StartAnimation("Cooldown",false,false);
                                    velocity = Vector2.Zero;
                                }
                            }
                            else 
                            {
                                // Rage time ran out without a hit; unlike the collision branches,
                                // velocity is not zeroed, but this Update applies velocity only in
                                // the rage state.
                                Timer = 0;
                                guardState = GuardState.coolDown;
                                Speed = coolDownSpeed;
                                animController.StartAnimation("Cooldown",false,false);
                            }
                            break;
                        }
                    case GuardState.coolDown:
                        {
                            Timer += deltaTime;
                            if (coolDownTime <= Timer)
                            {
                                // A player still in range after cooldown skips calm and starts a
                                // new wind-up directly; Speed stays at coolDownSpeed, which equals
                                // normalSpeed.
                                if (Tools.DistanceSquared(pPos, pos, innerRadius))
                                {
                                    guardState = GuardState.angry;
                                    animController.StartAnimation("Angry", false, true);
                                }
                                else
                                {
                                    guardState = GuardState.calm;
                                    Speed = normalSpeed;
                                    animController.StartAnimation("Patrol", false, false);
                                }
                                Timer = 0;
                            }
                            break;
                        }
                }
            }

            // Runs for every state and for spawn and disappear frames alike, except after the
            // early return above.
            animController.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch, bool IsActive)
        {
            string animationTemp;

            if (!Disappear && IsAlive)
            {
                if (guardState == GuardState.rage)
                {
                    // Atan2 with X first measures the angle from the +Y axis, so 0 means moving
                    // straight down the screen, and the sign follows the X direction.
                    angle = (float)Math.Atan2(velocity.X, velocity.Y);
                    // attack sprite direction according rotation
                    animationTemp = "Attack";
                    // Bands by absolute angle: above 112.5 degrees adds North, below 67.5 adds
                    // South, and between 22.5 and 157.5 adds East or West by sign. Example:
                    // velocity (300, -400) gives about 143 degrees and "AttackNorthEast", (500, 0)
                    // gives 90 degrees and "AttackEast", and (0, 500) gives 0 and "AttackSouth".
                    if (Math.Abs(angle) > Math.PI / 1.6) { animationTemp += "North"; }
                    else if (Math.Abs(angle) < Math.PI * 3 / 8) { animationTemp += "South"; }
                    if (Math.Abs(angle) > Math.PI / 8 && Math.Abs(angle) < Math.PI * 7 / 8)
                    {
                        if (angle > 0) { animationTemp += "East"; }
                        else { animationTemp += "West"; }
                    }
                    animController.StartAnimation(animationTemp, true, false);

                    animController.Draw(spriteBatch, Pos, 0.0f, scale);

                    // The direction lives in the chosen animation, so the image is drawn unrotated
                    // and rotation is cleared afterwards.
                    angle = 0.0f;
                }
                else
                {
                    animController.Draw(spriteBatch, Pos, 0.0f, scale);
                }
            }

            // Drawn over the body, or on its own once Disappear hides the body.
            if (IsSpawn || Disappear)
            {
                DrawSpawnEffect(spriteBatch);
            }
        }
    }
}
