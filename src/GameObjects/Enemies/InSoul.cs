/*
 * An enemy type whose walking animation follows its velocity and which spins in place once it is
 * dead. SetSprite must run before any InSoul is constructed, because the constructor gives the
 * static sprite to its AnimController.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WP7Harj02.Screens;

namespace WP7Harj02.GameObjects.Enemies
{
    class InSoul : Enemy
    {
        static Sprite sprite;
        float rndDir;
        Vector2 oldPos;
        float rotation;

        public static void SetSprite(Sprite _sprite)
        {
            sprite = _sprite;
        }

        public InSoul(Vector2 pos)
            : base(pos)
        {
            radius = 18;
            scale = 1;
            SoulEnergy = 10;
            animController = new AnimController(sprite, 30);
            maxSpeed = 150;
        }

        /// <summary>
        /// A dead enemy skips all updating. A spawning enemy runs the base update but does not
        /// advance its animation.
        /// </summary>
        public void Update(float deltaTime, Vector2 pPos, float pRadius)
        {
            if (!IsAlive)
                return;

            base.Update(deltaTime);

            if (IsSpawn)
                return;
            animController.Update(deltaTime);
        }

        public override void Draw(SpriteBatch spriteBatch, bool IsActive)
        {
            if (IsAlive)
            {
                // Atan2(X, Y) measures the angle from +Y, so 0 means moving along +Y. Example: a
                // velocity of (1,1) gives π/4, which yields "SOUTH" followed by "EAST".
                rotation = (float)Math.Atan2(velocity.X, velocity.Y);
                string rstr = "";
                if (Math.Abs(rotation) > (float)Math.PI * 5 / 8)
                    rstr += "NORTH";
                else if (Math.Abs(rotation) < (float)Math.PI * 3 / 8)
                    rstr += "SOUTH";
                if (Math.Abs(rotation) > (float)Math.PI / 8 &&
                    Math.Abs(rotation) < (float)Math.PI * 7 / 8)
                {
                    if (rotation > 0) rstr += "EAST";
                    else rstr += "WEST";
                }
                animController.StartAnimation(rstr, true, false, false);
                animController.Draw(spriteBatch, Pos, 0, scale);
                // The angle is cleared so that a dying enemy's spin starts from 0.
                rotation = 0;
            }
            else
            {
                // While the gameplay timer is positive and the screen is active, each draw turns
                // the dead sprite by 0.1 radians.
                if (GameplayScreen.Timer > 0)
                {
                    if (IsActive)
                        rotation += 0.1f;
                }
                animController.Draw(spriteBatch, Pos, rotation, scale);
            }

            if (IsSpawn)
                DrawSpawnEffect(spriteBatch);
        }
    }
}
