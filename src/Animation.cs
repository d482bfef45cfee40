/*
 * Sprite-sheet animation data: an ordered frame list plus its sheet, with each frame a clip
 * rectangle and hot spot.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace WP7Harj02
{
	public struct Animation
    {
        public List<Frame> framesList;
        public int sheetIndex;
        public string sheetName;
	}
    public struct Frame
    {
        public Rectangle clip;
        public Vector2 hotSpot;
    }
}
