using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// Predicts and runs fights between two units, and shows for a moment what each strike did.
    /// </summary>
    public class BattleSystem
    {
        private const float DisplaySeconds = 1.5f;

        private Grid map;
        private Random random = new Random();
        private Dictionary<Vector2, string> strikes = new Dictionary<Vector2, string>();
        private float displayTime;

        public BattleSystem(Grid map)
        {
            this.map = map;
        }

        public Grid Map
        {
            get { return map; }
        }

        /// <summary>
        /// Attack against defence, or against special defence when the strike comes from two or
        /// more cells away, less the defender's terrain defence; never below 0.
        /// </summary>
        public int getAttackDamage(Terrain atkTerrain, Terrain defTerrain, Unit attacker, Unit defender)
        {
            Vector2 distance = attacker.Position - defender.Position;
            int defense = Math.Abs(distance.X) + Math.Abs(distance.Y) >= 2 ? defender.Stats.SpecialDefense : defender.Stats.Defense;
            return Math.Max(0, attacker.Stats.Attack - defense - defTerrain.Defense);
        }

        /// <summary>
        /// The attacker's hit rate less the defender's agility and its terrain's evasion, within
        /// 0..100.
        /// </summary>
        public int getHitRate(Terrain atkTerrain, Terrain defTerrain, Unit attacker, Unit defender)
        {
            return MathHelper.Clamp(attacker.Stats.HitRate - defender.Stats.Agility - defTerrain.Evasion, 0, 100);
        }

        /// <summary>
        /// Five percent for each point of agility the attacker has over the defender.
        /// </summary>
        public float getCriticalChance(Terrain atkTerrain, Terrain defTerrain, Unit attacker, Unit defender)
        {
            return MathHelper.Clamp((attacker.Stats.Agility - defender.Stats.Agility) * 5f, 0f, 100f);
        }

        /// <summary>
        /// The attacker strikes, the defender strikes back when it may and still lives, and a
        /// unit with an agility lead of 4 or more strikes once more. The dead leave the map and
        /// their player, and then the planner looks for a winner.
        /// </summary>
        public void RunBattle(Terrain atkTerrain, Terrain defTerrain, Unit attacker, Unit defender, Player attackingPlayer, Player defendingPlayer, bool counterattack)
        {
            strikes.Clear();
            displayTime = DisplaySeconds;

            Strike(atkTerrain, defTerrain, attacker, defender);
            if (counterattack)
                Strike(defTerrain, atkTerrain, defender, attacker);
            if (attacker.Stats.Agility - defender.Stats.Agility >= 4)
                Strike(atkTerrain, defTerrain, attacker, defender);
            else if (counterattack && defender.Stats.Agility - attacker.Stats.Agility >= 4)
                Strike(defTerrain, atkTerrain, defender, attacker);

            bool attackerDied = RemoveIfDead(attacker, attackingPlayer);
            bool defenderDied = RemoveIfDead(defender, defendingPlayer);
            if (attackerDied || defenderDied)
                map.gridPlanner.CheckVictoryConditions();
        }

        /// <summary>
        /// One blow, if both are alive: a roll against the hit rate, then one against the critical
        /// chance for half as much damage again.
        /// </summary>
        private void Strike(Terrain atkTerrain, Terrain defTerrain, Unit attacker, Unit defender)
        {
            if (attacker.IsDead() || defender.IsDead())
                return;
            string text = "Miss";
            if (random.Next(100) < getHitRate(atkTerrain, defTerrain, attacker, defender))
            {
                int damage = getAttackDamage(atkTerrain, defTerrain, attacker, defender);
                if (random.NextDouble() * 100 < getCriticalChance(atkTerrain, defTerrain, attacker, defender))
                    damage = damage * 3 / 2;
                defender.Health -= damage;
                text = "-" + damage;
            }
            string before;
            strikes[defender.Position] = strikes.TryGetValue(defender.Position, out before) ? before + " " + text : text;
        }

        private bool RemoveIfDead(Unit unit, Player player)
        {
            if (!unit.IsDead())
                return false;
            map.GetCell(unit.Position).Unit = null;
            player.Units.Remove(unit);
            return true;
        }

        /// <summary>
        /// Draws the last fight's results by the units struck, in screen space.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (displayTime <= 0)
                return;
            displayTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            SpriteFont font = map.screen.ScreenManager.BellMT;
            foreach (KeyValuePair<Vector2, string> strike in strikes)
            {
                Vector2 position = map.screen.CameraController.WorldToScreen(map.GridToWorld(strike.Key));
                spriteBatch.DrawString(font, strike.Value, position, Color.Red);
            }
        }
    }
}
