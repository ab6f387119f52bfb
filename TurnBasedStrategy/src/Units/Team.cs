/*
 * Two Team objects are equal when their names match, and the hash code comes only from the name,
 * so teams with the same name but different colors compare equal and act as the same dictionary
 * key.
 */
using System;
using Microsoft.Xna.Framework;

namespace TurnBasedStrategy.Units
{
    public class Team
    {
        private string teamName;
        private Color teamColor;

        public Team(string name, Color color)
        {
            teamName = name;
            teamColor = color;
        }

        public String TeamName
        {
            get { return teamName; }
            set { teamName = value; }
        }

        public Color TeamColor
        {
            get { return teamColor; }
            set { teamColor = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj is Team)
                return this.teamName == ((Team)obj).teamName;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Throws NullReferenceException when teamName is null.
            return teamName.GetHashCode();
        }
    }
}
