/*
 * Moves the enemies in one type list by blending up to seven steering vectors and passing them to
 * each enemy's SetPositionAfterFlocking. The main method picks a weight row from the enemy's
 * distance to the player, then calls a rule helper only when that rule's weight in the row is
 * non-zero, so a zero-weighted rule costs nothing and contributes a zero vector. The helpers only
 * read shared state: the Objects.enemyObjects lists, Objects.boss, the GameplayScreen wall grid
 * and the area size. The ranges and weights come from the EnemyEffectValues.enemyType tables,
 * indexed by enemy type.
 */
using Microsoft.Xna.Framework;
using GameStateManagement;
using WP7Harj02.GameObjects.Enemies;
using WP7Harj02.Screens;

namespace WP7Harj02.GameObjects.Enemy_AI
{
    class FlockingAI
    {
        /// <summary>
        /// Meant to be called with a type index that addresses both Objects.enemyObjects and
        /// EnemyEffectValues.enemyType, so those two collections must stay in the same order. n is
        /// the size of this type's list, read once before the loop.
        /// </summary>
        public static void move_all_boids_to_new_positions(int type, Vector2 playerPos, 
            float deltaTime)
        {
            Vector2 v1, v2, v3, v4, v5, v6, v7;

            int n = 0;
            n = Objects.enemyObjects[type].Count;
            for (int BIndex = 0; BIndex < n; BIndex++)
            {
                // Enemies of types 3 and above are moved even when IsAlive is false, while lower
                // types must be alive. An enemy that is still spawning is never moved.
                if ((type >= 3 || Objects.enemyObjects[type][BIndex].IsAlive)
                    && !Objects.enemyObjects[type][BIndex].IsSpawn)
                {
                    // The next three checks skip an enemy in certain states: type 2 in alarm or
                    // panic, type 3 outside patrol and coolDown, and type 4 outside patrol.
                    if (type == 2)
                    {
                        DerpSoul derp = (DerpSoul)Objects.enemyObjects[type][BIndex];
                        if (derp.derpState == DerpSoul.DerpState.alarm 
                            || derp.derpState == DerpSoul.DerpState.panic)
                            continue;
                    }
                    if (type == 3)
                    {
                        GuardSoul guard = (GuardSoul)Objects.enemyObjects[type][BIndex];
                        if (guard.guardState != GuardSoul.GuardState.calm 
                            && guard.guardState != GuardSoul.GuardState.coolDown)
                            continue;
                    }
                    if (type == 4)
                    {
                        ExploSoul explo = (ExploSoul)Objects.enemyObjects[type][BIndex];
                        if (explo.exploState != ExploSoul.ExploState.calm)
                            continue;
                    }

                        Vector2 iPos = Objects.enemyObjects[type][BIndex].Pos;
                        float iRadius = Objects.enemyObjects[type][BIndex].radius;
                        TypeCase currType = EnemyEffectValues.enemyType[type];
                        int radiusType = 0;

                        // radiusType starts at 0 and becomes i + 1 for the last radiusSize entry
                        // whose test against the player passes, so radiusValue needs one more row
                        // than radiusSize has entries. For example, with two sizes where only the
                        // first passes, row 1 is used, and when none pass, row 0 is used.
                        for (int i = 0; i < currType.radiusSize.Count; i++)
                        {
                            if (Tools.DistanceSquared(playerPos, iPos, currType.radiusSize[i]))
                                radiusType = i + 1;
                        }
                        // Each weight row holds one weight per rule in order, with index 0 for
                        // rule1 through index 6 for rule7. A weight of zero skips the helper call.
                        if (currType.radiusValue[radiusType][0] != 0)
                        {
                            v1 = rule1(BIndex, iPos, n, type, currType);
                            v1 *= currType.radiusValue[radiusType][0];
                        }
                        else
                            v1 = Vector2.Zero;

                        if ( currType.radiusValue[radiusType][1] != 0)
                        {
                            v2 = rule2(BIndex, iPos, n, type, currType, iRadius);
                            v2 *= currType.radiusValue[radiusType][1];
                        }
                        else
                            v2 = Vector2.Zero;

                        if (currType.radiusValue[radiusType][2] != 0)
                        {
                            v3 = rule3(BIndex, iPos, n, type);
                            v3 *= currType.radiusValue[radiusType][2];
                        }
                        else
                            v3 = Vector2.Zero;

                        if ( currType.radiusValue[radiusType][3] != 0)
                        {
                            v4 = rule4(BIndex, iPos, n, playerPos);
                            v4 *= currType.radiusValue[radiusType][3];
                        }
                        else
                            v4 = Vector2.Zero;

                        if (currType.radiusValue[radiusType][4] != 0)
                        {
                            if (type != 3)
                            {
                                v5 = rule5(BIndex, iPos, n, iRadius);
                                v5 *= currType.radiusValue[radiusType][4];
                            }
                            else
                            {
                                // A guard in coolDown gets a tenth of the normal wall weight, so a
                                // weight of 5 acts as 0.5.
                                GuardSoul guard = (GuardSoul)Objects.enemyObjects[type][BIndex];
                                if (guard.guardState == GuardSoul.GuardState.coolDown)
                                {
                                    v5 = rule5(BIndex, iPos, n, iRadius);
                                    v5 = v5 * currType.radiusValue[radiusType][4] * 0.1f;
                                }
                                else
                                {
                                    v5 = rule5(BIndex, iPos, n, iRadius);
                                    v5 *= currType.radiusValue[radiusType][4];
                                }
                            }
                        }
                        else
                            v5 = Vector2.Zero;

                        if ( currType.radiusValue[radiusType][5] != 0)
                        {
                            v6 = rule6(iPos);
                            v6 *= currType.radiusValue[radiusType][5];
                        }
                        else
                            v6 = Vector2.Zero;

                        // v7 is assigned only when a boss exists. For that reason the seven-vector
                        // SetPositionAfterFlocking is called only in this branch, and the
                        // six-vector overload is called otherwise.
                        if (Objects.boss != null)
                        {
                            if ( currType.radiusValue[radiusType][6] != 0)
                            {
                                v7 = rule7(iPos, iRadius);
                                v7 *= currType.radiusValue[radiusType][6];
                            }
                            else
                                v7 = Vector2.Zero;
                            Objects.enemyObjects[type][BIndex].SetPositionAfterFlocking(v1, v2, v3,
                                v4, v5, v6, v7, deltaTime);
                        }

                        if (Objects.boss == null)
                            Objects.enemyObjects[type][BIndex].SetPositionAfterFlocking(v1, v2, v3,
                                v4, v5, v6, deltaTime);
                }
            }
        }
        /// <summary>
        /// For every type list, each neighbour that passes the range test with rule1Values[type][0]
        /// adds its position times rule1Values[type][1]. The moving enemy is excluded by index, but
        /// only within its own list. A zero weight breaks out of that list before any entry is
        /// checked. The sum is divided by the number of neighbours, not by the total weight, and
        /// then becomes an offset from iPos scaled by 1/100. Example: with weight 1, neighbours at
        /// (100,0) and (200,0), and iPos at (50,0), the average is (150,0) and the result is (1,0).
        /// The result is zero when no neighbour qualifies.
        /// </summary>
        private static Vector2 rule1(int BIndex, Vector2 iPos, int n, int type, 
            TypeCase currType)
        {
            Vector2 result = Vector2.Zero;
            int counter = 0;
            
            for (int enemyType = 0; enemyType < Objects.enemyObjects.Count; enemyType++)
            {
                for (int i = 0; i < Objects.enemyObjects[enemyType].Count; i++)
                {
                    if (enemyType == type)
                    {
                        if (currType.rule1Values[enemyType][1] == 0) break;
                        if (i != BIndex && Objects.enemyObjects[type][i].IsAlive &&
                        Tools.DistanceSquared(Objects.enemyObjects[type][i].Pos, iPos,
                        currType.rule1Values[enemyType][0]))
                        {
                            result += Objects.enemyObjects[type][i].Pos * currType.rule1Values[enemyType][1];
                            counter++;
                        }
                    }
                    else
                    {
                        if (currType.rule1Values[enemyType][1] == 0) break;
                        if (Objects.enemyObjects[enemyType][i].IsAlive &&
                        Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos, iPos,
                        currType.rule1Values[enemyType][0]))
                        {
                            result += Objects.enemyObjects[enemyType][i].Pos * currType.rule1Values[enemyType][1];
                            counter++;
                        }
                    }
                }
            }

            if (counter != 0)
                result /= (float)counter;
            else return Vector2.Zero;

            return (result - iPos) / 100;
        }
        /// <summary>
        /// Builds a push-away sum. Each qualifying neighbour inside the range rule2Values[type][0]
        /// subtracts 100 times its offset from the enemy. When rule2Values[type][1] is non-zero, a
        /// neighbour inside that second range subtracts its offset once more. Example: a neighbour
        /// 10 units to the right that passes both tests adds (-1010, 0). The result is not
        /// normalised, so it grows with the number of close neighbours.
        /// </summary>
        private static Vector2 rule2(int BIndex, Vector2 iPos, int n, int type, 
            TypeCase currType, float iRadius)
        {
            Vector2 result = Vector2.Zero;

            for (int enemyType = Objects.enemyObjects.Count - 1; enemyType >= 0; enemyType--)
            {
                for (int i = Objects.enemyObjects[enemyType].Count - 1; i >= 0; i--)
                {
                    if (enemyType == type && enemyType != 3)
                    {
                        if (i != BIndex && Objects.enemyObjects[enemyType][i].IsAlive)
                        {
                            if (Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos, iPos,
                                currType.rule2Values[enemyType][0]))
                            {
                                result -= 100 * (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                            if (currType.rule2Values[enemyType][1] != 0 &&
                                Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos,
                                iPos, currType.rule2Values[enemyType][1]))
                            {
                                result -= (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                        }
                    }
                    else if (enemyType == type && enemyType == 3)
                    {
                        if (i != BIndex)
                        {
                            if (Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos, iPos,
                                currType.rule2Values[enemyType][0]))
                            {
                                result -= 100 * (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                            if (currType.rule2Values[enemyType][1] != 0 &&
                                Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos,
                                iPos, currType.rule2Values[enemyType][1]))
                            {
                                result -= (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                        }
                    }
                    else
                        if (Objects.enemyObjects[enemyType][i].IsAlive)
                        {
                            if (Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos, iPos,
                                currType.rule2Values[enemyType][0]))
                            {
                                result -= 100 * (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                            if (currType.rule2Values[enemyType][1] != 0 &&
                                Tools.DistanceSquared(Objects.enemyObjects[enemyType][i].Pos,
                                iPos, currType.rule2Values[enemyType][1]))
                            {
                                result -= (Objects.enemyObjects[enemyType][i].Pos - iPos);
                            }
                        }
                }
            }

            // Row 6 of rule2Values holds the boss terms. Entry 0 is extra range added to the boss
            // radius, and entry 1 is a multiplier applied on top of the factor of 100.
            if (Objects.boss != null)
            {
                if (Tools.DistanceSquared(Objects.boss.Pos, iPos, Objects.boss.radius +
                    currType.rule2Values[6][0]))
                {
                    result -= 100 * (Objects.boss.Pos - iPos) * currType.rule2Values[6][1];
                }
            }

            return result;
        }
        /// <summary>
        /// Averages the positions of live same-type neighbours that pass the range test with a
        /// fixed 100. It returns the offset from the enemy to that average divided by 8, or zero
        /// when there is no such neighbour.
        /// </summary>
        private static Vector2 rule3(int BIndex, Vector2 iPos, int n, int type)
        {
            Vector2 result = Vector2.Zero;
            int counter = 0;

            for (int i = 0; i < n; i++)
            {
                if (i != BIndex && Objects.enemyObjects[type][i].IsAlive &&
                    Tools.DistanceSquared(Objects.enemyObjects[type][i].Pos, iPos, 100))
                {
                    result += Objects.enemyObjects[type][i].Pos;
                    counter++;
                }
            }

            if (counter != 0)
                result /= (float)counter;
            else return Vector2.Zero;

            return (result - iPos) / 8;
        }
        /// <summary>
        /// The result points from the player to the enemy, and its length equals their distance.
        /// </summary>
        private static Vector2 rule4(int BIndex, Vector2 iPos, int n, Vector2 playerPos)
        {
            Vector2 result = Vector2.Zero;

            result -= playerPos - iPos;

            return result;
        }
        /// <summary>
        /// Scans the wall cells, each 64 units square, that cover a square reaching four radii out
        /// from the enemy. The cell indices are clamped to the bounds of the walls array, so
        /// positions near or past the edge still index safely. Each cell marked 1 whose centre
        /// passes the range test adds the vector from that centre to the enemy. Example: with
        /// iRadius 18 at (100,100), the range is 72 and cells 0 to 2 are scanned on both axes. Cell
        /// (0,0), with its centre at (32,32), adds (68,68).
        /// </summary>
        private static Vector2 rule5(int BIndex, Vector2 iPos, int n, float iRadius)
        {
            Vector2 result = Vector2.Zero;
            float range = iRadius * 4;

            int sx, ex, sy, ey;

            ey = 0;
            sx = (int)((iPos.X - range) / 64f);
            ex = (int)((iPos.X + range) / 64f);
            sy = (int)((iPos.Y - range) / 64f);
            ey = (int)((iPos.Y + range) / 64f);

            sx = (int)MathHelper.Clamp(sx, 0,
                GameplayScreen.walls.GetLength(0) - 1);
            ex = (int)MathHelper.Clamp(ex, 0,
                GameplayScreen.walls.GetLength(0) - 1);
            sy = (int)MathHelper.Clamp(sy, 0,
                GameplayScreen.walls.GetLength(1) - 1);
            ey = (int)MathHelper.Clamp(ey, 0,
                GameplayScreen.walls.GetLength(1) - 1);

            for (int i = sx; i <= ex; i++)
            {
                for (int j = sy; j <= ey; j++)
                {
                    if (GameplayScreen.walls[i, j] == 1 && Tools.DistanceSquared(
                        new Vector2((i + 0.5f) * 64f, (j + 0.5f) * 64f),
                        iPos, range))
                    {
                        result -= new Vector2((i + 0.5f) * 64f,
                            (j + 0.5f) * 64f) - iPos;
                    }
                }
            }

            return result;
        }
        private static Vector2 rule5(int BIndex, Vector2 iPos, int n, float iRadius,
            Vector2 pPos, float pRadius)
        {
            Vector2 result = Vector2.Zero;
            float range = iRadius + pRadius + 8f;

            if (Tools.DistanceSquared(iPos, pPos, range))
            {
                result -= (new Vector2(0.5f * iRadius * 2, 0.5f * iRadius * 2) - iPos) * 0.04f;
            }

            return result;
        }
        /// <summary>
        /// Returns the offset from the enemy to the middle of the play area. For example, an enemy
        /// at (100,100) in a 1280 by 720 area gets (540,260).
        /// </summary>
        private static Vector2 rule6(Vector2 iPos)
        {
            return new Vector2(GameplayScreen.AreaWidth / 2,
                GameplayScreen.AreaHeight / 2) - iPos;
        }
        /// <summary>
        /// The result points from the boss to the enemy. This is called only after Objects.boss has
        /// been checked for null.
        /// </summary>
        private static Vector2 rule7(Vector2 iPos, float iRadius)
        {
            Vector2 result = Vector2.Zero;

            result -= Objects.boss.Pos - iPos;

            return result;
        }
    }
}
