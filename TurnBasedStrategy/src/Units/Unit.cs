using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using TurnBasedStrategy.Map;
using TurnBasedStrategy.PC;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace TurnBasedStrategy.Units
{

    /*
     * Represents a unique game unit on a unit's team performing an individual action in a turn.
     */
    public class Unit
    {
        /// <summary>
        /// Thrown by the action methods when the required permission string is absent from the
        /// unit's permissions list.
        /// </summary>
        public class IllegalActionException : Exception
        {
            public IllegalActionException() { }
            public IllegalActionException(string message) : base(message) { }
            public IllegalActionException(string message, Exception inner) : base(message, inner) { }
        }

        // Unit configuration/metadata
        private Grid grid;
        private Sprite sprite;
        private Vector2 position;
        private Dictionary<Direction, Sprite> spriteTextures;        // Dictionary of sprites (for animation) per direction
        private string name;                                         // i.e. "Tank"
        private string description;                                  // i.e. "Cheap and reliable and sturdy..."
        private bool standby;
        /// <summary>
        /// The field initializer runs before the constructor body, so every new unit starts facing
        /// Right.
        /// </summary>
        Direction direction = Direction.Right;
        private Stats stats;                                         // Holds unit attributes, attack, defense, etc.
        private int health;                                          // Stats attribute for current HP (not saved as a unit attribute) 
        private int cost;                                            //The cost for the unit
        private List<string> permissions;                            // Controls unit accessible interactions, ie Move/Attack/Wait commands
        private Team team;

        public Unit(Grid grid, string name, string description, Stats stats, List<string> permissions, Dictionary<Direction, Sprite> spriteTextures, int cost)
        {
            // Configuration vars
            this.grid = grid;
            this.name = name;
            this.description = description;
            this.stats = stats;
            this.permissions = permissions;

            // Initially sets sprite to right
            sprite = spriteTextures[direction];
            // Position is still (0, 0) at this point and is not passed through grid.GridToWorld as
            // the Position setter does.
            sprite.Position = position;

            // Units start at full health; Clone overwrites this afterwards.
            health = stats.MaxHealth;
            this.spriteTextures = spriteTextures;
            this.cost = cost;
        }

        /*
         * To string methods for the splash screen
         */
        public String toString()
        {
            return name + "\n" + description + "\n" + stats.ToString();
        }

        public String toStringPart1()
        {
            return this.Stats.toString1();
        }

        public String toStringPart2()
        {
            return "HP: " + health + "/" + this.Stats.MaxHealth + "\nHit Rate: " + this.Stats.HitRate + "\nMovement: " + this.Stats.Movement + "\nAttack Range: " + this.Stats.AttackRange;

        }  

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        public Stats Stats
        {
            get { return stats; }
            set { stats = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set {
                // Position holds grid coordinates. All four sprites get the world position, so a
                // later Dir change shows the new sprite in the same place.
                position = value;
                foreach (Sprite s in spriteTextures.Values)
                {
                    s.Position = grid.GridToWorld(position);
                }
            }
        }

        public Team Team
        {
            get { return team; }
            set { team = value; }
        }

        // Changes direction and corresponding sprite
        public Direction Dir
        {
            get { return direction; }
            set {
                direction = value;
                // The dictionary must contain the new direction, or this throws
                // KeyNotFoundException.
                sprite = spriteTextures[direction];
            }
        }

        public Dictionary<Direction, Sprite> SpriteTextures
        {
            get { return spriteTextures; }
            set { spriteTextures = value; }
        }

        public int Health
        {
            get { return health; }
            // Negative values clamp to 0, which is what IsDead tests; there is no upper clamp
            // against MaxHealth.
            set { if (value < 0) health = 0; else health = value; }
        }

        public bool Standby
        {
            get { return standby; }
            set { standby = value; }
        }

        public List<string> allowedMoves
        {
            get { return permissions; }
        }

        /* Draws a gray copy of the sprite if in "Standby", to assist players during play */
        public void Draw(SpriteBatch spriteBatch)
        {
            if (standby)
                sprite.Draw(spriteBatch, Color.Gray);
            else
                sprite.Draw(spriteBatch);
        }

        public void Update(GameTime t)
        {
            sprite.Update(t);
        }

        /* Clone used for Unit before and after states in battle, and animation freezes */
        public Unit Clone()
        {
            // The clone shares grid, stats, permissions and the same sprite dictionary with the
            // original, so pausing or moving one also affects the other's sprites. Team,
            // direction, standby and position are not copied.
            return new Unit(grid, name, description, stats, permissions, spriteTextures, cost)
            {
                Health = health
            };
        }

        /* Pauses all animations of selected character */
        public void PauseAnimations()
        {
            // Every direction is paused, not just the active one, so a later Dir change still
            // shows a frozen sprite.
            foreach(Sprite sp in SpriteTextures.Values)
            {
                sp.Pause();
            }
        }

        /* Resumes animations of selected character */
        public void PlayAnimations()
        {
            foreach (Sprite sp in SpriteTextures.Values)
            {
                sp.Play();
            }
        }
        
        /* Commanded action functions - Move, Wait, Attack, Capture, Fireball */
        private void Move()
        {
            if (!permissions.Contains("Move"))
                throw new IllegalActionException("Unit does not contain required \"Move\" permission.");
             
        }

        public void Wait()
        {
            if (!permissions.Contains("Wait"))
                throw new IllegalActionException("Unit does not contain required \"Wait\" permission.");
            // Standby makes Draw render the unit gray.
            this.standby = true;
        }

        public void Attack(Unit other, BattleSystem battleSystem, Player attackingPlayer, Player defendingPlayer, bool counterattack)
        {
            if(!permissions.Contains("Attack"))
                throw new IllegalActionException("Unit does not contain required \"Attack\" permission");
            
            // Terrain is looked up from each unit's grid Position. Standby is set only after
            // RunBattle returns, so if it throws, the unit stays active.
            battleSystem.RunBattle(
                battleSystem.Map.GetCell(this.Position).TerrainData,
                battleSystem.Map.GetCell(other.Position).TerrainData,
                this, 
                other,
                attackingPlayer, defendingPlayer, counterattack);
            this.standby = true;
        }

        public void Capture(Building building, Player player)
        {
            if(!permissions.Contains("Capture"))
                throw new IllegalActionException("Unit does not contain required \"Capture\" permission");

            // Points scale with remaining health and are truncated: 7 of 10 HP gives 0.7 * 50 = 35
            // points; full health gives 50.
            int points = (int) (((float) health / stats.MaxHealth) * 50.0f);
            bool outcome = building.Capture(points, team);
            if (outcome)
            {
                // Ownership moves only on a successful capture, and victory is checked after both
                // players' building lists are updated.
                player.addBuilding(building);
                player.map.screen.otherPlayer.removeBuilding(building);
                player.map.gridPlanner.CheckVictoryConditions();
            }
        }

        public void Fireball(Unit other)
        {
            if(!permissions.Contains("Fireball"))
                throw new IllegalActionException("Unit does not contain required \"Fireball\" permission");
            // The target dies outright regardless of its defense, and the caster is not put on
            // standby.
            other.Health = 0;
        }

        public bool IsDead()
        {
            // Relies on the Health setter clamping negative values to exactly 0.
            return health == 0;
        }

        public bool IsMouseOverUnit(CameraController camera)
        {
            Vector2 mousePos = camera.ScreenToWorld(new Vector2(Mouse.GetState().X, Mouse.GetState().Y));
            // Hit test is a circle around the world point of Position whose radius is the width of
            // the sprite for the current facing.
            return (grid.GridToWorld(Position) - mousePos).Length() <= SpriteTextures[this.Dir].Width;
        }

    }
}
