/*
 * Shows a battle forecast between an attacking and a defending unit and waits for the player to
 * confirm or cancel. The constructor reads both cells' terrain and asks the map's battle system
 * for damage, hit rate and critical chance in each direction. It formats these into strings once,
 * so Draw only lays out text and portraits. LoadContent must run before Draw, since it fetches the
 * sprite batch, font and portraits from the screen manager. Clicking attack calls the attacker's
 * Attack, and cancelling puts the attacker back on its origin cell. Either way the current
 * player's cursor is shown again and its state is reset to ready.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Units;
using TurnBasedStrategy.PC;

namespace TurnBasedStrategy.Screens
{
    class BattleConfirmScreen : Screen
    {

        public BattleConfirmScreen(Unit attacker, Unit defender, Grid map, CameraController cameraController, Cell origin, Cell current)
        {
            this.attacker = attacker;
            this.defender = defender;
            this.map = map;
            this.origin = origin;
            this.current = current;
            BattleSystem battleSystem = map.battleSystem;
            this.cameraController = cameraController;

            // Terrain is taken from the cell at each unit's current position. After a move, the
            // attacker's numbers therefore use the cell it moved to, not origin.
            Terrain atkTerrain = map.GetCell(attacker.Position).TerrainData;
            Terrain defTerrain = map.GetCell(defender.Position).TerrainData;

            atkName = attacker.Name;
            atkHP = String.Format("HP: {0:d}", attacker.Health);
            atkHit = String.Format("Attack Strength: {0:d}", battleSystem.getAttackDamage(atkTerrain, defTerrain, attacker, defender));
            atkAccur = String.Format("Hit Rate: {0:d}", battleSystem.getHitRate(atkTerrain, defTerrain, attacker, defender));
            atkCrit = String.Format("Critical Chance: {0:f}", battleSystem.getCriticalChance(atkTerrain, defTerrain, attacker, defender));

            defName = defender.Name;
            defHP = String.Format("HP: {0:d}", defender.Health);
            // The defender's figures swap every argument pair, giving the same calculations seen
            // from the counterattacking side.
            defHit = String.Format("Attack Strength: {0:d}", battleSystem.getAttackDamage(defTerrain, atkTerrain, defender, attacker));
            defAccur = String.Format("Hit Rate: {0:d}", battleSystem.getHitRate(defTerrain, atkTerrain, defender, attacker));
            defCrit = String.Format("Critical Chance: {0:f}", battleSystem.getCriticalChance(defTerrain, atkTerrain, defender, attacker));

            // This is the Manhattan distance between the two units. Positions (3, 4) and (5, 3)
            // give 2 + 1 = 3, and the defender can counter only if 3 lies within its inclusive
            // attack range.
            int rangeToDef = (int)Math.Abs((attacker.Position - defender.Position).X) + (int)Math.Abs((attacker.Position - defender.Position).Y);
            counterattack = defender.Stats.MinAttackRange <= rangeToDef && rangeToDef <= defender.Stats.MaxAttackRange;
        }

        private Unit attacker, defender;
        private Cell origin, current;
        private Grid map;
        private String atkName, defName;
        private String atkHP, atkHit, atkAccur, atkCrit;
        private String defHP, defHit, defAccur, defCrit;
        private bool counterattack;
        private SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D atkPortrait, defPortrait;
        /// <summary>
        /// Button hit boxes are in UI coordinates, the same space Draw uses through
        /// ComputeCameraUIView. That is why HandleInput converts the pointer with ScreenToWorldUI.
        /// </summary>
        Rectangle attackButton = new Rectangle(685, 753, 225, 35), cancelButton = new Rectangle(985, 753, 230, 35);
        CameraController cameraController;

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            font = ScreenManager.BellMT;
            base.LoadContent();
            // Portraits are looked up in the shared textures by unit name, so every name shown
            // here needs a matching texture key.
            atkPortrait = ScreenManager.SharedTextures[atkName];
            defPortrait = ScreenManager.SharedTextures[defName];
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, map.screen.CameraController.ComputeCameraUIView());

            spriteBatch.Draw(atkPortrait, new Vector2(50, 40), Color.White);
            spriteBatch.Draw(defPortrait, new Vector2(1070, 40), Color.White);
            spriteBatch.Draw(ScreenManager.SharedTextures["f_battleprediction"], new Vector2(565, 258), Color.White);
            spriteBatch.DrawString(font, atkName, new Vector2(650, 403), Color.White, 0, Vector2.Zero, 1.4f, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, atkHP, new Vector2(650, 453), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, atkHit, new Vector2(650, 483), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, atkAccur, new Vector2(650, 513), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, atkCrit, new Vector2(650, 543), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            spriteBatch.DrawString(font, defName, new Vector2(1010, 403), Color.White, 0, Vector2.Zero, 1.4f, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, defHP, new Vector2(1010, 453), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, defHit, new Vector2(1010, 483), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, defAccur, new Vector2(1010, 513), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, defCrit, new Vector2(1010, 543), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            // An agility lead of 4 or more earns a second attack. A defender with 10 against an
            // attacker with 6 is marked only when it can counter at all; otherwise only the
            // attacker's lead is checked, so at most one side is marked.
            if (counterattack && defender.Stats.Agility - attacker.Stats.Agility >= 4)
            {
                spriteBatch.DrawString(font, "Gets second attack", new Vector2(1010, 573), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            }
            else if (attacker.Stats.Agility - defender.Stats.Agility >= 4)
            {
                spriteBatch.DrawString(font, "Gets second attack", new Vector2(650, 573), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            }
            if (counterattack)
                spriteBatch.DrawString(font, "Can counterattack", new Vector2(1010, 603), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// Respond to user input, such as mouse click and key presses
        public override void HandleInput(InputState input)
        {
            MouseState ms = Mouse.GetState();
            Vector2 uiMouse = cameraController.ScreenToWorldUI(new Vector2(ms.X, ms.Y));

            // The check is on the button being held, not on a fresh press, so it fires on any
            // frame the button is down over the box.
            if (ms.LeftButton == ButtonState.Pressed && attackButton.Contains((int)uiMouse.X, (int)uiMouse.Y))
            {
                // The counterattack flag computed in the constructor is passed through, so the
                // attack uses the same range result the forecast showed.
                attacker.Attack(defender, map.battleSystem, map.screen.currentPlayer, map.screen.otherPlayer, counterattack);
                map.screen.CurrentPlayer.Cursor.Show();
                map.screen.CurrentPlayer.state = new PlayerStateReady(map.screen.currentPlayer);
                ScreenManager.RemoveScreen(this);
            }

            if (ms.LeftButton == ButtonState.Pressed && cancelButton.Contains((int)uiMouse.X, (int)uiMouse.Y))
            {
                ScreenManager.RemoveScreen(this);
                // When the attacker moved before this screen opened, the move is undone. The unit
                // goes back to origin, the cell it moved to is emptied, and its position is reset.
                if (origin != current)
                {
                    origin.Unit = attacker;
                    current.Unit = null;
                    attacker.Position = origin.Position;
                }

                map.screen.CurrentPlayer.Cursor.Show();
                map.screen.CurrentPlayer.state = new PlayerStateReady(map.screen.currentPlayer);
                ScreenManager.RemoveScreen(this);
            }
        }
    }
}
