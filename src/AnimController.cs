/*
 * Keeps the playback position of one animation of a shared Sprite for one object. The position is
 * a float frame advanced by frameRate times deltaTime and truncated when drawing, so several
 * updates can show the same sheet frame. Looping playback wraps around the animation's frame
 * count. One-shot playback stops on the last frame, or on frame 0 when reversed. Animations are
 * chosen by index or by name through the Sprite, and the Sprite's frame count sets every bound
 * here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace WP7Harj02
{
    class AnimController
    {
        private Sprite sprite; //Spriten instanssi
        private int animation; //Sprite-luokkaan tallennetun animaation numero
        public int frameRate { get; set; } //Vaikuttaa animaatioiden toistonopeuteen
        /// <summary>
        /// Fractional position; its integer part is the frame index passed to Sprite.DrawClip.
        /// </summary>
        private float frame; //Animaation kyseisellä hetkellä
        private bool playing;
        private bool onlyOnce;
        /// <summary>
        /// Not set in the constructor, so it starts false and playback runs forward.
        /// </summary>
        private bool reverse;

        public AnimController(Sprite _sprite, int _frameRate)
        {
            sprite = _sprite;
            frameRate = _frameRate;
            animation = 0;
            frame = 0;
            playing = true;
            onlyOnce = false;
        }

        public int GetAnimation()
        {
            return animation;
        }
        public string GetAnimationName()
        {
            return sprite.GetAnimationName(animation);
        }

        public void Update(float deltaTime)
        {
            if (!reverse)
            {
                if (playing)
                {
                    // Example: frameRate 30 and deltaTime 0.05 add 1.5 frames. With 4 frames, 3.2
                    // becomes 4.7, and the loop below wraps it to 0.7.
                    frame += frameRate * deltaTime;
                }

                if (onlyOnce)
                {
                    // Clamping just below the count keeps the truncated frame on the last valid
                    // index, for example 3.999 for 4 frames.
                    if (frame >= sprite.getFinalFrame(animation) - 0.001f)
                    {
                        frame = sprite.getFinalFrame(animation) - 0.001f;
                        return;
                    }
                }
                else
                {
                    // A while loop rather than a single subtraction also handles a step longer
                    // than a full cycle.
                    while (frame >= sprite.getFinalFrame(animation))
                    {
                        frame -= sprite.getFinalFrame(animation);
                    }
                }
            }
            else
            {
                if (playing)
                {
                    frame -= frameRate * deltaTime;
                }

                if (onlyOnce)
                {
                    // A reversed one-shot animation stops and stays at frame 0.
                    if (frame < 0)
                    {
                        frame = 0;
                        return;
                    }
                }
                else
                {
                    while (frame < 0)
                    {
                        frame += sprite.getFinalFrame(animation);
                    }
                }
            }
        }

        public void StartAnimation(int _animation, bool keepFrame, bool _onlyOnce, bool _reverse)
        {
            onlyOnce = _onlyOnce;
            reverse = _reverse;
            // With keepFrame the fractional position carries over into the new animation
            // unchanged.
            if (!keepFrame)
            {
                if (reverse)
                {
                    frame = sprite.getFinalFrame(_animation) - 0.001f;
                }
                else
                {
                    frame = 0f;
                }
            }
            animation = _animation;
            ContinueAnimation();
        }

        public void StartAnimation(string _animation, bool keepFrame, bool _onlyOnce, bool _reverse = false)
        {
            int found = sprite.GetAnimation(_animation);
            // An unknown name leaves the controller completely unchanged, including its play mode.
            if (found == -1) return;
            onlyOnce = _onlyOnce;
            reverse = _reverse;
            if (!keepFrame)
            {
                if (reverse)
                {
                    frame = sprite.getFinalFrame(found) - 0.001f;
                }
                else
                {
                    frame = 0.0f;
                }
            }
            animation = found;
            ContinueAnimation();
        }

        public void StopAnimation()
        {
            playing = false;
        }

        public void ContinueAnimation()
        {
            playing = true;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, float scale)
        {
            sprite.DrawClip(spriteBatch, position, animation, (int)frame, rotation, scale);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, float rotation, float scale, Color color)
        {
            sprite.DrawClip(spriteBatch, position, animation, (int)frame, rotation, scale, color);
        }

        public void SetFrame(float _frame)
        {
            // The argument is a fraction of the animation, scaled by the count plus 0.999 and then
            // clamped. Example with 4 frames: 0.5 gives 2.4995 (frame 2), 1.0 gives 4.999 clamped
            // to 3.999 (frame 3), and a negative value gives 0.
            float final = sprite.getFinalFrame(animation) + 0.999f;
            frame = _frame * final;
            if (frame >= sprite.getFinalFrame(animation) - 0.001f)
            {
                frame = sprite.getFinalFrame(animation) - 0.001f;
            }
            else if (frame < 0)
            {
                frame = 0;
            }
        }

        public bool AnimationHasEnded()
        {
            // Looping animations never report an end. One-shot ones end once the truncated frame
            // reaches the last index, or 0 when reversed.
            if (!onlyOnce) return false;
            else if (!reverse && ((int)frame == sprite.getFinalFrame(animation) - 1)) return true;
            else if (reverse && ((int)frame == 0)) return true;
            return false;
        }

        public int GetCurrentFrame()
        {
            return (int)frame;
        }

    }
}
