/*
 * Plain data holder: public lists plus three dictionaries from int keys to float arrays. It has no
 * behaviour, so the code that fills it sets what keys and arrays mean.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WP7Harj02.GameObjects.Enemy_AI
{
    class TypeCase
    {
        public List<int> usedRadius = new List<int>();
        public List<float> radiusSize = new List<float>();

        public Dictionary<int, float[]> radiusValue = new Dictionary<int, float[]>();

        public Dictionary<int, float[]> rule1Values = new Dictionary<int, float[]>();

        public Dictionary<int, float[]> rule2Values = new Dictionary<int, float[]>();
    }
}
