using System;

namespace Meldedex
{
    /// <summary>
    /// Starts the game and plays one typed command a line until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Game game = new Game(Console.Out);
            while (game.Command(Console.ReadLine() ?? "quit"))
            {
            }
        }
    }
}
