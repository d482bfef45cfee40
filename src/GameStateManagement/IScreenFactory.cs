/*
 * Builds a screen from its type; MyGame registers ScreenFactory as this service.
 */
using System;

namespace GameStateManagement
{
    public interface IScreenFactory
    {
        GameScreen CreateScreen(Type screenType);
    }
}
