/*
 * Keeps the level's enemies, spawners, items, walls and final boss in static lists and runs their
 * per-frame update, collision and draw passes. enemyObjects holds one list per enemy type, indexed
 * by the type number that AddNewObject uses: 0 OutSoul, 1 InSoul, 2 DerpSoul, 3 GuardSoul, 4
 * ExploSoul, 5 Grabber. Souls the ball touches are flagged dead by CheckPlayerColl, then pulled
 * into the ball and removed by Consume, which runs at the start of UpdateEnemyObjects. The final
 * boss is consumed the same way after UpdateFinalBoss flags it. The soul counters
 * GameplayScreen.currSouls and remSouls are raised in AddNewObject and lowered here as souls are
 * eaten or destroyed, and UpdateSpawners uses them to stop spawning.
 */
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WP7Harj02.GameObjects.Bosses;
using WP7Harj02.GameObjects.Enemies;
using WP7Harj02.GameObjects.Enemy_AI;
using WP7Harj02.Screens;

namespace WP7Harj02
{
    class Objects
    {
        /// <summary>
        /// Names for the enemyObjects indices that other classes use.
        /// </summary>
        public enum EnemyTypes { GUARD = 3 }

        /// <summary>
        /// Indexed up to 5 throughout, so six inner lists must exist before any method here runs;
        /// the draw and collision loops that start at Count - 2 skip the grabber list.
        /// </summary>
        public static List<List<Enemy>> enemyObjects = new List<List<Enemy>>();
        public static List<Spawner> spawnerObjects = new List<Spawner>();
        public static List<Item> itemObjects = new List<Item>();
        public static List<Tile2> wallObjects = new List<Tile2>();

        /// <summary>
        /// Null until CreateFinalBoss; UpdateFinalBoss and DrawFinalBoss use it without a null
        /// check, while Consume checks it.
        /// </summary>
        public static FinalBoss boss;

        public static void CreateFinalBoss(Vector2 pos)
        {
            boss = new FinalBoss(pos);
        }
        /// <summary>
        /// Runs the boss's hits in a fixed order each frame: explosion fragments, raging guards,
        /// the shock wave, body contact, the consume trigger, and the boss's own Update last.
        /// </summary>
        public static void UpdateFinalBoss(float deltaTime, Vector2 ballPos, float ballRadius, Ball ball)
        {
            for (int j = enemyObjects[4].Count - 1; j >= 0; j--)
            {
                ExploSoul exploSoul = (ExploSoul)enemyObjects[4][j];

                // Only fragments of dead exploding souls hurt the boss; each fragment that
                // overlaps is removed, so it deals damage once.
                if (exploSoul.exploState == ExploSoul.ExploState.explode)
                {
                    for (int i = exploSoul.exploSlices.Count - 1; i >= 0; i--)
                    {
                        // Tools.DistanceSquared is used as a yes-or-no overlap test between two
                        // positions and the given distance, here the sum of the two radii.
                        if (!enemyObjects[4][j].IsAlive && Tools.DistanceSquared(
                            exploSoul.exploSlices[i].Pos, boss.Pos, exploSoul.exploSlices[i].radius + boss.radius))
                        {
                            boss.BeDamage(exploSoul.dmg);
                            exploSoul.exploSlices.RemoveAt(i);
                        }
                    }
                }
            }
            if (boss.IsAlive)
            {
                for (int i = enemyObjects[3].Count - 1; i >= 0; i--)
                {
                    GuardSoul guardSoul = (GuardSoul)enemyObjects[3][i];

                    if (guardSoul.guardState == GuardSoul.GuardState.rage && Tools.DistanceSquared(guardSoul.Pos, boss.Pos, guardSoul.radius + boss.radius))
                    {
                        // A raging guard deals double damage, is removed, and makes the boss
                        // teleport; the break allows at most one such hit per frame.
                        boss.BeDamage(guardSoul.dmg * 2);
                        enemyObjects[3].RemoveAt(i);
                        boss.Teleport();
                        break;
                    }
                }
            }
            
            if (boss.bossState == FinalBoss.BossState.selfDestruction)
            {
                if (Tools.DistanceSquared(ballPos, boss.Pos, ballRadius + boss.currShockRadius))
                {
                    Vector2 dif = ballPos - boss.Pos;
                    // Vector2.Normalize on a zero vector gives NaN, so a ball sitting exactly on
                    // the boss centre takes damage without a push.
                    if (dif.X != 0 || dif.Y != 0)
                    {
                        dif.Normalize();
                        // The self-destruct shock wave pushes at 1000 along the direction from
                        // boss to ball, twice the force-shield push of 500 below.
                        ball.velocity += dif * 1000;
                        ball.BeDamage(boss.shockWaveDmg);
                    }
                    else
                        ball.BeDamage(boss.shockWaveDmg);
                }
            }
            else if (boss.forceShield)
            {
                if (Tools.DistanceSquared(ballPos, boss.Pos, ballRadius + boss.currShockRadius))
                {
                    Vector2 dif = ballPos - boss.Pos;
                    if (dif.X != 0 || dif.Y != 0)
                    {
                        dif.Normalize();
                        ball.velocity += dif * 500;
                        ball.BeDamage(boss.shockWaveDmg);
                    }
                    else
                        ball.BeDamage(boss.shockWaveDmg);
                }
            }
            // Body contact hurts unless the ball is in grace mode or the boss's force field is
            // off, since that is the state in which the boss can be eaten.
            if (!ball.graceMode && boss.bossState != FinalBoss.BossState.forceFieldOff && Tools.DistanceSquared(ball.Pos, boss.Pos, boss.radius + ball.radius))
            {
                ball.BeDamage(boss.dmg);
            }
            //hit
            if (boss.bossState == FinalBoss.BossState.forceFieldOff && Tools.DistanceSquared(ball.Pos, boss.Pos, ball.radius + boss.radius - 32))
            {
                // consume stays true after the first hit, so the yell plays and the boss's offset
                // from the ball is stored only once; Consume scales this offset by ConTime to pull
                // the boss in.
                if (!boss.consume)
                {
                    AudioPlayer.PlaySound("BossYell", 1f, 0, 0);
                    boss.RelPos = boss.Pos - ball.Pos;
                }
                boss.IsAlive2 = false;
                boss.consume = true;
            }

            boss.Update(deltaTime, ballPos, ballRadius);
        }
        
        public static void DrawFinalBoss(SpriteBatch spriteBatch, Vector2 camPos, Texture2D dummy, bool IsActive)
        {
            // Margin in pixels added to the 640 and 360 offsets from camPos in the test below.
            float extraValue = 64;
            

            if (boss.Pos.X > camPos.X - 640f - extraValue ||
                boss.Pos.X < camPos.X + 640f + extraValue ||
                boss.Pos.Y > camPos.Y - 360f - extraValue ||
                boss.Pos.Y < camPos.Y + 360f + extraValue)
            {
                boss.Draw(spriteBatch, dummy, IsActive);
            }
        }

        /// <summary>
        /// Consume runs first so that souls eaten last frame shrink and get removed before the
        /// flocking and update passes. Each type then gets one flocking step for the whole group,
        /// followed by each member's own Update.
        /// </summary>
        public static void UpdateEnemyObjects(float deltaTime, Vector2 ballPos, float ballRadius, Ball ball)
        {
            // first consume souls near player
            Consume(deltaTime, ball);

            // OutSoul -----------------------
            if (enemyObjects[0].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(0, ballPos, deltaTime);
            }

            foreach (Enemy obj in enemyObjects[0])
            {
                OutSoul outSoul = (OutSoul)obj;
                outSoul.Update(deltaTime, ballPos, ballRadius);
                obj.Equals(outSoul);
            }


            // InSoul -----------------------
            if (enemyObjects[1].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(1, ballPos, deltaTime);
            }

            foreach (Enemy obj in enemyObjects[1])
            {
                InSoul inSoul = (InSoul)obj;
                inSoul.Update(deltaTime, ballPos, ballRadius);
                obj.Equals(inSoul);
            }

            // DerpSoul ---------------------
            if (enemyObjects[2].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(2, ballPos, deltaTime);
            }

            // Dead DerpSouls are not updated here because Consume is moving them; the loop index
            // is passed on to the soul's Update.
            for (int i = enemyObjects[2].Count - 1; i >= 0; i--)
            {
                if (enemyObjects[2][i].IsAlive)
                {
                    DerpSoul derpSoul = (DerpSoul)enemyObjects[2][i];
                    derpSoul.Update(deltaTime, ballPos, i);
                    enemyObjects[2][i].Equals(derpSoul);
                }
            }

            // GuardSoul ---------------------
            if (enemyObjects[3].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(3, ballPos, deltaTime);
            }

            // Dead GuardSouls are removed here and not by Consume; they never counted toward
            // currSouls, so no counter changes.
            for (int i = enemyObjects[3].Count - 1; i >= 0; i--)
            {
                GuardSoul guardSoul = (GuardSoul)enemyObjects[3][i];

                if (guardSoul.IsAlive)
                {
                    guardSoul.Update(deltaTime, ballPos, ballRadius, i);
                    enemyObjects[3][i].Equals(guardSoul);
                }
                else
                {
                    enemyObjects[3].RemoveAt(i);
                }
            }

            // ExploSoul ---------------------
            if (enemyObjects[4].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(4, ballPos, deltaTime);
            }

            // Reverse loops let RemoveAt run without skipping the next entry.
            for (int i = enemyObjects[4].Count - 1; i >= 0; i--)
            {
                ExploSoul exploSoul = (ExploSoul)enemyObjects[4][i];

                // A fully destroyed ExploSoul leaves the list and lowers the live-soul count that
                // spawning is limited by.
                if (exploSoul.IsFullyDestroyed)
                {
                    GameplayScreen.currSouls--;
                    enemyObjects[4].RemoveAt(i);
                    continue;
                }
                else
                {
                    exploSoul.Update(deltaTime, ballPos, ballRadius);
                    enemyObjects[4][i].Equals(exploSoul);
                }
            }

            // droppingSoul -------------------------
            if (enemyObjects[5].Count > 0)
            {
                FlockingAI.move_all_boids_to_new_positions(5, ballPos, deltaTime);
            }

            // Grabbers are never removed here.
            for (int i = 0; i < enemyObjects[5].Count; i++)
            {
                Grabber grabber = (Grabber)enemyObjects[5][i];
                grabber.Update(deltaTime, ballPos, ballRadius);
                enemyObjects[5][i].Equals(grabber);
            }



        }

        /// <summary>
        /// Animates eaten souls of types 0 to 2 into the ball and handles their revival, then does
        /// the same pull-in for the boss. ConTime counts down from about 1 to 0: with RelPos (40,0)
        /// and ConTime 0.5 the soul sits 20 px right of the ball at half scale.
        /// </summary>
        private static void Consume(float deltaTime, Ball ball)
        {
            for (int j = 0; j < 3; j++)
            {
                if (enemyObjects[j].Count > 0)
                {
                    for (int i = enemyObjects[j].Count - 1; i >= 0; i--)
                    {
                        if (!enemyObjects[j][i].IsAlive && !enemyObjects[j][i].ComingAlive)
                        {
                            // If the ball is dead, a soul being eaten is marked to come back. It
                            // still shrinks this frame and starts regrowing from the next.
                            if (!ball.IsAlive)
                                enemyObjects[j][i].ComingAlive = true;
                            if (enemyObjects[j][i].ConTime >= 0f)
                            {
                                enemyObjects[j][i].ConTime -= deltaTime;
                                enemyObjects[j][i].Pos = ball.Pos + enemyObjects[j][i].ConTime * enemyObjects[j][i].RelPos;
                                enemyObjects[j][i].Scale = enemyObjects[j][i].ConTime;
                            }
                            else
                            {
                                // When ConTime drops below zero, the soul's energy goes to the
                                // ball and the soul leaves both the list and the live count.
                                ball.SetSoulEnergy(enemyObjects[j][i].SoulEnergy);
                                enemyObjects[j].RemoveAt(i);

                                GameplayScreen.currSouls--;
                            }
                        }
                        else if (enemyObjects[j][i].ComingAlive)
                        {
                            // Revival grows ConTime and scale back past 1, then restores the soul
                            // as alive at scale 1 with ConTime reset to 1, ready for the next time
                            // it is eaten.
                            if (enemyObjects[j][i].ConTime <= 1.0f)
                            {
                                enemyObjects[j][i].ConTime += deltaTime;
                                enemyObjects[j][i].Scale = enemyObjects[j][i].ConTime;
                            }
                            else
                            {
                                enemyObjects[j][i].Scale = 1f;
                                enemyObjects[j][i].ComingAlive = false;
                                enemyObjects[j][i].IsAlive = true;
                                enemyObjects[j][i].ConTime = 1;
                            }
                        }
                    }
                }
            }
            
            if (boss != null)
            {
                // IsAlive2 is cleared by the consume trigger in UpdateFinalBoss; the boss then
                // shrinks toward the ball until ConTime drops below zero, when it is marked edible
                // and fully destroyed.
                if (!boss.IsAlive2)
                {
                    if (boss.ConTime >= 0f)
                    {
                        boss.ConTime -= deltaTime;
                        boss.Pos = ball.Pos + boss.ConTime * boss.RelPos;
                        boss.Scale = boss.ConTime;
                    }
                    else
                    {
                        boss.IsEdible = true;
                        boss.IsFullyDestroyed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Spawning stops at 40 live souls or when no souls remain to spawn. The limit is checked
        /// before every spawner because each spawner's Update can add souls and change the counts.
        /// </summary>
        public static void UpdateSpawners(float elapsedTime, Vector2 pPos, float pRadius)
        {
            // --------------------------- SPAWNER
            for (int i = spawnerObjects.Count - 1; i >= 0; i--)
            {
                if (GameplayScreen.currSouls >= GameplayScreen.maxSouls || GameplayScreen.remSouls <= 0)
                {
                    return;
                }

                Spawner spawner = spawnerObjects[i];

                if (spawner.IsAlive)
                {
                    spawner.Update(elapsedTime, pPos, pRadius, i);
                    spawnerObjects[i].Equals(spawner);
                }
                else
                {
                    // Dead spawners are dropped, and the reverse loop keeps the indices valid.
                    spawnerObjects.RemoveAt(i);
                }
            }
        }

        public static void CheckPlayerColl(Vector2 ballPos, float ballRadius, Ball ball)
        {
            // Starts at Count - 2 and so skips the grabber list, which CheckPlayerCollGrabber
            // handles.
            for (int j = enemyObjects.Count - 2; j >= 0; j--)
            {
                for (int i = enemyObjects[j].Count - 1; i >= 0; i--)
                {
                    // For Soul types - Out, InG, Derp
                    if (j < 3)
                    {
                        // Touching a living soul of type 0 to 2 only flags it eaten and stores its
                        // offset from the ball; Consume does the pull-in and removal on later
                        // frames.
                        if (enemyObjects[j][i].IsAlive && !enemyObjects[j][i].ComingAlive && Tools.DistanceSquared(enemyObjects[j][i].Pos, ball.Pos, enemyObjects[j][i].radius + ball.radius))
                        {
                            enemyObjects[j][i].IsAlive = false;
                            enemyObjects[j][i].RelPos = enemyObjects[j][i].Pos - ball.Pos;

                            // The third argument is randomised between -0.2 and 0.196 so repeated
                            // eating sounds vary.
                            AudioPlayer.PlaySound("short_eating_sound", 1f, Tools.rnd.Next(100) / 100f * 0.4f + -0.2f, 0);
                        }
                        continue;
                    
                    }

                    // A guard knocks the ball back at 500 and damages it on every overlapping
                    // frame, with no check for grace mode here.
                    if (j == 3 && Tools.DistanceSquared(enemyObjects[j][i].Pos, ball.Pos, enemyObjects[j][i].radius + ball.radius))
                    {
                        GuardSoul guardSoul = (GuardSoul)enemyObjects[j][i];

                        Vector2 dif = ballPos - guardSoul.Pos;
                        if (dif.X != 0 || dif.Y != 0)
                        {
                            dif.Normalize();
                            ball.velocity += dif * 500;
                            ball.BeDamage(guardSoul.dmg);
                        }
                        else
                            ball.BeDamage(guardSoul.dmg);
                    }
                    if (j == 4)
                    {
                        ExploSoul exploSoul = (ExploSoul)enemyObjects[j][i];
                        // Each fragment of a dead exploding soul damages the ball once and is then
                        // removed.
                        if (!exploSoul.IsAlive && exploSoul.exploState == ExploSoul.ExploState.explode)
                        {
                            for (int i2 = exploSoul.exploSlices.Count - 1; i2 >= 0; i2--)
                            {
                                if (!enemyObjects[j][i].IsAlive && Tools.DistanceSquared(
                                exploSoul.exploSlices[i2].Pos, ball.Pos, exploSoul.exploSlices[i2].radius + ball.radius))
                                {
                                    ball.BeDamage(exploSoul.dmg);
                                    exploSoul.exploSlices.RemoveAt(i2);
                                }
                            }
                        }
                    }
                  
                }
            }
        }

        /// <summary>
        /// Slows the ball by Grabber.grabValue for each grabber that is holding on; with no
        /// grabbers grabbing, SetSpeed gets 0.
        /// </summary>
        public static void CheckPlayerCollGrabber(Ball ball)
        {
            int grabberCount = 0;
            for (int i = enemyObjects[5].Count - 1; i >= 0; i--)
            {
                Grabber g = (Grabber)enemyObjects[5][i];
                if (g.grab)
                {
                    grabberCount++;
                }
            }
            ball.SetSpeed(grabberCount * Grabber.grabValue);
        }

        public static void DrawEnemyObjects(SpriteBatch spriteBatch, Vector2 camPos, bool IsActive)
        {

            // Skips the last list, the grabbers, which DrawGrabbers draws in its own call.
            for (int j = enemyObjects.Count - 2; j >= 0; j--)
            {
                for (int i = enemyObjects[j].Count - 1; i >= 0; i--)
                {

                    float extraValue = 64;

                    if (enemyObjects[j][i].Pos.X > camPos.X - 640f - extraValue ||
                        enemyObjects[j][i].Pos.X < camPos.X + 640f + extraValue ||
                        enemyObjects[j][i].Pos.Y > camPos.Y - 360f - extraValue ||
                        enemyObjects[j][i].Pos.Y < camPos.Y + 360f + extraValue)
                    {
                        enemyObjects[j][i].Draw(spriteBatch, IsActive);
                    }
                }
            }
        }

        public static void DrawGrabbers(SpriteBatch spriteBatch, Vector2 camPos)
        {
            var j = 5;
            for (int i = enemyObjects[j].Count - 1; i >= 0; i--)
            {
                float extraValue = 64;

                if (enemyObjects[j][i].Pos.X > camPos.X - 640f - extraValue ||
                    enemyObjects[j][i].Pos.X < camPos.X + 640f + extraValue ||
                    enemyObjects[j][i].Pos.Y > camPos.Y - 360f - extraValue ||
                    enemyObjects[j][i].Pos.Y < camPos.Y + 360f + extraValue)
                {
                    // Grabbers are always drawn with true, whatever the screen's active state.
                    enemyObjects[j][i].Draw(spriteBatch, true);
                }
            }
        }
        /// <summary>
        /// Empties each enemy list but keeps the lists themselves, so the type indices stay valid;
        /// spawners, items, walls and the boss are left as they are.
        /// </summary>
        public static void ResetObjects()
        {
            for (int j = enemyObjects.Count - 1; j >= 0; j--)
            {
                for (int i = enemyObjects[j].Count - 1; i >= 0; i--)
                {
                    enemyObjects[j].RemoveAt(i);
                }
            }
        }

        public static void AddNewObject(int type, Vector2 pos, bool dmgSpawn, bool IsSpawn = false)
        {
            // Guards (type 3) count toward neither counter. Damage spawns add to the live count
            // without using up remSouls.
            if (type != 3)
            {
                GameplayScreen.currSouls++;
                if (!dmgSpawn)
                    GameplayScreen.remSouls--;
            }
            switch (type)
            {
                case 0:
                    enemyObjects[0].Add(new OutSoul(pos));
                    break;

                case 1:
                    enemyObjects[1].Add(new InSoul(pos));
                    break;

                case 2:
                    enemyObjects[2].Add(new DerpSoul(pos));
                    break;

                case 3:
                    
                    enemyObjects[3].Add(new GuardSoul(pos));
                    break;

                case 4:
                    enemyObjects[4].Add(new ExploSoul(pos));
                    break;

                case 5:
                    enemyObjects[5].Add(new Grabber(pos));
                    break;

                default:
                    break;
            }
            // type must be 0 to 5, so that the last entry of enemyObjects[type] is the object just
            // added.
            enemyObjects[type][enemyObjects[type].Count - 1].IsSpawn = IsSpawn;
        }
    }
}
