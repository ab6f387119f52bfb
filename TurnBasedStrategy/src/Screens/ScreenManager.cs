#region Using Statements
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TurnBasedStrategy.Units;
#endregion

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields
        /// <summary>
        /// List of screens
        /// </summary>
        List<Screen> screens = new List<Screen>();

        /// <summary>
        /// List used for screen updating
        /// </summary>
        List<Screen> screensToUpdate = new List<Screen>();

        /// <summary>
        /// Each name is both the dictionary key and the asset name under UI/.
        /// </summary>
        static string[] UITextureList = new string[]
        {  
            "f_unit_context_top", 
            "f_unit_context_bot",
            "f_unit_context_tile",
            "f_main_map_top",
            "f_main_map_bot",
            "f_main_map_tile",
            "f_maphp",
            "f_mapunit",
            "f_buildscreen",
            "Footman_map",
            "Archer_map",
            "Knight_map",
            "Combat Droid_map",
            "Mage_map",
            "Armored-Mech_map",
            "Laser Cannon_map",
            "Missiles_map",
            "f_unitscreen",
            "f_player",
            "fantasy_icon",
            "tech_icon",
            "f_battleprediction",
            "f_player1turn",
            "f_player2turn",
            "UI_titlescreen",
        };

        /// <summary>
        /// Keys are unit names loaded from Units/; the building menu and Unit.Name look portraits
        /// up by these exact strings.
        /// </summary>
        static string[] UnitPortraitList = new string[]
        {
            "Footman",
            "Knight",
            "Archer",
            "Mage",
            "Combat Droid",
            "Missiles",
            "Armored-Mech",
            "Laser Cannon"
        };

        Dictionary<string, Texture2D> sharedTextures;

        /// <summary>
        /// An object that takes in user input and tracks the state of
        /// keyboards and controllers.
        /// </summary>
        InputState input = new InputState();

        /// <summary>
        /// True for debugging
        /// </summary>
        bool traceEnabled = false;

        /// <summary>
        /// Spritebatch
        /// </summary>
        SpriteBatch spriteBatch;

        /// <summary>
        /// UI-based spritefont
        /// </summary>
        SpriteFont font;

        /// <summary>
        /// Bell MT font
        /// </summary>
        SpriteFont bellMT;

        /// <summary>
        /// isInitialzied flag
        /// </summary>
        bool isInitialized;


        /// <summary>
        /// Exposure for URS and BM to draw strings
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        /// <summary>
        /// Are we running in trace mode?
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// Get the shared texture dictionary
        /// </summary>
        public Dictionary<string, Texture2D> SharedTextures
        {
            get { return sharedTextures; }
        }

        /// <summary>
        /// Getter for bellmt font
        /// </summary>
        public SpriteFont BellMT
        {
            get { return bellMT; }
        }
        #endregion

        #region Initialization/Loading
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="game">The Game instance for this component.</param>
        public ScreenManager(StrategyGame game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // base.Initialize triggers LoadContent, which loads every screen added so far. The
            // flag is set afterwards, so AddScreen loads only later screens and no screen is
            // loaded twice.
            isInitialized = true;
        }


        protected override void LoadContent()
        {
            
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;
            this.spriteBatch = new SpriteBatch(GraphicsDevice);
            this.font = content.Load<SpriteFont>(@"DebugFont");
            this.bellMT = content.Load<SpriteFont>(@"BellMT");

            // Textures load once, and later LoadContent calls reuse them.
            if (sharedTextures == null)
            {
                loadSharedTextures(content);
            }

            // Tell each of the screens to load their content.
            foreach (Screen screen in screens)
            {
                screen.LoadContent();
            }
        }

        private void loadSharedTextures(ContentManager content)
        {
            sharedTextures = new Dictionary<string, Texture2D>();

            foreach (var texture in UITextureList)
            {
                // A name that appears twice, within a list or across both lists, makes
                // Dictionary.Add throw ArgumentException.
                sharedTextures.Add(texture, content.Load<Texture2D>(@"UI/" + texture));
            }

            foreach (var texture in UnitPortraitList)
            {
                sharedTextures.Add(texture, content.Load<Texture2D>(@"Units/" + texture));
            }
        }

        /// <summary>
        /// Unloads content for the screen manager.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            
            foreach (Screen screen in screens)
            {
                screen.UnloadContent();
            }    
             
        }
        #endregion


        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the screens list to iterate through
            screensToUpdate.Clear();

            // Working from a copy lets screens add or remove screens during their Update without
            // breaking this loop.
            foreach (Screen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // While the game window is inactive, no screen receives input.
            bool otherScreenHasFocus = !Game.IsActive;

            // Iterate through each screen and call their update routine.
            while (screensToUpdate.Count > 0)
            {
                // Pop last screen in queue
                Screen screen = screensToUpdate[screensToUpdate.Count - 1];
                // Popping from the end visits the topmost screen first.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update screen
                screen.Update(gameTime, otherScreenHasFocus);

                // Handle input for active screens
                if (screen.ScreenState == ScreenState.Active)
                {
                    // If the screen has focus, let it handle input
                    // No support for overlay screens
                    if (!otherScreenHasFocus)
                    {
                        // Only the topmost active screen handles input; the screens below it are
                        // still updated.
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }
                }

            }
            if (traceEnabled)
                TraceScreens();
        }

        /// <summary>
        /// Print screen manager status to console
        /// </summary>
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (Screen screen in screens)
                screenNames.Add(screen.GetType().Name);

            System.Diagnostics.Debug.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw screens
            foreach (Screen screen in screens)
            {
                // Screens draw bottom to top, so later ones paint over earlier ones. This loop
                // walks the live list, so no screen may add or remove screens from Draw.
                if (screen.ScreenState == ScreenState.Active)
                {
                    screen.Draw(gameTime);
                }
                
            }

        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(Screen screen, PlayerIndex? controllingPlayer)
        {
            // Set before LoadContent because screens read SpriteBatch, fonts and SharedTextures
            // there.
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(Screen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Dropping it from the pending copy as well stops a removed screen from being updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Returns a list of all the screens.
        /// </summary>
        public Screen[] GetScreens()
        {
            // Returns a copy, so callers can remove screens while iterating over it.
            return screens.ToArray();
        }
        #endregion
    }
}
