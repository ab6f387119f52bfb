/*
 * Carries which PlayerIndex raised an event; the value is set once in the constructor and is
 * read-only afterwards.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace TurnBasedStrategy.Screens
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
