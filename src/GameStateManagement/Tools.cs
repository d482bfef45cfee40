/*
 * Static helpers shared across the game. They provide a clock-seeded random source and distance
 * checks, most of which avoid square roots. They also load PNG or JPG files from the title
 * container and return a render target holding the image with premultiplied alpha. The two
 * BlendState fields are created on the first load and reused afterwards.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    class Tools
    {
        /// <summary>
        /// Null until SetRandomSeed runs, so GetRandomFloat must not be called before it.
        /// </summary>
        public static Random rnd;

        public static BlendState blendAlpha = null;
        public static BlendState blendColor = null;

        public static void SetRandomSeed()
        {
            rnd = new Random((int)DateTime.Now.Ticks);
        }

        public static float GetRandomFloat(float min, float max)
        {
            // Next(100) yields 0 to 99, so results step in hundredths of the range and never reach
            // max; for example, min 2 and max 4 give 2.00 up to 3.98.
            return rnd.Next(100) / 100f * (max - min) + min;
        }

        public static float DistanceSquared(Vector2 A, Vector2 B)
        {
            float dx = (A.X - B.X) * (A.X - B.X);
            float dy = (A.Y - B.Y) * (A.Y - B.Y);
            return dx + dy;
        }

        public static Vector2 Vector2DistanceSquared(Vector2 A, Vector2 B)
        {
            float dx = (A.X - B.X) * (A.X - B.X);
            float dy = (A.Y - B.Y) * (A.Y - B.Y);
            // Both components hold the same squared distance: A (0, 0) and B (3, 4) give (25, 25).
            return new Vector2(dx + dy);
        }

        public static float Distance(Vector2 A, Vector2 B)
        {
            float dx = (A.X - B.X) * (A.X - B.X);
            float dy = (A.Y - B.Y) * (A.Y - B.Y);
            return (float)Math.Sqrt(dx + dy);
        }

        /// <summary>
        /// True when the points are closer to each other than the given distance.
        /// </summary>
        public static bool DistanceSquared(Vector2 A, Vector2 B, float distance)
        {
            float dx = (A.X - B.X) * (A.X - B.X);
            float dy = (A.Y - B.Y) * (A.Y - B.Y);
            // Compares squares so no root is needed; the test is strict, so (0, 0) and (3, 4) with
            // distance 5 give 25 < 25, which is false.
            if (dx + dy < distance * distance)
            {
                return true;
            }
            return false;
        }

        public static Texture2D LoadTextureStream(GraphicsDevice graphics, string loc)
        {
            // Example: loc "x" opens Content/x.png.
            return LoadPremultiplied(graphics, "Content/" + loc + ".png");
        }

        public static Texture2D LoadTextureStreamJPG(GraphicsDevice graphics, string loc)
        {
            return LoadPremultiplied(graphics, "Content/" + loc + ".jpg");
        }

        // Loads a texture from the title container and renders it with premultiplied alpha.
        private static Texture2D LoadPremultiplied(GraphicsDevice graphics, string path)
        {
            Texture2D texture = null;
            RenderTarget2D result = null;

            using (Stream stream = TitleContainer.OpenStream(path))
            {
                texture = Texture2D.FromStream(graphics, stream);
            }

            result = new RenderTarget2D(graphics, texture.Width, texture.Height);
            graphics.SetRenderTarget(result);
            graphics.Clear(Color.Black);

            // The first pass writes only RGB, scaled by the source alpha and ignoring the
            // destination, so each pixel becomes its colour times alpha. Example: colour (200,
            // 100, 50) at alpha 0.5 becomes (100, 50, 25).
            if (blendColor == null)
            {
                blendColor = new BlendState();
                blendColor.ColorWriteChannels = ColorWriteChannels.Red | ColorWriteChannels.Green | ColorWriteChannels.Blue;
                blendColor.AlphaDestinationBlend = Blend.Zero;
                blendColor.ColorDestinationBlend = Blend.Zero;
                blendColor.AlphaSourceBlend = Blend.SourceAlpha;
                blendColor.ColorSourceBlend = Blend.SourceAlpha;
            }

            SpriteBatch spriteBatch = new SpriteBatch(graphics);
            spriteBatch.Begin(SpriteSortMode.Immediate, blendColor);
            spriteBatch.Draw(texture, texture.Bounds, Color.White);
            spriteBatch.End();

            // The second pass writes only the alpha channel, copied unchanged from the source,
            // which completes the premultiplied pixel.
            if (blendAlpha == null)
            {
                blendAlpha = new BlendState();
                blendAlpha.ColorWriteChannels = ColorWriteChannels.Alpha;
                blendAlpha.AlphaDestinationBlend = Blend.Zero;
                blendAlpha.ColorDestinationBlend = Blend.Zero;
                blendAlpha.AlphaSourceBlend = Blend.One;
                blendAlpha.ColorSourceBlend = Blend.One;
            }

            spriteBatch.Begin(SpriteSortMode.Immediate, blendAlpha);
            spriteBatch.Draw(texture, texture.Bounds, Color.White);
            spriteBatch.End();
            spriteBatch.Dispose();
            texture.Dispose();

            // Restores the back buffer as the render target; the returned render target is itself
            // a Texture2D and serves as the loaded texture.
            graphics.SetRenderTarget(null);
            return result;
        }
    }
}
