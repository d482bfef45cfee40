/*
 * Base of every screen. Update runs the transition: a covered screen moves toward off and then
 * Hidden, an uncovered one toward on and then Active, over TransitionOffTime and TransitionOnTime.
 * IsActive is true while the screen has the focus and is coming on or shown. A popup does not
 * cover the screens under it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameStateManagement
{
    public abstract class GameScreen
    {
        protected ScreenManager screenManager;
        private bool otherScreenHasFocus;

        public GameScreen(ScreenManager screenManager)
        {
            this.screenManager = screenManager;
            ScreenState = ScreenState.TransitionOn;
            TransitionPosition = 1;
        }

        public ScreenManager ScreenManager { get { return screenManager; } }
        public bool IsPopup { get; protected set; }
        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }
        public ScreenState ScreenState { get; protected set; }
        public GestureType EnabledGestures { get; protected set; }

        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                    (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public virtual void Activate(bool instancePreserved) { }

        public virtual void Unload() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (coveredByOtherScreen)
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            else
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
        }

        /// <summary>
        /// Moves TransitionPosition one step toward its end; true while it has not reached it.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += delta * direction;
            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void Draw(GameTime gameTime) { }
    }
}
