using System;

namespace TurnBasedStrategy
{
    public static class Program
    {
        /// <summary>
        /// The running game; screens that are made outside the game's own calls read it.
        /// </summary>
        public static StrategyGame game;

        [STAThread]
        static void Main()
        {
            using (game = new StrategyGame())
                game.Run();
        }
    }
}
