using Microsoft.Xna.Framework;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// One square of the map: its ground, and the building and unit on it, if any.
    /// </summary>
    public class Cell
    {
        public Unit unit;
        private Building building;
        private Vector2 position;
        private Terrain terrain;

        public Cell(Vector2 position, Terrain terrain, Building building)
        {
            this.position = position;
            this.terrain = terrain;
            this.building = building;
        }

        public Unit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        public Building Building
        {
            get { return building; }
        }

        /// <summary>
        /// Grid coordinates of the cell.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public Terrain TerrainData
        {
            get { return terrain; }
        }

        public bool IsOccupied
        {
            get { return unit != null; }
        }

        public bool containsUnitOnTeam(Team team)
        {
            return unit != null && unit.Team.Equals(team);
        }
    }
}
