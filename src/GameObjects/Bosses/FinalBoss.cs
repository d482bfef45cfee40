/*
 * Runs a final boss that walks to the arena centre, chases the player and summons minions. A
 * BossState switch in Update drives its behaviour, and health thresholds crossed in BeDamage
 * change its tactics. BeDamage lowers hp and, past a threshold, advances healthState and sets
 * bossState to setNewState; Update then calls SetNewState, which clears leftover minions, picks
 * the next summon type and queues InSouls. Chase, Summon and Teleport share flags such as
 * goToCenter, waitInTheMiddle and the State3 flags, which put walking, waiting, summoning and
 * teleporting in order. At zero health in the danger-zone phase the boss teleports to the middle
 * and grows a shock wave that releases souls. It then shrinks the wave into a shield until those
 * souls are gone, and fades it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WP7Harj02.GameObjects;
using WP7Harj02.GameObjects.Enemies;
using WP7Harj02.Screens;
using GameStateManagement;

namespace WP7Harj02.GameObjects.Bosses
{
    class FinalBoss : Enemy
    {
        /// <summary>
        /// Starting hp, and the denominator for the health bar's width and colour in DrawHp.
        /// </summary>
        const int maxHp = 1800;
        /// <summary>
        /// The expanding shock wave stops growing only after its radius reaches this value and all
        /// oMaxCount souls have been released.
        /// </summary>
        const float shockMaxRadius = 800;

        /// <summary>
        /// Selects the branch of Update's switch each frame; forceFieldOff is the resting state
        /// after the shield has faded.
        /// </summary>
        public enum BossState { chase, summon , setNewState, teleportOut, teleportIn, dangerZone, teleportInTheMiddle, selfDestruction, forceFieldOn, forceFieldOff};
        /// <summary>
        /// The numeric value of state1 to state3 indexes healthStateValue, so the order of these
        /// members matters.
        /// </summary>
        public enum HealthState {  state1, state2, state3 , finalState};
        /// <summary>
        /// These values are passed to Objects.AddNewObject as the object type, and Chase checks
        /// enemyObjects at the same index to see whether that minion kind is all gone.
        /// </summary>
        public enum SummonType { exploSouls=4, guardSouls=3 };

        /// <summary>
        /// Shared by every FinalBoss; SetSprite has to be called before the constructor runs,
        /// because the constructor builds its AnimController from it.
        /// </summary>
        private static Sprite sprite;

        public BossState bossState;
        /// <summary>
        /// Set by Teleport on entering the final health state. While true, teleportOut lands on
        /// spawner 4's centre and teleportIn switches to the dangerZone state. It is cleared when
        /// the Defeat animation starts.
        /// </summary>
        public bool dangerZone;
        private HealthState healthState;

        private int summonCount = 2;
        private float Timer;
        private float SummonTime = 1;
        private SummonType summonType;
        private float ChaseTime = 0.5f;

        private float hp;
        /// <summary>
        /// Set on every hit and cleared by Update once graceTimer reaches graceTime; DrawHp flashes
        /// the bar frame while it is true.
        /// </summary>
        public bool graceMode;
        private float graceTimer;
        private float graceTime = 1.5f;

        private float teleportTime=2;
        private float maxScale = 1.5f;
        private float normalScale = 1;
        public int shockWaveDmg = 15, dmg=60;

        /// <summary>
        /// hp thresholds for leaving state1, state2 and state3, indexed by the current healthState.
        /// </summary>
        private int[] healthStateValue = new int[3];

        /// <summary>
        /// Extra gap between the boss edge and summoned minions: 64 * 1.5 = 96 pixels.
        /// </summary>
        int freeSpawnSpace;

        public static Texture2D shockWave;
        float shockScale;
        /// <summary>
        /// Half the width of the shock wave texture at its current scale, recomputed each frame of
        /// self-destruction.
        /// </summary>
        public float currShockRadius;
        Vector2 shockPos;
        /// <summary>
        /// Set to the texture centre so the wave scales around its middle instead of its top-left
        /// corner.
        /// </summary>
        Vector2 shockOrigin;
        float bTime = 0.85f;
        /// <summary>
        /// Distance passed to Tools.DistanceSquared to decide that a target point has been reached.
        /// </summary>
        float minDistance = 5f;

        /// <summary>
        /// While true, Chase walks toward cTarget instead of the player; it is cleared on arrival,
        /// which starts the wait.
        /// </summary>
        bool goToCenter = true; 
        /// <summary>
        /// Centre of the play area, computed once from GameplayScreen's area size.
        /// </summary>
        Vector2 cTarget = new Vector2(GameplayScreen.AreaWidth / 2, GameplayScreen.AreaHeight / 2);
        /// <summary>
        /// While true, Chase stands still and counts wTimer up to waitTime before chasing or
        /// summoning.
        /// </summary>
        bool waitInTheMiddle = true;
        float waitTime = 1.5f;
        /// <summary>
        /// True both while the wave is shrinking back after self-destruction and while the shield
        /// stays up in forceFieldOn; Draw draws the wave at full opacity whenever it is set.
        /// </summary>
        public bool forceShield;
        public bool IsAlive2 = true;

        public bool IsEdible;
        public bool IsFullyDestroyed;

        /// <summary>
        /// In state3 the first time the minions are all gone, the boss walks to the centre; on
        /// every later time it teleports there instead.
        /// </summary>
        public bool State3GoToCenterOnce = true;


        float OutSoulSpawnTime = 0.8f;
        /// <summary>
        /// Upper limit on souls released by the self-destruction wave; the shield phase waits for
        /// oCurrCount to reach it.
        /// </summary>
        int oMaxCount =50;
        float oTimer;
        int oCurrCount;

        /// <summary>
        /// Seconds the Hurt animation may run before Update restarts GoNorth.
        /// </summary>
        float hurtTime = 2.0f;
        float hTimer;

        int InSoulsCount = 5;
        float InSoulSpawnTime = 0.7f;

        /// <summary>
        /// Makes Summon play the laugh once after each state change; SetNewState sets it back to
        /// true.
        /// </summary>
        bool Laugh = true;

        float rdir;
        Vector2 targetPos;
        Vector2 direction;
        bool CanHurt;
        float bTimer;

        /// <summary>
        /// Splits teleportInTheMiddle into two steps: move and play TeleportIn while true, then
        /// start Defeat once it is false.
        /// </summary>
        bool teleportInTheMiddle = true;

        float wTimer;

        /// <summary>
        /// Opacity of the fading wave; Update lowers it by 2 per second, so it goes from 1 to 0 in
        /// half a second.
        /// </summary>
        float alpha = 1;

        public FinalBoss(Vector2 pos)
            : base(pos)
        {
            // Full health, normal scale and no shock wave; the boss starts chasing with explo
            // souls as its first summon.
            hp = maxHp;
            graceMode = false;
            shockScale = 0;

            radius = 64;
            scale = 1;
            animController = new AnimController(sprite, 30);
            maxSpeed = 100;

            bossState = BossState.chase;
            summonType = SummonType.exploSouls;

            animController.StartAnimation("GoNorth", false, false);
            healthState = HealthState.state1;

            // With 1800 hp and 60 damage per hit, seven hits leave 1380 hp, which is at or below
            // 1384, so the seventh hit moves the boss to state2.
            healthStateValue[0] = 1384;
            healthStateValue[1] = 900;
            healthStateValue[2] = 450;
            // 64 * 1.5 = 96 pixels, used by Summon to place minions clear of the boss body.
            freeSpawnSpace = (int)(radius*1.5f);
        }

        public bool GraceMode
        {
            get
            {
                return graceMode;
            }
        }

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }

        /// <summary>
        /// Loads the texture through Tools.LoadTextureStream under the textures/ folder. It has to
        /// be loaded before the teleportInTheMiddle step finishes, because that step reads the
        /// texture bounds.
        /// </summary>
        public static void SetShockWaveTexture(string name, ContentManager content, GraphicsDevice graphics)
        {
            shockWave = Tools.LoadTextureStream(graphics,"textures/" + name);
        }

        /// <summary>
        /// Applies a hit: plays the hurt sound when CanHurt allows it, may start the Hurt
        /// animation, enters grace mode, lowers hp without going below zero, and advances the
        /// health state when a threshold is crossed.
        /// </summary>
        public void BeDamage(int dmg)
        {
            if (CanHurt)
            {
                AudioPlayer.PlayBossHurt();
                CanHurt = false;
            }
            // Hurt is skipped while summoning, walking to or waiting in the centre, being
            // defeated, already hurt, or teleporting, so those animations are not cut short.
            if (!SummonAnimStart && !goToCenter && !waitInTheMiddle && animController.GetAnimationName()!= "Defeat" && animController.GetAnimationName() != "Hurt"
                && bossState != BossState.teleportInTheMiddle && animController.GetAnimationName() != "TeleportIn" && animController.GetAnimationName() != "TeleportOut")
            {
                animController.StartAnimation("Hurt", false, false);
            }
            graceMode = true;
            // Clamps at zero so the dangerZone state can test hp == 0 exactly; for example, 40
            // damage on 30 hp gives 0, not -10.
            if (hp - dmg <= 0)
            {
                hp = 0;
            }
            else
            {
                hp = hp - dmg;
            }
            // Only one state is advanced per hit even if the damage passes two thresholds at once;
            // the next hit at or below the new threshold advances again.
            if (healthState != HealthState.finalState)
            {
                if (hp <= healthStateValue[(int)healthState])
                {
                    if (((int)healthState + 1) <= 3)
                    {
                        healthState = healthState + 1;
                    }
                    bossState = BossState.setNewState;
                }
            }
        }
        /// <summary>
        /// Starts the TeleportOut animation and moves to teleportOut; IsAlive stays false until
        /// Update sees TeleportIn finish. A pending state change is applied first.
        /// </summary>
        public void Teleport()
        {
            AudioPlayer.PlaySound("BossTeleport",1,0,0);
            IsAlive = false;
            animController.StartAnimation("TeleportOut", false, true);
            if (bossState == BossState.setNewState)
            {
                SetNewState();
                // In the final state SetNewState runs a second time with dangerZone set, so it
                // leaves bossState alone instead of returning to chase. waitInTheMiddle then makes
                // the danger-zone phase pause before it chases.
                if (healthState == HealthState.finalState)
                {
                    dangerZone = true;
                    SetNewState();
                    waitInTheMiddle = true;
                }
                bossState = BossState.teleportOut;
            }
            else
            {
                bossState = BossState.teleportOut;
            }
        }

        bool SpawnInSouls = false;
        /// <summary>
        /// Configures the boss for the health state just entered. It removes the minions of the
        /// previous phase, sets the next summon type and queues InSouls. It then returns to chase,
        /// or leaves bossState alone when dangerZone is set.
        /// </summary>
        private void SetNewState()
        {
            if (healthState == HealthState.state2)
            {
                if (Objects.enemyObjects.Count > 0)
                {
                    // Each explo soul and its exploSlices are flagged to disappear and the soul is
                    // marked not alive, going from the end of list 4 to the start.
                    for (int x = Objects.enemyObjects[4].Count - 1; x >= 0; x--)
                    {
                        ExploSoul o = (ExploSoul)Objects.enemyObjects[4][x];

                        for (int i = o.exploSlices.Count - 1; i >= 0; i--)
                        {
                            o.exploSlices[i].Disappear = true;
                        }
                        o.Disappear = true;
                        o.IsAlive = false;

                        Objects.enemyObjects[4][x].Equals(o);
                    }
                }
                // State2 switches nothing but the return to the centre: explo souls are still
                // summoned, after a walk to the middle and a wait.
                SpawnInSouls = true;
                summonType = SummonType.exploSouls;
                summonCount = 4;
                bossState = BossState.chase;
                goToCenter = true;
                waitInTheMiddle = true;
                wTimer = 0;
            }
            else if (healthState == HealthState.state3)
            {
                if (Objects.enemyObjects.Count > 0)
                {
                    for (int x = Objects.enemyObjects[4].Count - 1; x >= 0; x--)
                    {
                        ExploSoul o = (ExploSoul)Objects.enemyObjects[4][x];
                        for (int i = o.exploSlices.Count - 1; i >= 0; i--)
                        {
                            o.exploSlices[i].Disappear = true;
                        }
                        o.Disappear = true;
                        o.IsAlive = false;
                        Objects.enemyObjects[4][x].Equals(o);
                    }
                }
   
                SpawnInSouls = true;
                // State3 changes the summons to guard souls, which Summon spaces 45 pixels from
                // the area clamp instead of 35.
                summonType = SummonType.guardSouls;
                summonCount = 4;
                if (!dangerZone)
                {
                    bossState = BossState.chase;

                    goToCenter = true;
                    waitInTheMiddle = true;
                    wTimer = 0;
                }
                
            }
            else if (healthState == HealthState.finalState)
            {
                // The final state clears the guard souls of state3, list 3, and goes back to explo
                // souls.
                for (int x = Objects.enemyObjects[3].Count - 1; x >= 0; x--)
                {
                    Objects.enemyObjects[3][x].Disappear = true;
                }


                SpawnInSouls = true;
                summonType = SummonType.exploSouls;
                summonCount = 4;
                if (!dangerZone)
                {
                    bossState = BossState.chase;
                }
            }
            Laugh = true;
        }

        /// <summary>
        /// Has three phases: walk to the area centre, wait there for waitTime, then chase the
        /// player while refilling minions. In state3 the chase also runs a sequence of walking or
        /// teleporting to the middle, summoning and teleporting away.
        /// </summary>
        private void Chase(float deltaTime, Vector2 pPos, float pRadius)
        {

            if (goToCenter)
            {
                if (!Tools.DistanceSquared(pos, cTarget, minDistance))
                {
                    Vector2 direction = new Vector2(cTarget.X - pos.X, cTarget.Y - pos.Y);
                    // Skips Normalize when the boss is exactly on the target, so a zero vector
                    // never becomes NaN; the previous velocity is kept instead.
                    if (direction.X != 0 || direction.Y != 0)
                    {
                        direction.Normalize();
                        angle = (float)Math.Atan2(-direction.X, -direction.Y);
                        velocity = direction * maxSpeed;
                    }


                    // X and Y are moved and checked one after the other, with true passed to
                    // CheckCollisionBoss after the X step and false after the Y step.
                    pos.X = pos.X + velocity.X * deltaTime;
                    CheckCollisionBoss(true);
                    pos.Y = pos.Y + velocity.Y * deltaTime;
                    CheckCollisionBoss(false);
                }
                else
                {
                    // Reaching the centre starts the wait in the middle with a fresh timer.
                    goToCenter = false;
                    waitInTheMiddle = true;
                    wTimer = 0;
                }
            }
            else
            {
                if (!waitInTheMiddle)
                {
                    if (!Tools.DistanceSquared(pos, pPos, minDistance))
                    {
                        // Adds a push away from nearby wall tiles, from rule5 scaled by 8, before
                        // the direct step toward the player.
                        SetPositionAfterFlocking(Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, rule5(pos, radius) * 8, Vector2.Zero, deltaTime);


                        Vector2 direction = new Vector2(pPos.X - pos.X, pPos.Y - pos.Y);
                        if (direction.X != 0 || direction.Y != 0)
                        {
                            direction.Normalize();
                            angle = (float)Math.Atan2(-direction.X, -direction.Y);

                            velocity = direction * maxSpeed;

                        }


                        pos.X = pos.X + velocity.X * deltaTime;
                        CheckCollisionBoss(true);
                        pos.Y = pos.Y + velocity.Y * deltaTime;
                        CheckCollisionBoss(false);
                    }
                    // Outside state3 the boss summons again as soon as every minion of the current
                    // type is gone.
                    if (healthState != HealthState.state3)
                    {
                        if ((Objects.enemyObjects[4].Count == 0 && summonType == SummonType.exploSouls) || (Objects.enemyObjects[3].Count == 0 && summonType == SummonType.guardSouls))
                        {
                            Summon();
                        }
                    }
                    else
                    {
                        // In state3 an empty minion list only arms State3TeleportAfterSummon, and
                        // the walk to the centre or the teleport to the middle is chosen first. On
                        // a later frame the armed flag leads to Summon plus Teleport.
                        if (!State3TeleportAfterSummon)
                        {
                            if ((Objects.enemyObjects[4].Count == 0 && summonType == SummonType.exploSouls) || (Objects.enemyObjects[3].Count == 0 && summonType == SummonType.guardSouls))
                            {
                                if (State3GoToCenterOnce)
                                {
                                    goToCenter = true;
                                    State3GoToCenterOnce = false;
                                }
                                else
                                {
                                    if (!State3TeleportInTheMiddle)
                                    {
                                        State3TeleportInTheMiddle = true;
                                    }
                                }

                                State3TeleportAfterSummon = true;
                            }
                        }
                        else
                        {
                            // A teleport to the middle comes first and leaves the armed flag set;
                            // after arriving, this branch summons and teleports to a
                            // TeleportFinalBoss position, then clears the flag.
                            if (State3TeleportInTheMiddle)
                            {
                                Teleport();
                            }
                            else
                            {
                                Summon();
                                Teleport();
                                State3TeleportAfterSummon = false;
                            }
                        }
                    }
                }
                else
                {
                    // At 60 frames per second, 90 frames of about 0.0167 s pass before the 1.5 s
                    // waitTime is exceeded.
                    wTimer += deltaTime;
                    if (wTimer > waitTime)
                    {
                        waitInTheMiddle = false;
                        wTimer = 0;
                    }
                }
            }
        }

        public bool State3TeleportAfterSummon = false;
        public bool State3TeleportInTheMiddle = false;
        bool DangerZoneActivate = false;
        /// <summary>
        /// Runs one frame: timers, grace mode, the queued InSouls and the shield fade come first,
        /// then animation fallbacks, then the behaviour for the current bossState. The animation
        /// controller advances last.
        /// </summary>
        public void Update(float deltaTime, Vector2 pPos, float pRadius)
        {
            
            if (!CanHurt)
            {
                bTimer += deltaTime;
                if (bTimer > bTime)
                {
                    CanHurt = true;
                    bTimer = 0;
                }
            }
            // InSouls queued by SetNewState are held until any walk to the centre is over and are
            // then released around the boss. The flag is cleared, so release happens on one frame
            // only.
            if (SpawnInSouls && !goToCenter)
            {
                for (int x = InSoulsCount; x > 0; x--)
                {
                    iTimer += deltaTime;
                    if (InSoulSpawnTime > iTimer)
                    {
                        // Random offsets from -35 to 34 pixels, because Random.Next excludes its
                        // upper bound.
                        int i = Tools.rnd.Next(-35, 35);
                        int j = Tools.rnd.Next(-35, 35);
                        Objects.AddNewObject(1, pos + new Vector2(i, j), true, true);
                        iTimer = 0;
                    }
                }
                SpawnInSouls = false;
            }
            
            // Runs after forceFieldOn drops the shield. Clamping to 0 clears forceDisappear, and
            // Draw then stops drawing the wave.
            if (forceDisappear)
            {
                if (alpha != 0)
                {
                    if (alpha - deltaTime * 2.0f >= 0)
                    {
                        alpha -= deltaTime * 2.0f;
                    }
                    else
                    {
                        alpha = 0;
                        forceDisappear = false;
                    }
                }
            }

            // Resetting dangerFlick here makes the next grace period start its flashing with the
            // same colour.
            if (graceMode)
            {
                graceTimer += deltaTime;
                if (graceTime <= graceTimer)
                {
                    graceTimer = 0;
                    graceMode = false;
                    dangerFlick = false;
                }
            }

            // When SummonStart has played through, SummonAnimStart is cleared so Summon can start
            // it again and Draw goes back to the walking animations.
            if (animController.GetAnimationName() == "SummonStart" && animController.AnimationHasEnded())
            {
                SummonAnimStart = false;
                animController.StartAnimation("GoNorth", false, false);
            }
            else if (animController.GetAnimationName() == "Hurt")
            {
                hTimer += deltaTime;
                if (hTimer > hurtTime)
                {
                    animController.StartAnimation("GoNorth", false, false);
                    hTimer = 0;
                }
            }

            // Every case but chase and dangerZone waits for an animation to end or for souls to be
            // gone before moving on.
            switch (bossState)
            {
                case BossState.setNewState:
                    SetNewState();
                    break;
                case BossState.chase:
                    Chase(deltaTime, pPos, pRadius);
                    break;
                case BossState.summon:
                    Summon();
                    break;
                case BossState.teleportOut:
                    // The destination is chosen only after TeleportOut ends. dangerZone and the
                    // second state3 teleport use spawner 4's centre; every other teleport asks
                    // spawner 0 for a position based on the current one.
                    if (animController.AnimationHasEnded())
                    {
                        if (dangerZone)
                        {
                            pos = Objects.spawnerObjects[4].GetCenter();
                        }
                        else
                        {
                            if (!State3GoToCenterOnce)
                            {
                                if(State3TeleportInTheMiddle)
                                {

                                    pos = Objects.spawnerObjects[4].GetCenter();
                                    State3TeleportInTheMiddle = false;
                                }
                                else
                                {
                                    pos = Objects.spawnerObjects[0].TeleportFinalBoss(pos);
                                }
                            }
                            else
                            {
                                pos = Objects.spawnerObjects[0].TeleportFinalBoss(pos);
                            }
                            
                        }
                        animController.StartAnimation("TeleportIn", false, true);
                        bossState = BossState.teleportIn;
                    }
                    break;
                case BossState.teleportIn:
                    // When TeleportIn ends, the boss is alive again and returns to chase, or
                    // starts the final dangerZone phase with a laugh.
                    if (animController.AnimationHasEnded())
                    {
                        if (dangerZone)
                        {
                            bossState = BossState.dangerZone;
                            AudioPlayer.PlaySound("BossLaugh",1,0,0);
                            Laugh = false;
                            animController.StartAnimation("GoNorth", false, false);
                        }
                        else
                        {
                            bossState = BossState.chase;
                            animController.StartAnimation("GoNorth", false, false);
                        }
                            IsAlive = true;
                    }
                    break;

                case BossState.dangerZone:
                 
                    // On its first frames this state cancels any summon animation and lets Chase
                    // run out the wait in the middle. Once the wait is over DangerZoneActivate
                    // latches, and from then on the boss chases and refills explo souls until hp
                    // hits zero.
                    if (!DangerZoneActivate)
                    {
                        if (!waitInTheMiddle)
                        {
                            Chase(deltaTime, pPos, pRadius);
                            DangerZoneActivate = true;
                        }
                        else
                        {

                            SummonAnimStart = false;
                            animController.StartAnimation("GoNorth", false, false);
                            Chase(deltaTime, pPos, pRadius);
                        }
                    }
                    else
                    {
                        // At zero health the boss teleports out for the last time and removes the
                        // remaining explo souls so they do not outlive it.
                        if (hp == 0)
                        {
                            bossState = BossState.teleportInTheMiddle;
                            AudioPlayer.PlaySound("BossTeleport");
                            IsAlive = false;
                            animController.StartAnimation("TeleportOut", false, true);

                            for (int x = Objects.enemyObjects[4].Count - 1; x >= 0; x--)
                            {
                                ExploSoul o = (ExploSoul)Objects.enemyObjects[4][x];

                                for (int i = o.exploSlices.Count - 1; i >= 0; i--)
                                {
                                    o.exploSlices[i].Disappear = true;
                                }
                                o.Disappear = true;
                                o.IsAlive = false;

                                Objects.enemyObjects[4][x].Equals(o);
                            }
                
                        }
                        else
                        {
                            if (Objects.enemyObjects[4].Count == 0)
                            {

                                Summon();
                            }
                            Chase(deltaTime, pPos, pRadius);
                        }

                    }
                    break;
                case BossState.teleportInTheMiddle:
                    // Both branches need the animation to have ended: the first lands in the
                    // middle after TeleportOut, the second starts Defeat after TeleportIn.
                    if (animController.AnimationHasEnded() && teleportInTheMiddle)
                    {

                        pos = Objects.spawnerObjects[4].GetCenter();
                        animController.StartAnimation("TeleportIn", false, true);
                        teleportInTheMiddle = false;
                    }
                    else if (animController.AnimationHasEnded() && !teleportInTheMiddle)
                    {
                        bossState = BossState.selfDestruction;
                        dangerZone = false;
                        animController.StartAnimation("Defeat", false, true);
                        // Needs SetShockWaveTexture to have been called, because it reads the
                        // texture bounds.
                        shockOrigin = new Vector2(shockWave.Bounds.Center.X, shockWave.Bounds.Center.Y);
                    }
                    break;
                case BossState.selfDestruction:
                    // Nothing happens until Defeat has played through. While forceShield is false
                    // the wave grows and souls are released; once it is true the wave shrinks.
                    if (animController.AnimationHasEnded())
                    {
                        if (!forceShield)
                        {
                            if (!atomicStart)
                            {
                                atomicStart = true;
                                AudioPlayer.PlaySound("ExplosionAtomic");
                            }
                            
                            // The scale grows by 1 per second. For a 400-pixel-wide texture the
                            // radius is 200 at scale 1 and reaches 800 at scale 4, about 4 seconds
                            // in.
                            shockScale += deltaTime;
                            currShockRadius = (shockWave.Width * shockScale) / 2;

                            // InSouls are created here directly and added to list 1, with no more
                            // than oMaxCount in total; each also raises GameplayScreen.currSouls.
                            if (oCurrCount < oMaxCount)
                            {
                                oTimer += deltaTime;
                                if (OutSoulSpawnTime > oTimer)
                                {
                                    InSoul o = new InSoul(pos);
                                    // Random.Next(-200, 200) gives each soul a velocity component
                                    // between -200 and 199, so souls spread out in all directions.
                                    int w = Tools.rnd.Next(-200, 200);
                                    int h = Tools.rnd.Next(-200, 200); 
                                     o.Velocity = new Vector2(w, h);
                                    int i = Tools.rnd.Next(-2, 2);
                                    int j = Tools.rnd.Next(-2, 2);
                                    o.IsSpawn = true;
                                   
                                    o.Pos += new Vector2(i, j); 
                                    oTimer = 0;
                                    oCurrCount++;

                                    o.ComingAlive = true;
                                    o.IsAlive = true;
                                    // Each soul starts at scale 0 with ComingAlive and IsSpawn
                                    // set.
                                    o.Scale = 0;
                                    o.ConTime = 0;
                                    Objects.enemyObjects[1].Add(o);
                                    GameplayScreen.currSouls++;
                                }
                            }

                            // Both conditions are needed: a fully grown wave with souls still to
                            // spawn keeps growing and spawning.
                            if (currShockRadius >= shockMaxRadius && oCurrCount == oMaxCount)
                            {
                                forceShield = true;
                            }
                        }
                        else
                        {
                            
                            shockScale -= deltaTime;
                           
                            currShockRadius = (shockWave.Width * shockScale) / 2;
                            // The wave shrinks at 1 scale unit per second until its radius is at
                            // most radius + 14 = 78 pixels, just around the boss. The boss then
                            // holds it as a shield.
                            if (currShockRadius <= radius + 14)
                            {
                                bossState = BossState.forceFieldOn;
                                forceShield = true;
                            }
                        }
                    }
                    break;
                case BossState.forceFieldOn:
                    // The shield stays up until list 1, which holds the released souls, is empty;
                    // then the fade starts.
                    if (Objects.enemyObjects[1].Count == 0)
                    {
                        forceShield = false;
                        forceDisappear = true;
                        bossState = BossState.forceFieldOff;
                    }
                    break;
                case BossState.forceFieldOff:
                   
                    break;
            }
            
            // Runs after the switch, so a StartAnimation call made this frame is advanced in the
            // same Update.
            animController.Update(deltaTime);
        }

        /// <summary>
        /// True from the start of SummonStart until Update sees it end; it blocks Hurt in BeDamage
        /// and the walking animations in Draw.
        /// </summary>
        bool SummonAnimStart;
        float iTimer;
         bool atomicStart = false;

        /// <summary>
        /// Plays the summon sound and starts SummonStart if it is not already playing. It then adds
        /// minions of summonType on the four diagonals around the boss: all four after state1, two
        /// different corners chosen at random in state1.
        /// </summary>
        public void Summon()
        {
            AudioPlayer.PlaySound("BossSummon");

            if (!SummonAnimStart)
            {
                animController.StartAnimation("SummonStart", false, true);
                SummonAnimStart = true;
            }

            float spawnOffset = 0;

            // Guard souls are kept 45 pixels further in from the 128-pixel border margin and explo
            // souls 35, so the larger minion kind spawns further from the edge.
            if (summonType == SummonType.guardSouls)
            {
                spawnOffset = 45;
            }
            else
            {
                spawnOffset = 35;
            }

            Vector2[] spawnPosition = new Vector2[4];
            if (Laugh)
            {
                AudioPlayer.PlaySound("BossLaugh");
                Laugh = false;
            }

            if ((int)healthState != 0)
            {
                // Each corner is offset by radius + freeSpawnSpace = 64 + 96 = 160 pixels on both
                // axes. A boss at (200, 200) gets (40, 40) for the first corner, which the clamp
                // below moves to (163, 163) for explo souls.
                spawnPosition[0] = new Vector2(pos.X - radius - freeSpawnSpace, pos.Y - radius - freeSpawnSpace);
                spawnPosition[1] = new Vector2(pos.X + radius + freeSpawnSpace, pos.Y - radius - freeSpawnSpace);
                spawnPosition[2] = new Vector2(pos.X - radius - freeSpawnSpace, pos.Y + radius + freeSpawnSpace);
                spawnPosition[3] = new Vector2(pos.X + radius + freeSpawnSpace, pos.Y + radius + freeSpawnSpace);
                for (int i = 0; i < spawnPosition.Length; i++)
                {
                    spawnPosition[i].X = MathHelper.Clamp(spawnPosition[i].X, spawnOffset + 128, GameplayScreen.AreaWidth - 128 - spawnOffset);
                    spawnPosition[i].Y = MathHelper.Clamp(spawnPosition[i].Y, spawnOffset + 128, GameplayScreen.AreaHeight - 128 - spawnOffset);
                    Objects.AddNewObject((int)summonType, spawnPosition[i], false, true);
                }
            }
            else
            {
                spawnPosition[0] = new Vector2(pos.X - radius - freeSpawnSpace, pos.Y - radius - freeSpawnSpace);
                spawnPosition[1] = new Vector2(pos.X + radius + freeSpawnSpace, pos.Y - radius - freeSpawnSpace);
                spawnPosition[2] = new Vector2(pos.X - radius - freeSpawnSpace, pos.Y + radius + freeSpawnSpace);
                spawnPosition[3] = new Vector2(pos.X + radius + freeSpawnSpace, pos.Y + radius + freeSpawnSpace);
                // posTwo is drawn from three values and shifted past posOne, so the two corners
                // always differ. posOne 2 and posTwo 2 gives corners 2 and 3, and posOne 2 and
                // posTwo 1 gives corners 2 and 1.
                int posOne = Tools.rnd.Next(0, 4);
                int posTwo = Tools.rnd.Next(0, 3);
                if (posTwo >= posOne)
                {
                    posTwo++;
                }

                spawnPosition[posOne].X = MathHelper.Clamp(spawnPosition[posOne].X, spawnOffset + 128, GameplayScreen.AreaWidth - 128 - spawnOffset);
                spawnPosition[posOne].Y = MathHelper.Clamp(spawnPosition[posOne].Y, spawnOffset + 128, GameplayScreen.AreaHeight - 128 - spawnOffset);
                Objects.AddNewObject((int)summonType, spawnPosition[posOne], false, true);

                spawnPosition[posTwo].X = MathHelper.Clamp(spawnPosition[posTwo].X, spawnOffset + 128, GameplayScreen.AreaWidth - 128 - spawnOffset);
                spawnPosition[posTwo].Y = MathHelper.Clamp(spawnPosition[posTwo].Y, spawnOffset + 128, GameplayScreen.AreaHeight - 128 - spawnOffset);
                Objects.AddNewObject((int)summonType, spawnPosition[posTwo], false, true);
            }
            
        }


        float rotation = 0;
        public bool consume;

        /// <summary>
        /// Spin angle used by Draw when consume is set; it grows by 0.1 radians per drawn frame
        /// while the game timer runs and the screen is active.
        /// </summary>
        public float Rotation
        {
            get { return rotation; }

            set { rotation = value; }
        }

        bool flick;
        bool dangerFlick;

        bool forceDisappear;
        /// <summary>
        /// Draws nothing while IsEdible is set. In free movement it picks a directional walk
        /// animation from the velocity. In the other states it draws the current animation, and
        /// from self-destruction on it draws the wave or shield centred on the play area.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,Texture2D dummy, bool IsActive)
        {
            if (!IsEdible)
            {
                // Summoning, Hurt and the teleport, defeat and shield states keep the animation
                // already started for them instead of a walking one.
                if (!SummonAnimStart && animController.GetAnimationName() != "Hurt" && bossState != BossState.teleportIn && bossState != BossState.teleportOut
                                && bossState != BossState.selfDestruction && bossState != BossState.forceFieldOn && bossState != BossState.forceFieldOff && bossState != BossState.teleportInTheMiddle)
                {
                    // Atan2(X, Y) measures the angle from the downward +Y axis, so |angle| near 0
                    // means moving down (South) and near pi means moving up (North).
                    angle = (float)Math.Atan2(velocity.X, velocity.Y);
                    String animName = "Go";

                    if (Math.Abs(angle) > 0.625 * Math.PI)
                    {
                        animName += "North";
                    }
                    else if (Math.Abs(angle) < 0.375 * Math.PI)
                    {
                        animName += "South";
                    }

                    // Angles between 0.125 and 0.875 pi add a side. Velocity (1, -1) gives 0.75
                    // pi, which yields GoNorthEast; velocity (1, 0) gives 0.5 pi, which yields
                    // only GoEast.
                    if (Math.Abs(angle) > 0.125 * Math.PI && Math.Abs(angle) < 0.875 * Math.PI)
                    {
                        if (angle > 0)
                        {
                            animName += "East";
                        }
                        else
                        {
                            animName += "West";
                        }
                    }

                    animController.StartAnimation(animName, true, false);
                    animController.Draw(spriteBatch, Pos, 0, scale);

                    angle = 0;
                }
                else
                {
                    // During teleportInTheMiddle only the boss is drawn, because the wave has not
                    // started yet.
                    if (bossState == BossState.teleportInTheMiddle)
                    {
                        animController.Draw(spriteBatch, pos, 0, scale);
                    }
                    else 
                    {
                        if (bossState == BossState.selfDestruction)
                        {
                            // The wave is drawn first so the boss appears on top of it; it is
                            // positioned at the area centre, not at pos.
                            spriteBatch.Draw(shockWave, new Vector2(GameplayScreen.AreaWidth / 2, GameplayScreen.AreaHeight / 2), null, Color.White, 0f, shockOrigin, shockScale, SpriteEffects.None, 0f);
                            animController.Draw(spriteBatch, pos, 0, scale);
                        }
                        else
                        {
                            if (forceShield)
                            {
                                spriteBatch.Draw(shockWave, new Vector2(GameplayScreen.AreaWidth / 2, GameplayScreen.AreaHeight / 2), null, Color.White, 0f, shockOrigin, shockScale, SpriteEffects.None, 0f);
                                animController.Draw(spriteBatch, pos, 0, scale);
                            }
                            else if(!forceShield && forceDisappear)
                            {
                                // The same wave, scaled by alpha, so it fades out as Update lowers
                                // alpha.
                                spriteBatch.Draw(shockWave, new Vector2(GameplayScreen.AreaWidth / 2, GameplayScreen.AreaHeight / 2), null, Color.White * alpha, 0f, shockOrigin, shockScale, SpriteEffects.None, 0f);
                                animController.Draw(spriteBatch, pos, 0, scale);
                            }
                            else
                            {
                                // Other animation-driven states, such as teleporting, summoning or
                                // Hurt, draw the boss as it is, spinning it only when consume is
                                // set.
                                if (consume)
                                {

                                    if (GameplayScreen.Timer > 0)
                                    {
                                        if (IsActive)
                                        {
                                            rotation += 0.1f;
                                        }
                                    }
                                    animController.Draw(spriteBatch, pos, rotation, scale);
                                }
                                else
                                {
                                    animController.Draw(spriteBatch, pos, 0, scale);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The bar is 640 pixels wide starting at x 320; spacing widens the frame and narrows the
        /// fill by 4 pixels.
        /// </summary>
        int barWidth = 640, barX = 320;
        int spacing = 4;
        /// <summary>
        /// Draws a tinted frame, a dark background and a fill whose width and colour follow hp,
        /// placed by offsets from y 720.
        /// </summary>
        public void DrawHp(SpriteBatch spriteBatch,Texture2D dummy)
        {
            // While in grace mode the frame colour alternates between violet and red on each call,
            // giving a flashing bar after a hit.
            if (graceMode)
            {
                if (dangerFlick)
                {
                    dangerFlick = false;
                    spriteBatch.Draw(dummy, new Rectangle(barX - spacing, 720 - (64 + spacing), barWidth + spacing, 28), Color.Violet * 0.66f);
                }
                else
                {
                    dangerFlick = true;
                    spriteBatch.Draw(dummy, new Rectangle(barX - spacing, 720 - (64 + spacing), barWidth + spacing, 28), Color.Red * 0.66f);
                }
            }
            else
            {
                spriteBatch.Draw(dummy, new Rectangle(barX - spacing, 720 - (64 + spacing), barWidth + spacing, 28), Color.DarkViolet * 0.66f);
            }
            // The background is 636 pixels wide, the same width the fill has at full hp.
            spriteBatch.Draw(dummy, new Rectangle(barX, 720 - (64), barWidth - spacing, 20), Color.Black * 0.5f);

            // Green falls linearly with hp: 1800 hp gives 255, 900 gives 127 and 450 gives 63.
            int green = (255 * (int)hp) / maxHp;
            green = (int)MathHelper.Clamp(green, 0, 255);

            // Red rises twice as fast and is clamped: 1800 hp gives 0, 900 gives 127 * 2 = 254,
            // and 450 gives 191 * 2 = 382, clamped to 255. The bar therefore goes from green
            // through yellow to red.
            int red = (int)(255 - (hp / (float)maxHp) * 255) * 2;
            red = (int)MathHelper.Clamp(red, 0, 255);

            // Fill width is hp * 636 / 1800, so 900 hp gives 318 pixels.
            spriteBatch.Draw(dummy, new Rectangle(barX, 720 - (64), (int)(hp * (((barWidth - spacing) / (float)maxHp))), 20), new Color(red, green, 0) * 0.75f);
        }

        /// <summary>
        /// Returns a push away from wall tiles (walls value 1) on the 64-pixel grid whose centres
        /// Tools.DistanceSquared reports within 1.25 times iRadius. Each push is the offset from
        /// the tile centre to iPos, so nearer tiles push less and several tiles add up.
        /// </summary>
        private static Vector2 rule5(Vector2 iPos, float iRadius)
        {
            Vector2 sep = Vector2.Zero;
            float dist = iRadius * 1.25f;

            int minX, maxX, minY, maxY;


            // Grid cells that may hold such tiles; for iPos (200, 200) and radius 64, dist is 80
            // and the range is cells 1 to 4 on each axis.
            minX = (int)((iPos.X - dist) / 64);
            maxX = (int)((iPos.X + dist) / 64);
            minY = (int)((iPos.Y - dist) / 64);
            maxY = (int)((iPos.Y + dist) / 64);
            // Clamping keeps the range inside the walls array when the boss is near or past the
            // map edge.
            minX = (int)MathHelper.Clamp(minX, 0, GameplayScreen.walls.GetLength(0) - 1);
            maxX = (int)MathHelper.Clamp(maxX, 0, GameplayScreen.walls.GetLength(0) - 1);
            minY = (int)MathHelper.Clamp(minY, 0, GameplayScreen.walls.GetLength(1) - 1);
            maxY = (int)MathHelper.Clamp(maxY, 0, GameplayScreen.walls.GetLength(1) - 1);


            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    if (GameplayScreen.walls[x, y] == 1)
                    {
                        // Example: a wall at cell (2, 2) has its centre at (160, 160), and a boss
                        // at (200, 200) gains (40, 40), pointing away from it.
                        if (Tools.DistanceSquared(new Vector2((x + 0.5f) * 64, (y + 0.5f) * 64), iPos, dist))
                        {
                            sep -= new Vector2((x + 0.5f) * 64, (y + 0.5f) * 64) - iPos;
                        }
                    }
                }
            }
            return sep;
        }

        /// <summary>
        /// Uses the same grid scan as rule5, with iRadius as the distance. It returns true as soon
        /// as any wall tile centre is within range of iPos, and false if none is.
        /// </summary>
        bool CollisionOnSpawnPlace(Vector2 iPos, float iRadius)
        {
            float dist = iRadius;

            int minX, maxX, minY, maxY;


            minX = (int)((iPos.X - dist) / 64);
            maxX = (int)((iPos.X + dist) / 64);
            minY = (int)((iPos.Y - dist) / 64);
            maxY = (int)((iPos.Y + dist) / 64);
            minX = (int)MathHelper.Clamp(minX, 0, GameplayScreen.walls.GetLength(0) - 1);
            maxX = (int)MathHelper.Clamp(maxX, 0, GameplayScreen.walls.GetLength(0) - 1);
            minY = (int)MathHelper.Clamp(minY, 0, GameplayScreen.walls.GetLength(1) - 1);
            maxY = (int)MathHelper.Clamp(maxY, 0, GameplayScreen.walls.GetLength(1) - 1);


            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    if (GameplayScreen.walls[x, y] == 1)
                    {
                        if (Tools.DistanceSquared(new Vector2((x + 0.5f) * 64, (y + 0.5f) * 64), iPos, dist))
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
