/*
 * Enemy that latches onto the player for a while and then runs away. Update drives four states:
 * Normal turns into Chase when the player comes within activateRadius. Chase falls back to Normal
 * when the player leaves that radius, or turns into Grab when the two circles touch. Grab pins the
 * enemy at a fixed offset from the player for grabTime seconds, and Stun pushes it straight away
 * from the player for stunTime seconds before Normal resumes. While IsSpawn is set, only the base
 * spawn update runs. SetSprite must be called before any Grabber is built, because the constructor
 * hands the static sprite to its AnimController.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;

namespace WP7Harj02.GameObjects.Enemies
{
    class Grabber : Enemy
    {
        public enum GrabState { Normal, Chase, Grab, Stun };
        private static Sprite sprite;
        private float activateRadius;
        public GrabState grabState;
        private float timer;
        /// <summary>
        /// True from ActivateGrabState until the Grab timer runs out; false in every other state.
        /// </summary>
        public bool grab;
        public static int grabValue = 300;
        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }
        private float grabTime = 3f;
        private float stunTime = 0.5f;

        public Grabber(Vector2 pos)
            : base(pos)
        {
            this.radius = 14;
            this.scale = 1;
            // The activation radius comes from the shared enemy effect table, separate from the
            // collision radius set above.
            this.activateRadius = Enemy_AI.EnemyEffectValues.enemyType[5].radiusSize[0];
            // maxSpeed sets the Stun flee speed: 100 here gives 200 units per second, because
            // Stun multiplies it by 2.
            this.maxSpeed = 100;
            this.animController = new AnimController(sprite, 30); //Vaikutus toistonopeuteen
            this.animController.StartAnimation("Move", true, false, false);
            this.grabState = GrabState.Normal;
        }

        public void ActivateGrabState()
        {
            // Restarting the timer makes the grab last the full grabTime from this moment.
            this.timer = 0;
            this.grabState = GrabState.Grab;
            this.grab = true;
            this.animController.StartAnimation("Grab", true, false, false);
        }

        public void Update(float deltaTime, Vector2 pPos, float pRadius)
        {
            if (IsSpawn)
            {
                base.Update(deltaTime);
            }
            else
            {
                switch (grabState)
                {
                    case GrabState.Normal:
                        if (Tools.DistanceSquared(pPos, this.pos, activateRadius))
                        {
                            this.animController.StartAnimation("Grab", true, false, false);
                            this.grabState = GrabState.Chase;
                        }
                        break;

                    case GrabState.Chase:
                        if (!Tools.DistanceSquared(pPos, this.pos, activateRadius))
                        {
                            this.grabState = GrabState.Normal;
                            this.animController.StartAnimation("Move", true, false, false);
                        }
                        else if (Tools.DistanceSquared(pPos, this.pos, pRadius + this.radius))
                        {
                            this.ActivateGrabState();
                            // Storing the offset at contact keeps the enemy on the same spot
                            // relative to the player for the whole Grab.
                            this.relPos = this.Pos - pPos;
                        }

                        // X and Y are moved separately, each followed by its own CheckCollision
                        // call: true for the X step, false for the Y step.
                        this.pos.X += this.velocity.X * deltaTime;
                        this.CheckCollision(true);
                        this.pos.Y += this.velocity.Y * deltaTime;
                        this.CheckCollision(false);
                        break;

                    case GrabState.Grab:

                        timer += deltaTime;
                        // Example: with grabTime 3, the enemy follows the player until the summed
                        // deltaTime reaches 3 seconds, then enters Stun with grab cleared.
                        if (grabTime > timer)
                        {
                            this.pos = pPos + relPos;
                        }
                        else
                        {
                            this.timer = 0;
                            this.grabState = GrabState.Stun;
                            this.grab = false;
                            // The Move animation keeps its current frame but plays backwards while
                            // stunned.
                            animController.StartAnimation("Move", true, false, true);
                        }

                        break;

                    case GrabState.Stun:

                        timer += deltaTime;
                        if (stunTime > timer)
                        {
                            Vector2 diff = new Vector2(pPos.X - this.pos.X, pPos.Y - this.pos.Y);
                            // A zero difference is not normalized, since that would give NaN; the
                            // enemy then keeps its previous velocity and angle.
                            if (diff.X != 0 || diff.Y != 0)
                            {
                                diff.Normalize();
                                // Example: player directly to the right gives diff (1, 0), so
                                // angle = Atan2(-1, -0) = -π/2 and velocity = (-200, 0).
                                this.angle = (float)Math.Atan2(-diff.X, -diff.Y);
                                this.velocity = -diff * this.maxSpeed * 2;
                            }

                            this.pos.X += this.velocity.X * deltaTime;
                            this.CheckCollision(true);
                            this.pos.Y += this.velocity.Y * deltaTime;
                            this.CheckCollision(false);
                        }
                        else
                        {
                            // The timer is reset here and on leaving Grab, so each timed state
                            // measures from its own start.
                            this.grabState = GrabState.Normal;
                            this.animController.StartAnimation("Move", true, false, false);
                            this.timer = 0;
                        }

                        break;
                }
            }
            // Skipping the update during Grab holds the animation on the frame it had when the
            // grab began.
            if (grabState != GrabState.Grab)
                animController.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch, bool IsActive)
        {
            // Drawn with rotation 0, so angle does not affect how the enemy is drawn here.
            animController.Draw(spriteBatch, pos, 0, scale);
            if (IsSpawn)
            {
                DrawSpawnEffect(spriteBatch);
            }
        }

    }
}
