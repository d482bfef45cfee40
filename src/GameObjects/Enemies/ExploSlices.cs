/*
 * ExploSlices is a fragment that flies in a straight line. It moves at a fixed 600 pixels per
 * second along a normalized direction and stops being alive at its first wall contact, reusing
 * Enemy's collision checks and spawn animation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WP7Harj02.Screens;

namespace WP7Harj02.GameObjects.Enemies
{
    class ExploSlices : Enemy
    {
        //Loadable
        static Sprite sprite;
        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }
        static float speed = 600;
        Vector2 direction;
        public int dmg;
        public ExploSlices(Vector2 pos, Vector2 _dir, int _dmg) : base(pos)
        {
            dmg = _dmg;
            radius = 18;
            animController = new AnimController(sprite, 30);
            animController.StartAnimation("Normal", false, false, false);

            // A zero direction is not normalized, so the fragment stays still with rotation 0.
            // Atan2(-X, -Y) differs by half a turn from the heading that Enemy.Draw computes.
            if (_dir.X != 0 || _dir.Y != 0)
            {
                _dir.Normalize();
                angle = (float)Math.Atan2(-_dir.X, -_dir.Y); 
            }

            direction = _dir;
        }

        public void Update(float deltaTime)
        {
            if (Disappear)
            {
                base.Update(deltaTime);
                return;
            }

            velocity = direction * speed;
            
            pos.X += velocity.X * deltaTime;
            // A check after each axis move ends the fragment on any wall touch, and the check also
            // pushes it out of the wall.
            if (CheckCollisionBool(true)){
                IsAlive = false;
            }
            pos.Y += velocity.Y * deltaTime;

            if (CheckCollisionBool(false))
            {
                IsAlive = false;
            }

            animController.Update(deltaTime);
        }
        public override void Draw(SpriteBatch spriteBatch, bool IsActive)
        {
            // Once the fragment is dead or disappearing, the spawn animation is drawn instead of
            // the body, at the same angle.
            if (!Disappear && IsAlive)
            {

            animController.Draw(spriteBatch, Pos, -angle, 1);

            }
            else { spawnController.Draw(spriteBatch, Pos, -angle, 1); }
        }
    }
}
