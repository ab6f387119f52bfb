using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// One of the two players at the machine: its team, units, buildings and money. What its
    /// input does depends on its state.
    /// </summary>
    public class Player
    {
        public const int IncomePerBuilding = 1000;

        public Grid map;
        public int money;
        public PlayerState state;

        private Team team;
        private CameraController camera;
        private List<Unit> units = new List<Unit>();
        private List<Building> buildings = new List<Building>();

        public Player(FieldScreen screen, Team team, CameraController camera, int number)
        {
            this.team = team;
            this.camera = camera;
            state = new PlayerStateReady(this);
        }

        public Cursor Cursor { get; set; }

        public CameraController Camera
        {
            get { return camera; }
        }

        public Team Team
        {
            get { return team; }
        }

        public List<Unit> Units
        {
            get { return units; }
        }

        public List<Building> Buildings
        {
            get { return buildings; }
        }

        public void addBuilding(Building building)
        {
            buildings.Add(building);
        }

        public void removeBuilding(Building building)
        {
            buildings.Remove(building);
        }

        /// <summary>
        /// The income: a sum for each building the player owns.
        /// </summary>
        public void addMoney()
        {
            money += buildings.Count * IncomePerBuilding;
        }

        public void AddUnitImmediate(Unit unit)
        {
            units.Add(unit);
        }

        public void Update(GameTime gameTime)
        {
            Cursor.Update(gameTime);
            state.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            state.Draw(spriteBatch);
            Cursor.Draw(spriteBatch);
        }

        public void updateInput(InputState input, Grid grid)
        {
            state.HandleInput(input, grid);
        }

        /// <summary>
        /// Drops whatever was under way and takes the income for the player's next turn.
        /// </summary>
        public void EndTurn()
        {
            state = new PlayerStateReady(this);
            addMoney();
        }
    }
}
