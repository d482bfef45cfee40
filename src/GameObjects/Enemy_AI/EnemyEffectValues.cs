/*
 * Builds one TypeCase of tuning data per enemy kind and appends them, in a fixed order, to a
 * shared static list. SetValues calls six private builders in turn. Each builder makes a fresh
 * TypeCase, fills its zone list (usedRadius), per-zone settings (radiusValue), zone sizes
 * (radiusSize) and two rule tables of float arrays, then returns it. No builder reads shared
 * state, so the order of the Add calls alone sets each kind's index in enemyType.
 */
using System.Collections.Generic;

namespace WP7Harj02.GameObjects.Enemy_AI
{
    class EnemyEffectValues
    {
        /// <summary>
        /// Public and static, so every caller shares one list; within this class only SetValues
        /// adds to it, at index 0 for the Out builder through index 5 for the Grabber builder.
        /// </summary>
        public static List<TypeCase> enemyType = new List<TypeCase>();

        /// <summary>
        /// Appends six entries per call and never clears the list, so a second call keeps the first
        /// six and adds copies at indices 6 to 11; run it once before enemyType is read by index.
        /// </summary>
        public static void SetValues()
        {
            enemyType.Add(SetOutSoulValues());
            enemyType.Add(SetInSoulValues());
            enemyType.Add(SetDerpSoulValues());
            enemyType.Add(SetGuardSoulValues());
            enemyType.Add(SetExploSoulValues());
			enemyType.Add(SetGrabberValues());
        }

        /*
         radiusValue = speed(0-1, representing percent value of max speed), texture float(0-1),
         * red(0-1) green blue, alpha, and non-linear change per second
         */
        private static TypeCase SetOutSoulValues()
        {
            // A new TypeCase for each kind, and every float array below is a new literal, so no
            // arrays are shared between kinds.
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy
            enemyTypeOut.usedRadius.Add(1);
            enemyTypeOut.usedRadius.Add(2);

            // Read by the layout in the comment above: speed 1.0 (full speed), texture 0.01, red
            // 0, green 0, blue 1.0, alpha 0 and a change of 0.001 per second.
            enemyTypeOut.radiusValue[0] = new float[] { 1.0f, 0.01f, 0, 0, 1.0f, 0, 0.001f };
            // radiusSize is filled by Add in zone order, so 164 becomes entry 0 and 364 entry 1,
            // while usedRadius lists three zones.
            enemyTypeOut.radiusSize.Add(164.0f);
            enemyTypeOut.radiusValue[1] = new float[] { 0.01f, 0.8f, 0, 0.3f, 1.0f, 0.05f, 0.001f };
            enemyTypeOut.radiusSize.Add(364.0f);
            enemyTypeOut.radiusValue[2] = new float[] { 0.25f, 0.8f, 0, 0.1f, 1.0f, 0.001f, 0.001f };
            // Entries 0 and 6 hold two values and entries 1 to 5 hold four, so only entries 1 to 5
            // carry the distance pair.
            enemyTypeOut.rule2Values[0] = new float[] { 32.0f, 80.0f }; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[] { 42.0f, 100.0f, 6.0f, 6.0f };
            enemyTypeOut.rule2Values[2] = new float[] { 32.0f, 80.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 132.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[4] = new float[] { 42.0f, 100.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[5] = new float[] { 42.0f, 54.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            // Each builder puts {1000, 1} at the rule1Values index equal to its own position in
            // enemyType (Out 0, In 1, Derp 2, Guard 3, Explo 4, Grabber 5); every other index gets
            // new float[2], which holds two zeros.
            enemyTypeOut.rule1Values[0] = new float[] { 1000.0f, 1.0f }; // max distance border;
            enemyTypeOut.rule1Values[1] = new float[2];
            enemyTypeOut.rule1Values[2] = new float[2];
            enemyTypeOut.rule1Values[3] = new float[2];
            enemyTypeOut.rule1Values[4] = new float[2];
            enemyTypeOut.rule1Values[5] = new float[2];

            return enemyTypeOut;
        }

        /// <summary>
        /// Same layout as the Out builder, with a second zone size of 388 and its {1000, 1}
        /// rule1Values entry at index 1.
        /// </summary>
        private static TypeCase SetInSoulValues()
        {
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy
            enemyTypeOut.usedRadius.Add(1);
            enemyTypeOut.usedRadius.Add(2);

            enemyTypeOut.radiusValue[0] = new float[] { 1.0f, 0.01f, -0.001f, 0, 1.0f, 0, 0.001f };
            enemyTypeOut.radiusSize.Add(164.0f);
            enemyTypeOut.radiusValue[1] = new float[] { 0, 1.0f, 0, -0.1f, 1, 0, 0.001f};
            enemyTypeOut.radiusSize.Add(388.0f);
            enemyTypeOut.radiusValue[2] = new float[] { 0, 0.8f, 0, -0.4f, 1, 0, 0.001f};

            // Unlike the Out kind, entry 0 has four values and entry 1 only two, and entry 4 uses
            // distances of 0.6.
            enemyTypeOut.rule2Values[0] = new float[] { 32.0f, 52.0f, 0.1f, 0.0f }; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[] { 42.0f, 80.0f };
            enemyTypeOut.rule2Values[2] = new float[] { 32.0f, 80.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 132.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[4] = new float[] { 42.0f, 100.0f, 0.6f, 0.6f };
            enemyTypeOut.rule2Values[5] = new float[] { 42.0f, 54.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            enemyTypeOut.rule1Values[0] = new float[2];
            enemyTypeOut.rule1Values[1] = new float[] { 1000.0f, 1.0f };
            enemyTypeOut.rule1Values[2] = new float[2];
            enemyTypeOut.rule1Values[3] = new float[2];
            enemyTypeOut.rule1Values[4] = new float[2];
            enemyTypeOut.rule1Values[5] = new float[2];

            return enemyTypeOut;
        }

        /// <summary>
        /// Uses a single zone and adds no radiusSize entry, so this kind's size list stays as
        /// TypeCase creates it.
        /// </summary>
        private static TypeCase SetDerpSoulValues()
        {
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy

            // Speed, alpha and change rate are all 0; texture 0.5 and blue 0.05 are the only
            // values set.
            enemyTypeOut.radiusValue[0] = new float[] { 0, 0.5f, 0, 0, 0.05f, 0, 0 };

            enemyTypeOut.rule2Values[0] = new float[] { 32.0f, 80.0f }; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[] { 42.0f, 100.0f, 6.0f, 6.0f };
            enemyTypeOut.rule2Values[2] = new float[] { 32.0f, 80.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 132.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[4] = new float[] { 42.0f, 100.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[5] = new float[] { 42.0f, 54.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            enemyTypeOut.rule1Values[0] = new float[2];
            enemyTypeOut.rule1Values[1] = new float[2];
            enemyTypeOut.rule1Values[2] = new float[] { 1000.0f, 1.0f }; // max distance border;
            enemyTypeOut.rule1Values[3] = new float[2];
            enemyTypeOut.rule1Values[4] = new float[2];
            enemyTypeOut.rule1Values[5] = new float[2];

            return enemyTypeOut;
        }

        /// <summary>
        /// Single zone like the Derp kind, with no radiusSize entry.
        /// </summary>
        private static TypeCase SetGuardSoulValues()
        {
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy

            // Speed 0.5 is half of max speed by the layout above, and alpha is 0.1.
            enemyTypeOut.radiusValue[0] = new float[] { 0.5f, 1.5f, -0.001f, -0.01f, 0.1f, 0.0f, 0.001f };

            // Entries 0, 1, 2 and 4 are new float[4], so each holds four zeros; entry 3 sets a min
            // and max speed of 42.
            enemyTypeOut.rule2Values[0] = new float[4]; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[4];
            enemyTypeOut.rule2Values[2] = new float[4];
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 42.0f};
            enemyTypeOut.rule2Values[4] = new float[4];
            enemyTypeOut.rule2Values[5] = new float[] { 42.0f, 54.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            enemyTypeOut.rule1Values[0] = new float[2];
            enemyTypeOut.rule1Values[1] = new float[2];
            enemyTypeOut.rule1Values[2] = new float[2];
            enemyTypeOut.rule1Values[3] = new float[] { 1000.0f, 1.0f }; // max distance border;
            enemyTypeOut.rule1Values[4] = new float[2];
            enemyTypeOut.rule1Values[5] = new float[2];

            return enemyTypeOut;
        }

        /// <summary>
        /// Three zones with sizes 164 and 364, as in the Out kind, and its {1000, 1} rule1Values
        /// entry at index 4.
        /// </summary>
        private static TypeCase SetExploSoulValues()
        {
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy
            enemyTypeOut.usedRadius.Add(1);
            enemyTypeOut.usedRadius.Add(2);

            // The final -0.01 is the only negative per-second change among all the kinds here;
            // zone 1 uses 0.
            enemyTypeOut.radiusValue[0] = new float[] { 0.025f, 0.5f, 0, 0, 1.0f, 0, -0.01f };
            enemyTypeOut.radiusSize.Add(164.0f);
            enemyTypeOut.radiusValue[1] = new float[] { 0.01f, 0.8f, 0, -0.01f, 1, 0.05f, 0 };
            enemyTypeOut.radiusSize.Add(364.0f);
            enemyTypeOut.radiusValue[2] = new float[] { 0.025f, 0.8f, 0, -0.008f, 1, 0.001f, 0.001f };

            // Matches the Out kind's rule2Values except entry 1, whose distances are 0.1 instead
            // of 6.
            enemyTypeOut.rule2Values[0] = new float[] { 32.0f, 80.0f }; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[] { 42.0f, 100.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[2] = new float[] { 32.0f, 80.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 132.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[4] = new float[] { 42.0f, 100.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[5] = new float[] { 42.0f, 54.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            enemyTypeOut.rule1Values[0] = new float[2];
            enemyTypeOut.rule1Values[1] = new float[2];
            enemyTypeOut.rule1Values[2] = new float[2];
            enemyTypeOut.rule1Values[3] = new float[2];
            enemyTypeOut.rule1Values[4] = new float[] { 1000.0f, 1.0f }; // max distance border;
            enemyTypeOut.rule1Values[5] = new float[2];

            return enemyTypeOut;
        }

        /// <summary>
        /// Two zones and one size entry of 300, and its {1000, 1} rule1Values entry at index 5.
        /// </summary>
        private static TypeCase SetGrabberValues()
        {
            TypeCase enemyTypeOut = new TypeCase();

            enemyTypeOut.usedRadius.Add(0); // closest to the enemy
            enemyTypeOut.usedRadius.Add(1);

            // Both zones have speed 0, texture 1 and blue 1; zone 1 adds green -1.
            enemyTypeOut.radiusValue[0] = new float[] { 0, 1, 0, 0, 1, 0, 0 };
            enemyTypeOut.radiusSize.Add(300.0f);
            enemyTypeOut.radiusValue[1] = new float[] { 0, 1, 0, -1, 1, 0, 0 };

            // Entries 0, 1 and 3 set max speed to 0, entry 4 caps it at 60, and entry 5 holds only
            // two values here, where the Out, In, Derp, Guard and Explo kinds give it four.
            enemyTypeOut.rule2Values[0] = new float[] { 32.0f, 0.0f, 0.1f, 0.1f}; // min speed, max speed, min distance, max distance;
            enemyTypeOut.rule2Values[1] = new float[] { 42.0f, 0.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[2] = new float[] { 32.0f, 80.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[3] = new float[] { 42.0f, 0.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[4] = new float[] { 42.0f, 60.0f, 0.1f, 0.1f };
            enemyTypeOut.rule2Values[5] = new float[] { 35.0f, 54f };
            enemyTypeOut.rule2Values[6] = new float[] { 42.0f, 0.5f };

            enemyTypeOut.rule1Values[0] = new float[2];
            enemyTypeOut.rule1Values[1] = new float[2];
            enemyTypeOut.rule1Values[2] = new float[2];
            enemyTypeOut.rule1Values[3] = new float[2];
            enemyTypeOut.rule1Values[4] = new float[2];
            enemyTypeOut.rule1Values[5] = new float[] { 1000.0f, 1.0f };

            return enemyTypeOut;
        }
    }
}
