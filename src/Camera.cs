/*
 * Single static 2D camera shared by all callers. Initialize resets its state, and ZoomBy and
 * SetZoom change the zoom within limits. Update moves Position to a target and clamps it inside
 * the world. TransformMatrix turns position, rotation and zoom into a drawing matrix, rebuilt only
 * when a zoom or position change has set UpdateMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WP7Harj02
{
    static class Camera
    {
        #region Fields

        /// <summary>
        /// Extra world distance, beyond half the view, that Update keeps between Position and each
        /// world edge.
        /// </summary>
        private const int margin = 64;

        static bool zoomin = true;

        public static Vector2 Position;
        public static float Zoom;
        public static float Rotation;
        private static bool UpdateMatrix;
        public static float CameraSpeed;

        #endregion

        #region Properties

        public static float MaxZoom
        { get; set; }

        public static float MinZoom
        { get; set; }

        public static Rectangle Viewport
        { get; set; }

        public static Rectangle WorldRect
        { get; set; }

        public static Matrix Transform { get; private set; }
        public static Viewport viewport { get; private set; }

        #endregion

        /// <summary>
        /// Method that sets all the essential values for the camera
        /// </summary>
        /// <param name="_viewport"></param>
        public static void Initialize(Viewport _viewport)
        {
            Transform = Matrix.Identity;
            Camera.viewport = _viewport;

            // MaxZoom 0.6 is the lower bound and MinZoom 1 the upper, matching the argument order
            // of the Clamp calls, so Zoom stays within [0.6, 1].
            MaxZoom = 0.6f;
            MinZoom = 1f;
            CameraSpeed = 4f;
            Rotation = 0;
            Position = Vector2.Zero;
            // On the first call Zoom is 0, so adding 1 gives 1. On a later call, 1 + 1 is clamped
            // back to 1.
            ZoomBy(1f);
        }

        /// <summary>
		/// Change camera zoom level based on an amount
        /// </summary>
        /// <param name="amount"></param>
        public static void ZoomBy(float amount)
        {
            Zoom += amount;
            Zoom = MathHelper.Clamp(Zoom, MaxZoom, MinZoom);
            UpdateMatrix = true;
        }

        /// <summary>
        /// Change the camera zoom level based on a value
        /// </summary>
        /// <param name="_zoom"></param>
        public static void SetZoom(float _zoom)
        {
            if (Zoom != _zoom)
            {
                Zoom = _zoom;
                Zoom = MathHelper.Clamp(Zoom, MaxZoom, MinZoom);
                UpdateMatrix = true;
            }
        }

        /// <summary>
        /// Method that updates the cameras position based on a Vector2 position
        /// (Usually the target the camera should follow)
        /// </summary>
        /// <param name="targetPos"></param>
        public static void Update(Vector2 targetPos)
        {
            if(targetPos != Position)
            {
                Position = targetPos;
                UpdateMatrix = true;
            }
            // The clamps use the Viewport rectangle and WorldRect, which Initialize does not
            // assign. Example: with Viewport.Right 1280, Zoom 1 and a 3200-wide world, X is held
            // between 640 + 64 = 704 and 3200 - 640 - 64 = 2496. If the world is too small for
            // both bounds, the upper clamp runs last and wins.
            if (Position.X < (Viewport.Right / 2) / Zoom + margin)
            {
                Position.X = (Viewport.Right / 2) / Zoom + margin;
            }
            if (Position.Y < Viewport.Bottom / 2 / Zoom + margin)
            {
                Position.Y = Viewport.Bottom / 2 / Zoom + margin;
            }
            if (Position.X > WorldRect.Width - (Viewport.Right / 2) / Zoom - margin)
            {
                Position.X = WorldRect.Width - Viewport.Right / 2 / Zoom - margin;
            }
            if (Position.Y > WorldRect.Height - (Viewport.Bottom / 2) / Zoom - margin)
            {
                Position.Y = WorldRect.Height - Viewport.Bottom / 2 / Zoom - margin;
            }
        }

        public static Matrix TransformMatrix()
        {
            if (UpdateMatrix)
            {
                // Shifts Position to the origin, rotates and scales about it, then moves it to the
                // viewport centre. Position therefore draws at the screen centre, (640, 360) for a
                // 1280x720 Viewport.
                Transform = Matrix.CreateTranslation(new Vector3(-Position, 0)) *
                     Matrix.CreateRotationZ(Rotation) *
                     Matrix.CreateScale(new Vector3(Zoom, Zoom, 1)) *
                     Matrix.CreateTranslation(Viewport.Width / 2, Viewport.Height / 2, 0);

                UpdateMatrix = false;
            }
            return Transform;
        }
    }
}
