/*
 * Keyboard and mouse as read once per frame by the ScreenManager. keyboard and mouse hold this
 * frame's state, prevKeyboard and prevMouse the last frame's, so a press counts on the frame it
 * goes down. GetQuit is a fresh Escape press, Clicked a fresh left-button press and GetPos the
 * mouse position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    public class InputState
    {
        public KeyboardState keyboard;
        public KeyboardState prevKeyboard;
        public MouseState mouse;
        public MouseState prevMouse;

        public void Update()
        {
            prevKeyboard = keyboard;
            keyboard = Keyboard.GetState();
            prevMouse = mouse;
            mouse = Mouse.GetState();
        }

        public bool GetQuit()
        {
            return keyboard.IsKeyDown(Keys.Escape) && prevKeyboard.IsKeyUp(Keys.Escape);
        }

        public bool Clicked()
        {
            return mouse.LeftButton == ButtonState.Pressed && prevMouse.LeftButton == ButtonState.Released;
        }

        public Vector2 GetPos()
        {
            return new Vector2(mouse.X, mouse.Y);
        }
    }
}
