/*
 * Builds GameStateManagement screens by reflection whenever the ScreenManager asks for one by
 * type.
 */
using System;
using GameStateManagement;
using Microsoft.Xna.Framework.Content;

namespace WP7Harj02
{
    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor and throws without one; a
    /// type not derived from GameScreen gives null through the as cast.
    /// </summary>
    public class ScreenFactory : IScreenFactory
    {
        // Loads a new screen instance.
        public GameScreen CreateScreen(Type screenType)
        {
            // Since we have set ourselves to be the screen factory
            // for the ScreenManager, this method will be called whenever
            // the game requests a new screen, such as the very first
            // time ScreenManager.LoadScreen is called to create the
            // game screen or later if LoadingScreen attempts to
            // create the gameplay screen or main menu.
            
               return Activator.CreateInstance(screenType) as GameScreen;
        }
            
    }
}
