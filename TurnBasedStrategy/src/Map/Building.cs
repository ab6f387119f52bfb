using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// An HQ, factory or city. It changes hands once a team's capture points reach its total.
    /// </summary>
    public class Building
    {
        public const int CaptureTotal = 100;

        private string name;
        private Team team;
        private int capturePoints;

        public Building(string name, Team team)
        {
            this.name = name;
            this.team = team;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The owner, or null when the building is neutral.
        /// </summary>
        public Team Team
        {
            get { return team; }
        }

        /// <summary>
        /// Adds points toward a capture by team; true when they reach the total and the building
        /// is then team's.
        /// </summary>
        public bool Capture(int points, Team team)
        {
            capturePoints += points;
            if (capturePoints < CaptureTotal)
                return false;
            this.team = team;
            capturePoints = 0;
            return true;
        }

        public void ResetCapture()
        {
            capturePoints = 0;
        }
    }
}
