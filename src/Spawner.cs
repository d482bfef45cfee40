/*
 * Releases enemies into a rectangle on a timer driven by phases of total game time. Each phase row
 * holds a start and end time, a minimum and maximum spawn interval, and five per-type counts.
 * Update counts spawnTimer down while the current phase's window is open. When the timer drops
 * below zero, it draws a new interval and picks a type weighted by the counts. The enemy appears
 * at a random point in the rectangle, unless the player overlaps it; then another spawner in the
 * shared Objects.spawnerObjects list takes the spawn, which is why Update needs this spawner's
 * index in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace WP7Harj02
{
    class Spawner : Enemy
    {
        // int[phase][0] = start, int[phase][1] = end, int[phase][2] = spawnTimeMin, int[phase][3] = spawnTimeMax, int[phase][4] - int[phase][8] = enemy count-values
        // ^-- Miliseconds --^
        private static Sprite sprite;
        private List<int[]> SpawnEvents = new List<int[]>();
        private bool Active = true;
        public bool IsAlive = true;
        /// <summary>
        /// Starts at 0 and only decreases, so phase 0 spawns on the first update inside its window.
        /// </summary>
        private float spawnTimer;
        private int phaseIndex;

        private Rectangle bound;

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }

        public Spawner(Rectangle _bound, int[,] _sEvents)
            : base(new Vector2(_bound.X, _bound.Y))
        {
            // Each row is copied into its own nine-value array. Rows need at least nine columns,
            // and any extra columns are ignored.
            for (int i = 0; i < _sEvents.GetLength(0); i++)
            {
                int[] temp = new int[9];
                for (int j = 0; j < 9; j++)
                {
                    temp[j] = _sEvents[i, j];
                }
                SpawnEvents.Add(temp);
            }
            phaseIndex = 0;
            bound = _bound;
            // The static sprite must be set through SetSprite before any Spawner is constructed.
            this.animController = new AnimController(sprite, 30); //Vaikutus toistonopeuteen
        }

        public void Update(float deltaTime, Vector2 pPos, float pRadius, int thisIndex)
        {
            if (SpawnEvents.Count == 0) return;
            if (!Active) return;
            IncrementTimers(deltaTime);

            if (spawnTimer < 0) // Spawn
            {
                // Random.Next excludes the upper bound: a min of 1000 and max of 3000 give a delay
                // from 1.0 to 2.999 seconds, and equal values give exactly that value.
                spawnTimer = Tools.rnd.Next((int)SpawnEvents[phaseIndex].GetValue(2), (int)SpawnEvents[phaseIndex].GetValue(3)) / 1000.0f; // spawnTime from min to max in seconds
                List<int> spawnList = new List<int>();
                //Each enemy type is added to the list as many times as its count value
                for (int i = 4; i < SpawnEvents[phaseIndex].GetLength(0); i++)
                {
                    // Example: counts 2, 0, 1, 0, 0 build the list 0, 0, 2, so type 0 is picked
                    // two times in three. At least one count must be positive, or indexing the
                    // empty list throws.
                    for (int j = 0; j < (int)SpawnEvents[phaseIndex].GetValue(i); j++)
                    {
                        spawnList.Add(i - 4);
                    }
                }

                int type = spawnList[Tools.rnd.Next(0, spawnList.Count)];

                //Pelaaja on lähellä
                if (bound.Intersects(new Rectangle((int)(pPos.X - pRadius/2), (int)(pPos.Y - pRadius/2), (int)pRadius, (int)pRadius)))
                {
                    if (Objects.spawnerObjects.Count >= 2)
                    {
                        // Example: with four spawners and thisIndex 1, k is 0, 1 or 2 and 1 and 2
                        // become 2 and 3, giving 0, 2 or 3. With two spawners k is 0 and ends up as
                        // the other spawner's index. With fewer than two, nothing spawns, although
                        // the timer has already been reset.
                        int k = Tools.rnd.Next(0, Objects.spawnerObjects.Count - 1);
                        //Siirryilla ohi tämän indeksin
                        if (k >= thisIndex)
                            k++;
                        Objects.spawnerObjects[k].SpawnObject(type);
                    }
                }
                else
                {
                    Vector2 spawnPosition = Vector2.Zero;
                    spawnPosition.X = Tools.rnd.Next(bound.X, bound.X + bound.Width);
                    spawnPosition.Y = Tools.rnd.Next(bound.Y, bound.Y + bound.Height);
                  
                    Objects.AddNewObject(type, spawnPosition, false, true);
                }
            }
        }
        public void SpawnObject(int type)
        {
            Vector2 spawnPosition = Vector2.Zero;
            spawnPosition.X = Tools.rnd.Next(bound.X, bound.X + bound.Width);
            spawnPosition.Y = Tools.rnd.Next(bound.Y, bound.Y + bound.Height);

            Objects.AddNewObject(type, spawnPosition, false, true);

        }

        public Vector2 TeleportFinalBoss(Vector2 pPos)
        {
            Vector2 returnPos = Vector2.Zero;
            int teleportAreaIndex = 0;
            // Player quadrant: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
            if (pPos.X > Screens.GameplayScreen.AreaWidth / 2)
                teleportAreaIndex++;
            if (pPos.Y > Screens.GameplayScreen.AreaHeight / 2)
                teleportAreaIndex += 2;


            // A pick of 0 or 1, bumped past the quadrant number, gives a spawner index from 0 to 2
            // that never equals it. For example, quadrant 0 yields 1 or 2, and quadrant 3 yields 0
            // or 1. The list needs at least three spawners.
            int index = Tools.rnd.Next(0, 2);
            if (index >= teleportAreaIndex)
                index++;

            Point temp = Objects.spawnerObjects[index].bound.Center;
            returnPos.X = temp.X;
            returnPos.Y = temp.Y;

            return returnPos;
        }
        public Vector2 GetCenter()
        {
            Vector2 returnPos = Vector2.Zero;

            Point temp = bound.Center;
            returnPos.X = temp.X;
            returnPos.Y = temp.Y;

            return returnPos;
        }

        /// <summary>
        /// Both window bounds are strict, so at exactly a phase's start or end the timer does not
        /// move. When the current window has closed and the next one is open, the phase advances by
        /// one. A fresh interval is drawn at that point, so the new phase's first spawn waits a
        /// full interval. Between windows nothing changes.
        /// </summary>
        private void IncrementTimers(float elapsedTime)
        {
            //Checks if spawner is allowed spawn enemies
            if (Screens.GameplayScreen.TotalGameTime > (int)SpawnEvents[phaseIndex].GetValue(0) &&
                Screens.GameplayScreen.TotalGameTime < (int)SpawnEvents[phaseIndex].GetValue(1))
                spawnTimer -= elapsedTime;
            else if (phaseIndex < SpawnEvents.Count - 1 && Screens.GameplayScreen.TotalGameTime > (int)SpawnEvents[phaseIndex + 1].GetValue(0) &&
                Screens.GameplayScreen.TotalGameTime < (int)SpawnEvents[phaseIndex + 1].GetValue(1))
            {
                phaseIndex++;
                spawnTimer = Tools.rnd.Next((int)SpawnEvents[phaseIndex].GetValue(2), (int)SpawnEvents[phaseIndex].GetValue(3)) / 1000.0f; // spawnTime from min to max in seconds
            }
        }
    }
}
