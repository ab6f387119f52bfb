/*
 * Loads an array of unit type records from a content asset, keys them by name and loads each
 * sprite texture they list into a cache, so creating a unit needs no further content loads.
 * CreateUnit copies a record's numbers into a new Stats, builds one animated Sprite per facing
 * from the cached textures and sets the unit's team. The two text lookups read the same records
 * and return the text "null" for an unknown name instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XMLData;

using TurnBasedStrategy.Map;

namespace TurnBasedStrategy.Units
{
    /*
     * Factory producing game units from a content manager and unit specifications XML asset
     */
    public class UnitFactory
    {
        private Dictionary<string, UnitData> unitTypes;
        private Dictionary<string, Texture2D> textures;

        /// <summary>
        /// ToDictionary throws ArgumentException when two records share a Name, so duplicate unit
        /// type names stop construction.
        /// </summary>
        public UnitFactory(ContentManager contentManager, string unitSpecName)
        {
            // Creates a dictionary of "Unit Name" => (UnitData object holding data for this specific type of unit)
            unitTypes = contentManager.Load<UnitData[]>(unitSpecName).ToDictionary(data => data.Name); 

            // Creates a dictionary of (Sprite name string) => (Texture2D loaded for that sprite)
            textures = new Dictionary<string, Texture2D>();

            // Runs after unitTypes is built, because it reads the sprite names from those records.
            // UnitFromData indexes the texture cache directly and throws KeyNotFoundException for
            // any name not loaded here.
            LoadTextures(contentManager, unitTypes.SelectMany(kvp => kvp.Value.SpriteNames()));
        }

        public Unit CreateUnit(Grid grid, string unitName, Team team)
        {
            try
            {
                Unit unit = UnitFromData(grid, unitTypes[unitName]);
                unit.Team = team;
                return unit;
            }
            catch (KeyNotFoundException e)
            {
                // The message names the requested type and keeps the first exception as inner. A
                // missing texture inside UnitFromData also throws KeyNotFoundException, so it is
                // caught here and reported as an unknown unit type too.
                throw new KeyNotFoundException("No such unit type: " + unitName, e);
            }
        }

        public String getDescription(String unitName)
        {
            try
            {
                var unit = unitTypes[unitName];
                return unit.Description;
            }
            catch (KeyNotFoundException)
            {
                // Returns the literal text "null", not a null reference.
                return "null";
            }
        }

        public String getStats(String unitName)
        {
            try
            {
                var unit = unitTypes[unitName];
                Stats stats = new Stats(unit.Attack, unit.Defense, unit.SpecialDefense, unit.HitRate, unit.MaxHealth, unit.Agility, unit.Movement, unit.AttackRange, (MovementType) unit.MoveType);
                return stats.ToString();
            }
            catch (KeyNotFoundException)
            {
                return "null";
            }
        }

        private Unit UnitFromData(Grid grid, UnitData data)
        {
            Stats stats = new Stats(data.Attack, data.Defense, data.SpecialDefense, 
                    data.HitRate, data.MaxHealth, data.Agility, data.Movement, data.AttackRange, (MovementType)data.MoveType);

            Dictionary<Direction, Sprite> sprites = new Dictionary<Direction, Sprite>();
            // Each facing gets its own texture and frame count, and the third argument is 15 for
            // all four facings.
            sprites.Add(Direction.Right, new Sprite(textures[data.RightTextureName], data.NumRightFrames, 15, data.NumRightFrames));
            sprites.Add(Direction.Up, new Sprite(textures[data.UpTextureName], data.NumUpFrames, 15, data.NumUpFrames));
            sprites.Add(Direction.Left, new Sprite(textures[data.LeftTextureName], data.NumLeftFrames, 15, data.NumLeftFrames));
            sprites.Add(Direction.Down, new Sprite(textures[data.DownTextureName], data.NumDownFrames, 15, data.NumDownFrames));

           
            Unit unit = new Unit(grid, data.Name, data.Description, stats, data.Permissions, sprites, data.cost);

            return unit;
        }

        private void LoadTextures(ContentManager contentManager, IEnumerable<string> assetNames)
        {
            foreach (string assetName in assetNames)
            {
                // If it doesn't already have this texture, load and add it.
                if (!textures.ContainsKey(assetName))
                    textures.Add(assetName, contentManager.Load<Texture2D>(assetName));
            }
        }

    }
}
