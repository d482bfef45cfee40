/*
 * Runs a self-destructing enemy that moves calmly until the player's circle comes within reach. It
 * then plays a swelling animation and shakes for pumpUpTime seconds. At the end of the shake it
 * plays the explosion sound, spawns eight ExploSlices radiating from its position and marks itself
 * not alive. From then on it updates and prunes the slices every frame, and sets IsFullyDestroyed
 * once every slice is gone and the burst animation has ended. A separate spawn and disappear path
 * waits for the spawn effect and any disappearing slices to finish before the enemy counts as
 * fully destroyed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;

namespace WP7Harj02.GameObjects.Enemies
{
    class ExploSoul : Enemy
    {
        private static Sprite sprite;

        public enum ExploState
        {
            calm,
            pumpUp,
            shake,
            explode
        }
        public ExploState exploState;

        /// <summary>
        /// Counts seconds only in the shake state and is reset when the burst starts.
        /// </summary>
        public float Timer;


        /// <summary>
        /// Final flag for the owner, set only after the slices are gone; on the normal path the
        /// Boom animation must also have ended.
        /// </summary>
        public bool IsFullyDestroyed;

        public int dmg;

        /// <summary>
        /// Each call cuts 0.3 s from the shake so the burst comes sooner, for example 1.5 s becomes
        /// 1.2 s. It matters only while the shake is still counting; once pumpUpTime drops to zero
        /// or below, the next shake frame bursts.
        /// </summary>
        public void Explode()
        {
            pumpUpTime -= 0.3f;
        }

        public float pumpUpTime = 1.5f;

        private bool shake;

        public List<ExploSlices> exploSlices = new List<ExploSlices>();

        /// <summary>
        /// The trigger test adds the player's radius to this, so with pRadius 30 the enemy reacts
        /// when the centres are closer than 194.
        /// </summary>
        private float activateRadius = 164.0f;

        #region Getsets

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }

        #endregion

        public ExploSoul(Vector2 pos)
            : base(pos)
        {
            dmg = 30;
            radius = 35;
            animController = new AnimController(sprite,30);
            animController.StartAnimation("Move",false,false);
            Speed = 150; // Normal speed
            exploState = ExploState.calm;
            scale = 1;
        }

        public void Update(float deltaTime, Vector2 pPos, float pRadius)
        {
            if (IsSpawn || Disappear)
            {
                if (IsSpawn)
                {
                    // The spawn phase ends on the first frame after spawnController reports that
                    // its animation has finished.
                    if (spawnController.AnimationHasEnded())
                    {
                        IsSpawn = false;
                    }

                    else
                    {
                        spawnController.Update(deltaTime);
                    }
                }
                if (Disappear)
                {
                    // slicesDone stays true only if no slice is still in its Disappear phase; each
                    // such slice is advanced here, and the body waits for all of them.
                    bool slicesDone = true;
                    if (exploSlices.Count != 0)
                    {
                        for (int i = (exploSlices.Count - 1); i >= 0; i--)
                        {
                            if (exploSlices[i].Disappear)
                            {
                                exploSlices[i].Update(deltaTime);
                                slicesDone = false;
                            }
                        }
                    }
                    else
                    {
                        slicesDone = true;
                    }

                    if (spawnController.AnimationHasEnded())
                    {
                        if (slicesDone)
                        {
                            for (int i = (exploSlices.Count - 1); i >= 0; i--)
                            {
                                exploSlices.RemoveAt(i);
                            }
                            Disappear = false;
                            IsFullyDestroyed = true;
                        }
                    }
                    else
                    {
                        spawnController.Update(deltaTime);
                    }
                }
            }
            else
            {
                switch (exploState)
                {
                    case ExploState.calm:
                        if (Tools.DistanceSquared(pPos, pos, activateRadius + pRadius))
                        {
                            exploState = ExploState.pumpUp;
                            animController.StartAnimation("GoBoom", false, true);

                            velocity = Vector2.Zero;
                        }
                        break;
                    case ExploState.pumpUp:
                        if (animController.AnimationHasEnded())
                        {
                            animController.StartAnimation("Shake",false,false);
                            exploState = ExploState.shake;
                            velocity = Vector2.Zero;
                        }
                        break;
                    case ExploState.shake:
                        Timer += deltaTime;
                        // Strict comparison: the burst comes on the first frame where the
                        // accumulated time exceeds pumpUpTime.
                        if (Timer > pumpUpTime)
                        {
                            GameStateManagement.AudioPlayer.PlaySound("ExplosoulBOOM");
                            exploState = ExploState.explode;
                            velocity = Vector2.Zero;
                            animController.StartAnimation("Boom",false,true);
                            Timer = 0;



                            // Eight directions: straight up and the two upward diagonals, then
                            // left and right, then the two downward diagonals and straight down.
                            // The diagonal vectors such as (1, -1) are passed unnormalized, and
                            // each slice carries this enemy's dmg.
                            exploSlices.Add(new ExploSlices(pos, new Vector2(0, -1), dmg));
                            exploSlices.Add(new ExploSlices(pos, new Vector2(1, -1), dmg));
                            exploSlices.Add(new ExploSlices(pos, new Vector2(-1, -1), dmg));

                            exploSlices.Add(new ExploSlices(pos, new Vector2(-1, 0), dmg));
                            exploSlices.Add(new ExploSlices(pos, new Vector2(1, 0), dmg));

                            exploSlices.Add(new ExploSlices(pos, new Vector2(1, 1), dmg));
                            exploSlices.Add(new ExploSlices(pos, new Vector2(-1, 1), dmg));
                            exploSlices.Add(new ExploSlices(pos, new Vector2(0, 1), dmg));

                            // From here Draw uses its dead branch, drawing the Boom animation and
                            // the slices instead of the live body.
                            IsAlive = false;
                        }
                        break;
                    case ExploState.explode:
                        // Runs backwards so RemoveAt never shifts an entry that has not been
                        // visited yet.
                        for (int i = (exploSlices.Count - 1); i >= 0; i--)
                        {
                            if (exploSlices[i].IsAlive)
                            {
                                exploSlices[i].Update(deltaTime);
                            }
                            else if (!exploSlices[i].IsAlive)
                            {
                                exploSlices.RemoveAt(i);
                            }
                        }
                        // Both conditions are needed, since slices can outlive the Boom animation
                        // and the animation can outlast the slices.
                        if (exploSlices.Count == 0 && animController.AnimationHasEnded())
                        {
                            IsFullyDestroyed = true;
                        }
                        break;
                }
                
            }
            // Advances whichever animation is current, including during spawn and disappear
            // frames.
            animController.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch, bool IsActive)
        {
            if (IsAlive)
            {
                // A live enemy also calls DrawSpawnEffect on every draw.
                animController.Draw(spriteBatch, Pos, 0.0f, 1.0f);

                DrawSpawnEffect(spriteBatch);
            }
            else if (!IsAlive)
            {
                // After death the body keeps drawing its Boom animation until it disappears or is
                // fully destroyed; the slices are drawn after it, on top.
                if (!Disappear && !IsFullyDestroyed)
                {
                    animController.Draw(spriteBatch, pos, 0.0f, 1.0f);
                }
                for (int i = (exploSlices.Count - 1); i >= 0; i--)
                {
                    exploSlices[i].Draw(spriteBatch, IsActive);
                }
            }

            if (Disappear)
            {
                DrawSpawnEffect(spriteBatch);
            }
        }
    }
}
