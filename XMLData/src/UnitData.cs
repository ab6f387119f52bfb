/*
 * Plain data records for units and buildings, held in public fields with no checks. Units turn
 * their per-direction frame counts and texture names into new four-entry lists on each call.
 * Buildings keep one texture and their terrain stats.
 */
using System.Collections.Generic;
namespace XMLData{
    /// <summary>
    /// Stats
    /// </summary>
    public class UnitData{
        public string Name;
        public string Description;
        public int MaxHealth;
        public int Attack;
        public int Defense;
        public int SpecialDefense;
        public int HitRate;
        public int Agility;
        public int Movement;
        public int AttackRange;
        public int MoveType;
        public int cost;
        public List<string> Permissions;
        public string RightTextureName;
        public string UpTextureName;
        public string LeftTextureName;
        public string DownTextureName;
        public int NumRightFrames;
        public int NumLeftFrames;
        public int NumUpFrames;
        public int NumDownFrames;
        /// <summary>
        /// Builds a fresh list on each call in the order right, left, up, down, so changes to it
        /// never reach the fields.
        /// </summary>
        public List<int> NumFrames()
        {
            List<int> numFrames = new List<int> ();
            numFrames.Add (NumRightFrames);
            numFrames.Add (NumLeftFrames);
            numFrames.Add (NumUpFrames);
            numFrames.Add (NumDownFrames);
            return numFrames;
        }
        /// <summary>
        /// Builds a fresh list in the order right, up, left, down, which differs from the NumFrames
        /// order, so each list must be indexed by its own order.
        /// </summary>
        public List<string> SpriteNames()
        {
            List<string> names = new List<string> ();
            names.Add (RightTextureName);
            names.Add (UpTextureName);
            names.Add (LeftTextureName);
            names.Add (DownTextureName);
            return names;
        }
    }
    /// <summary>
    /// Holds one texture name and no frame counts, unlike UnitData.
    /// </summary>
    public class BuildingData {
        public string Name;
        public string Description;
        public int Evasion;
        public int Defense;
        public int TerrainType;
        public string Texture;
    }
}
