/*
 * Entry point: creates the game, runs its loop until it exits, then disposes it through the using
 * block.
 */
namespace WP7Harj02
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (MyGame game = new MyGame())
            {
                game.Run();
            }
        }
    }
}
