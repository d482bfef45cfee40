/*
 * Turns an XML sprite definition into textures and frame clips. Every Sheet element is read as a
 * texture path, and every Animation element as a named list of frame rectangles with hot spots,
 * tied to one sheet by SheetIndex. Afterwards animations are addressed by their position in the
 * file. AnimController resolves names through GetAnimation, uses getFinalFrame as the frame count
 * and draws through DrawClip.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using GameStateManagement;

namespace WP7Harj02
{
    //A sprite object, responsible for loading an XML sprite definition file and its corresponding sprite sheets
    //creating animations from defined frames in the sprite sheet, and animating and drawing the sprite via AnimController instances
    class Sprite
    {
        /// <summary>
        /// Kept in the order of the Sheet elements in the file; SheetIndex values index into this
        /// list.
        /// </summary>
        private List<Texture2D> sheetList;
        /// <summary>
        /// An animation's index here is its order in the file, the number AnimController stores.
        /// </summary>
        private List<Animation> animationsList;

        // Constructor, loads all resources and sets up framesList and animationsList
        public Sprite(string animations, ContentManager content, GraphicsDevice graphics)
        {
            // The definition is read straight from the Content/textures folder by file path,
            // outside the content pipeline.
            XDocument xdoc = XDocument.Load(TitleContainer.OpenStream("Content/textures/" + animations + ".xml"));

            // Descendants finds Sheet elements at any depth in the document.
            IEnumerable<XElement> sheets = xdoc.Document.Descendants(XName.Get("Sheet"));
            sheetList = new List<Texture2D>();
            foreach (XElement sheet in sheets)
            {
                string file = sheet.Value;
                Texture2D sheetTex = Tools.LoadTextureStream(graphics, @"textures/" + file);
                sheetList.Add(sheetTex);
            }
            IEnumerable<XElement> animationElements = xdoc.Document.Descendants(XName.Get("Animation"));
            animationsList = new List<Animation>();
            foreach (XElement animation in animationElements)
            {
                List<Frame> framesList_temp;

                framesList_temp = new List<Frame>();
                // Frames are collected from anywhere under this Animation element, in document
                // order.
                IEnumerable<XElement> frames = animation.Descendants(XName.Get("Frame"));
                foreach (XElement frame in frames)
                {
                    Frame frame_temp = new Frame();

                    // Each frame needs integer X, Y, W, H, HX and HY elements. A missing element
                    // makes Value throw a NullReferenceException, and a non-integer value makes
                    // int.Parse throw.
                    frame_temp.clip.X = int.Parse(frame.Element(XName.Get("X")).Value);
                    frame_temp.clip.Y = int.Parse(frame.Element(XName.Get("Y")).Value);
                    frame_temp.clip.Width = int.Parse(frame.Element(XName.Get("W")).Value);
                    frame_temp.clip.Height = int.Parse(frame.Element(XName.Get("H")).Value);
                    // The hot spot is passed to Draw as the origin, so it is the point placed at
                    // the draw position and the pivot for rotation and scale.
                    frame_temp.hotSpot.X = int.Parse(frame.Element(XName.Get("HX")).Value);
                    frame_temp.hotSpot.Y = int.Parse(frame.Element(XName.Get("HY")).Value);
                    framesList_temp.Add(frame_temp);
                }
                Animation animation_temp = new Animation();

                animation_temp.framesList = framesList_temp;
                animation_temp.sheetIndex = int.Parse(animation.Element(XName.Get("SheetIndex")).Value);
                // The Name element becomes the key that GetAnimation searches for.
                animation_temp.sheetName = animation.Element(XName.Get("Name")).Value;
                animationsList.Add(animation_temp);
            }
        }

        // AnimController-luokan metodi animaation hakemiseksi.
        public int GetAnimation(string name)
        {

            // Linear search: with duplicate names the first one in file order wins, and -1 means
            // no match.
            for (int i = 0; i < animationsList.Count; i++)
                if (animationsList[i].sheetName == name)
                    return i;
            return -1;
        }

        public string GetAnimationName(int animation)
        {
            return animationsList[animation].sheetName;
        }

        //AnimController-metodi
        public int getFinalFrame(int animation)
        {
            // Returns the number of frames, so the last valid frame index is one less.
            return animationsList[animation].framesList.Count;
        }

        //This is the method that AnimController instances use to draw the sprite
        public void DrawClip(SpriteBatch spriteBatch, Vector2 position, int animation, int frame, float rotation, float scale)
        {
            // frame must be below getFinalFrame(animation), or indexing framesList throws.
            spriteBatch.Draw(sheetList[animationsList[animation].sheetIndex], position,
                animationsList[animation].framesList[frame].clip,
                Color.White, rotation, animationsList[animation].framesList[frame].hotSpot, scale, SpriteEffects.None, 0f);
        }

        public void DrawClip(SpriteBatch spriteBatch, Vector2 position, int animation, int frame, float rotation, float scale, Color color)
        {
            spriteBatch.Draw(sheetList[animationsList[animation].sheetIndex], position,
                animationsList[animation].framesList[frame].clip,
                color, rotation, animationsList[animation].framesList[frame].hotSpot, scale, SpriteEffects.None, 0f);
        }

        // Drawing without animControler.
        public void DrawClip(SpriteBatch spriteBatch, Vector2 position, int animation, int frame)
        {
            // Draws the animation's whole sheet texture in white at the given position, with no
            // clip, origin, rotation or scale.
            spriteBatch.Draw(sheetList[animationsList[animation].sheetIndex], position, Color.White);
        }
    }
}
