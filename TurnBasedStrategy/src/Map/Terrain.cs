using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Units;
using XMLData;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// The kinds of ground; BuildingData.TerrainType holds one of these numbers.
    /// </summary>
    public enum TerrainType
    {
        Plain = 0,
        Forest = 1,
        Mountain = 2,
        Water = 3,
        Building = 4
    }

    /// <summary>
    /// What one cell's ground, or the building on it, gives: its kind, the defence and evasion it
    /// lends the unit on it, and its texture.
    /// </summary>
    public class Terrain
    {
        public TerrainType Type;
        public int Defense;
        public int Evasion;
        public Texture2D Texture;

        public Terrain(BuildingData data, Texture2D texture)
        {
            Type = (TerrainType)data.TerrainType;
            Defense = data.Defense;
            Evasion = data.Evasion;
            Texture = texture;
        }

        /// <summary>
        /// Moves a unit spends to enter a cell of this kind. Forest slows everyone on the ground,
        /// and more so mounts and treads; mountains slow feet most.
        /// </summary>
        public static int GetNumMoves(MovementType movementType, TerrainType type)
        {
            if (movementType == MovementType.Attack)
                return 1;
            switch (type)
            {
                case TerrainType.Forest:
                    return movementType == MovementType.Foot ? 2 : 3;
                case TerrainType.Mountain:
                    return 3;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Nothing walks on water, and only units on foot climb mountains; a strike crosses
        /// anything.
        /// </summary>
        public static bool CanCrossTerrain(MovementType movementType, TerrainType type)
        {
            if (movementType == MovementType.Attack)
                return true;
            if (type == TerrainType.Water)
                return false;
            if (type == TerrainType.Mountain)
                return movementType == MovementType.Foot;
            return true;
        }
    }
}
