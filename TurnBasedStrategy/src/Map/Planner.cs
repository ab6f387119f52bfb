/*
 * Computes where a unit can move and attack on a grid using a breadth-first search that charges
 * extra steps for costly terrain. It turns those results into walkable paths with timed positions
 * and arrow sprites, and checks end-of-game conditions. GetMovementArea runs the search from a
 * unit's cell and wraps the reachable nodes in a MovementArea, whose attack cells are the union of
 * GetAttacksFrom over every reachable node. GetPath then follows sourceNode links back from a
 * chosen cell to build a Path. A Path gets its arrow sprites when its Renderer is assigned and can
 * be animated once Speed is set. Searches read CurrentTeam to decide which occupied cells may be
 * crossed and which are dropped, and TurnCounter gates the victory checks.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Units;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy.Map
{
    public class Planner
    {

        /// <summary>
        /// Four step directions, plus Source for the search's start node; the search never assigns
        /// Destination to a node, and it serves as a key into the arrow texture table.
        /// </summary>
        public enum PathDirection
        {
            Left, 
            Right,
            Up, 
            Down,
            Source,
            Destination
        }

        private ScreenManager screenManager;
        private CameraController camera;

        /// <summary>
        /// Maps a step direction to the unit facing of the same name; Source and Destination have
        /// no facing and fall back to Left.
        /// </summary>
        public static Direction ToUnitDirection(PathDirection direction)
        {
            switch (direction)
            {
                case PathDirection.Left:
                    return Direction.Left;
                case PathDirection.Right:
                    return Direction.Right;
                case PathDirection.Up:
                    return Direction.Up;
                case PathDirection.Down:
                    return Direction.Down;
                case PathDirection.Source:
                    return Direction.Left; // this shouldn't happen
                default:
                    return Direction.Left; // this shouldn't happen
            }
        }

        /// <summary>
        /// Holds the arrow sprites for one path at a time: SetCurrentPath rebuilds the list and
        /// RenderPath draws it, so the arrows shown change only when a path is set or cleared.
        /// </summary>
        public class ArrowRenderer
        {
            /// <summary>
            /// Two-level table: the outer key is the sourceDirection of the cell being drawn (the
            /// step that entered it), and the inner key is the sourceDirection of the following
            /// cell (the step that leaves it). The Destination outer table is indexed by the last
            /// cell's entering step. All 36 pairs of the six directions have an entry, so no lookup
            /// misses.
            /// </summary>
            public Dictionary<PathDirection, Dictionary<PathDirection, Texture2D>> arrowTextures;
            public List<Sprite> currentArrowPath = new List<Sprite>();

            /// <summary>
            /// Loads every texture through the screen's content manager, so each named asset must
            /// exist in the content pipeline or Load throws.
            /// </summary>
            public ArrowRenderer(FieldScreen screen)
            {
                arrowTextures = new Dictionary<PathDirection, Dictionary<PathDirection, Texture2D>>();
                Dictionary<PathDirection, Texture2D> leftTextures = new Dictionary<PathDirection, Texture2D>();
                Dictionary<PathDirection, Texture2D> rightTextures = new Dictionary<PathDirection, Texture2D>();
                Dictionary<PathDirection, Texture2D> upTextures = new Dictionary<PathDirection, Texture2D>();
                Dictionary<PathDirection, Texture2D> downTextures = new Dictionary<PathDirection, Texture2D>();
                Dictionary<PathDirection, Texture2D> sourceTextures = new Dictionary<PathDirection, Texture2D>();
                Dictionary<PathDirection, Texture2D> destinationTextures = new Dictionary<PathDirection, Texture2D>();

                // Set textures when coming from the left
                leftTextures[PathDirection.Down] = screen.content.Load<Texture2D>("benddown");
                leftTextures[PathDirection.Up] = screen.content.Load<Texture2D>("benddownright");
                leftTextures[PathDirection.Left] = screen.content.Load<Texture2D>("crossribbon");
                leftTextures[PathDirection.Right] = screen.content.Load<Texture2D>("crossribbon");
                leftTextures[PathDirection.Source] = screen.content.Load<Texture2D>("crossribbon");
                leftTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("rightarrow");

                // Set textures when coming from the right
                rightTextures[PathDirection.Down] = screen.content.Load<Texture2D>("bendleft");
                rightTextures[PathDirection.Up] = screen.content.Load<Texture2D>("bendup");
                rightTextures[PathDirection.Right] = screen.content.Load<Texture2D>("crossribbon");
                rightTextures[PathDirection.Left] = screen.content.Load<Texture2D>("crossribbon");
                rightTextures[PathDirection.Source] = screen.content.Load<Texture2D>("crossribbon");
                rightTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("rightarrow");

                // Set textures when coming from the bottom
                upTextures[PathDirection.Down] = screen.content.Load<Texture2D>("upribbon");
                upTextures[PathDirection.Up] = screen.content.Load<Texture2D>("upribbon");
                upTextures[PathDirection.Right] = screen.content.Load<Texture2D>("bendright");
                upTextures[PathDirection.Left] = screen.content.Load<Texture2D>("bendleft");
                upTextures[PathDirection.Source] = screen.content.Load<Texture2D>("upribbon");
                upTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("uparrow");

                // Set textures when coming from the top
                downTextures[PathDirection.Down] = screen.content.Load<Texture2D>("upribbon");
                downTextures[PathDirection.Up] = screen.content.Load<Texture2D>("upribbon");
                downTextures[PathDirection.Right] = screen.content.Load<Texture2D>("benddownright");
                downTextures[PathDirection.Left] = screen.content.Load<Texture2D>("bendup");
                downTextures[PathDirection.Source] = screen.content.Load<Texture2D>("upribbon");
                downTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("downarrow");

                // Set textures for the source node (never actually highlighted)
                sourceTextures[PathDirection.Down] = screen.content.Load<Texture2D>("upribbon");
                sourceTextures[PathDirection.Up] = screen.content.Load<Texture2D>("upribbon");
                sourceTextures[PathDirection.Right] = screen.content.Load<Texture2D>("crossribbon");
                sourceTextures[PathDirection.Left] = screen.content.Load<Texture2D>("crossribbon");
                sourceTextures[PathDirection.Source] = screen.content.Load<Texture2D>("crossribbon");
                sourceTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("crossribbon");

                // Set textures for the destination node (location of highlighted cell)
                destinationTextures[PathDirection.Down] = screen.content.Load<Texture2D>("downarrow");
                destinationTextures[PathDirection.Up] = screen.content.Load<Texture2D>("uparrow");
                destinationTextures[PathDirection.Right] = screen.content.Load<Texture2D>("rightarrow");
                destinationTextures[PathDirection.Left] = screen.content.Load<Texture2D>("leftarrow");
                destinationTextures[PathDirection.Source] = screen.content.Load<Texture2D>("leftarrow");
                destinationTextures[PathDirection.Destination] = screen.content.Load<Texture2D>("leftarrow");

                arrowTextures[PathDirection.Down] = downTextures;
                arrowTextures[PathDirection.Up] = upTextures;
                arrowTextures[PathDirection.Left] = leftTextures;
                arrowTextures[PathDirection.Right] = rightTextures;
                arrowTextures[PathDirection.Source] = sourceTextures;
                arrowTextures[PathDirection.Destination] = destinationTextures;
            }

            /// <summary>
            /// Rebuilds the sprite list from scratch; a null path, or one with only the start cell,
            /// leaves it empty. Example: for nodes [origin, A entered Right, B entered Down], the
            /// loop runs once for A using arrowTextures[Right][Down], then B gets
            /// arrowTextures[Destination][Down]. A two-node path skips the loop and gets only the
            /// destination arrow.
            /// </summary>
            public void SetCurrentPath(Path path, Grid grid)
            {
                currentArrowPath.Clear();
                if (path == null || path.Count <= 1)
                    return;
                // Add all arrows except the first and last cells (these are drawn
                // with the cell highlight).
                for (int i = 1; i < path.Count - 1; i++)
                {
                    // i stops at Count - 2, so path[i + 1] always exists.
                    PathNode next = path[i + 1];
                    PathNode current = path[i];
                    Texture2D tex = this.arrowTextures[current.sourceDirection][next.sourceDirection];
                    // Sprites are placed at each cell's world position by this grid, so it must be
                    // the grid the path's positions refer to.
                    currentArrowPath.Add(new Sprite(tex, grid.GridToWorld(current.position)));
                }

                // The last cell's arrow is chosen only by the step that entered it.
                currentArrowPath.Add(new Sprite(arrowTextures[PathDirection.Destination]
                [path.Last().sourceDirection], grid.GridToWorld(path.Last().position)));
            }

            public void ClearPath()
            {
                currentArrowPath.Clear();
            }

            public void RenderPath(SpriteBatch sb)
            {
                foreach (Sprite arrowSpr in currentArrowPath)
                {
                    arrowSpr.Draw(sb);
                }
            }
        }

        /// <summary>
        /// One search step. position is in grid cell coordinates, and sourceNode links back toward
        /// the search origin. sourceDirection is the step taken from sourceNode to reach this cell.
        /// depth is the search cost so far (origin = 1), and waitTurns counts the rounds spent
        /// paying the cell's terrain cost.
        /// </summary>
        public class PathNode
        {
            public Vector2 position = Vector2.Zero;
            public PathDirection sourceDirection;
            public PathNode sourceNode = null;

            public float depth;
            public float waitTurns;

            /// <summary>
            /// Nodes are equal when their positions match, which is what Area.Contains,
            /// queue.Contains and Union rely on; GetHashCode follows the position too.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is PathNode)
                {
                    return ((PathNode)obj).position == this.position;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return position.GetHashCode();
            }
        }

        /// <summary>
        /// An ordered list of nodes from the start cell (index 0) to the goal, plus timing that
        /// turns elapsed time into a position along it.
        /// </summary>
        public class Path : List<PathNode>
        {

            private Grid grid;
            private float speed; 
            /// <summary>
            /// Seconds to cross one cell, derived in the Speed setter; it stays zero until Speed is
            /// assigned, and GetPos, GetDirection and AtEnd all divide by it.
            /// </summary>
            private float timePerCell;
            private ArrowRenderer renderer;

            public float Speed
            {
                get
                {
                    return this.speed;
                }

                // Example: CellSize 32 and speed 128 give timePerCell 0.25, so each cell takes a
                // quarter second.
                set
                {
                    speed = value;
                    timePerCell = grid.CellSize / speed;
                }
            }

            public ArrowRenderer Renderer
            {
                get
                {
                    return renderer;
                }
                // Assigning a renderer builds its arrows from the path's current nodes at once,
                // replacing whatever path that renderer showed before. Nodes added afterwards are
                // not shown until the renderer is assigned again.
                set
                {
                    renderer = value;
                    renderer.SetCurrentPath(this, grid);
                }
            }

            public Path(Grid grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Scales the node count, start cell included, by the grid's MapCellWidth; a 4-node
            /// path gives 4 * MapCellWidth.
            /// </summary>
            public int Length()
            {
                return this.Count() * grid.MapCellWidth;
            }

            /// <summary>
            /// Clamps n into the list, so indices past either end return the first or last
            /// position. The path must be non-empty, since even a negative n reads this[0].
            /// </summary>
            public Vector2 GetPoint(int n)
            {
                if (n < 0)
                    return this[0].position;
                else if (n < this.Count())
                    return this[n].position;
                else
                    return this[this.Count() - 1].position;
            }

            /// <summary>
            /// Linear interpolation between consecutive cells. Example: timePerCell 0.25 and 0.6 s
            /// elapsed give cell 2 and tCell (0.6 - 0.5) / 0.25 = 0.4, so the result lies 40% of
            /// the way from node 2 to node 3. Once AtEnd holds, the last position is returned
            /// instead.
            /// </summary>
            public Vector2 GetPos(TimeSpan time)
            {
                if (this.AtEnd(time))
                    return GetPoint(this.Count() - 1);
                else
                {
                    int cell = (int)(time.TotalSeconds / timePerCell);
                    float tCell = (float)((time.TotalSeconds - cell * timePerCell) / timePerCell);
                    return this.GetPoint(cell) + (this.GetPoint(cell + 1) - this.GetPoint(cell)) * tCell;
                }
            }

            /// <summary>
            /// Returns the direction of the step currently being walked, which is stored on the
            /// node being moved toward. When AtEnd is false, time / timePerCell is below Count - 1,
            /// so cell + 1 is at most Count - 1 and the index stays in range.
            /// </summary>
            public PathDirection GetDirection(TimeSpan time)
            {
                if (this.AtEnd(time))
                    return this[this.Count() - 1].sourceDirection;
                else
                {
                    int cell = (int)Math.Floor(time.TotalSeconds / timePerCell);
                    return this[cell + 1].sourceDirection;
                }
            }

            /// <summary>
            /// Reaching the last node takes Count - 1 crossings; with 4 nodes and timePerCell 0.25
            /// this turns true at 0.75 s. A single-node path is at its end from time zero.
            /// </summary>
            public bool AtEnd(TimeSpan time)
            {
                return time.TotalSeconds / timePerCell >= this.Count() - 1;
            }

            /// <summary>
            /// Renderer must be assigned first, since the renderer owns the sprites drawn here.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch)
            {
                renderer.RenderPath(spriteBatch);
            }
        }

        /// <summary>
        /// A set of searched cells kept as a list. Membership tests go through PathNode.Equals, so
        /// only positions matter, not depth or source links.
        /// </summary>
        public class Area : List<PathNode>
        {
            public Area() : base() { }
            public Area(IEnumerable<PathNode> nodes) : base(nodes) { }

            /// <summary>
            /// Builds a throwaway node carrying only the position, which is all Equals compares.
            /// </summary>
            public bool Contains(Vector2 point)
            {
                PathNode node = new PathNode();
                node.position = point;
                return base.Contains(node);
            }

            public bool Contains(Cell cell)
            {
                // A null cell counts as not contained rather than throwing.
                if (cell == null)
                    return false;
                return this.Contains(cell.Position);
            }

            /// <summary>
            /// Union de-duplicates by position, so a cell that several searches reach is kept once.
            /// </summary>
            public static Area operator +(Area a, Area b)
            {
                // Enumerable.Union keeps the first occurrence, so nodes from a win over
                // equal-position nodes from b and keep their depth and source links.
                return new Area(a.Union(b));
            }

            public void Draw(SpriteBatch spriteBatch, Grid grid, Color color)
            {
                foreach (PathNode node in this)
                {
                    // Positions are cell indices, cast to int for the grid highlight.
                    int x = (int)node.position.X;
                    int y = (int)node.position.Y;
                    grid.HighlightCell(spriteBatch, x, y, color);
                }
            }
        }

        /// <summary>
        /// Bundles one search result: the reachable cells, the cells attackable from any of them,
        /// and the delegate that recomputes attacks from one node. GetDestination needs that
        /// delegate to choose where to stop before attacking.
        /// </summary>
        public class MovementArea
        {
            /// <summary>
            /// Given a node the unit could stand on, returns the cells it could attack from there.
            /// </summary>
            public delegate Area AttackArea(PathNode node);

            private Grid grid;

            private Area moves;
            private Area attacks;
            private AttackArea getAttacksFrom;

            private PathNode origin;

            public MovementArea(Grid grid, Area moves, AttackArea getAttacksFrom)
            {
                this.grid = grid;
                this.moves = moves;
                this.getAttacksFrom = getAttacksFrom;
                // In a search result the start node is the only node with no sourceNode; First
                // throws if moves holds none.
                this.origin = moves.First(n => n.sourceNode == null);
                // Folds every reachable node's attack area into one Area. Because + de-duplicates
                // by position, a cell attackable from many stands appears once. The delegate runs
                // once per reachable node, so construction cost grows with the size of the move
                // area.
                this.attacks = moves.Aggregate(new Area(), (a, p) => a + getAttacksFrom(p));
            }

            public bool CanMove(Cell cell)
            {
                return moves.Contains(cell);
            }

            public bool CanAttack(Cell cell)
            {
                return attacks.Contains(cell);
            }

            /// <summary>
            /// An unreachable goal yields an empty Path, on which GetPoint would throw, so callers
            /// need to check Count before animating it.
            /// </summary>
            public Path GetPath(Cell goal)
            {
                PathNode destination = GetDestination(goal);
                if (destination != null)
                    return MakePath(destination);
                else
                    return new Path(grid);
            }

            private PathNode GetDestination(Cell goal)
            {
                // A goal inside the move area is walked to directly. An attack-only goal resolves
                // to the first node, in the order moves holds them, whose attack area contains the
                // goal, and the unit stops there. The delegate is re-run for each node tried until
                // one matches.
                if (CanMove(goal))
                    return moves.First(n => n.position == goal.Position);
                else if (CanAttack(goal))
                    return moves.First(n => getAttacksFrom(n).Contains(goal));
                else
                    return null; // Unreachable
            }

            private Path MakePath(PathNode destination)
            {
                Path path = new Path(grid);
                // Follows sourceNode links from the destination back to the origin, whose link is
                // null, then reverses the list so index 0 is the start cell.
                for (PathNode node = destination; node != null; node = node.sourceNode)
                {
                    path.Add(node);
                }
                path.Reverse();
                return path;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                // Red marks cells that are only attackable; moves are drawn afterwards in blue, so
                // no cell receives both tints.
                Area tileAttacks = new Area(attacks.Where(n => !moves.Contains(n)));
                tileAttacks.Draw(spriteBatch, this.grid, new Color(255, 50, 50, 100));
                moves.Draw(spriteBatch, this.grid, new Color(0, 0, 255, 100));
            }
        }

        private FieldScreen fieldScreen;
        public FieldScreen FieldScreen { get { return fieldScreen; } }

        /// <summary>
        /// Built once per Planner, so its textures are loaded once in the constructor.
        /// </summary>
        public ArrowRenderer arrowRenderer;

        private int turnCounter;
        /// <summary>
        /// Read by BreadthFirstSearch: units on this team may be passed through, and the cells they
        /// occupy are dropped from results.
        /// </summary>
        private Team currentTeam;

        public Team CurrentTeam { get => currentTeam; set => currentTeam = value; }

        /// <summary>
        /// The setter caps the value at 3, so assigning 5 stores 3 and CheckVictoryConditions stays
        /// active after that; the constructor writes the field directly.
        /// </summary>
        public int TurnCounter
        {
            get { return turnCounter; }
            set { turnCounter = Math.Min(3, value); }
        } // Math.Min means we'll only apply victory condition after X turns have been taken
        BattleSystem battleSystem;


        public Planner(ScreenManager screenManager, CameraController camera, FieldScreen fieldScreen, BattleSystem battleSystem)
        {
            this.screenManager = screenManager;
            this.camera = camera;
            // CurrentTeam starts null, and searches read it when deciding which occupied cells to
            // cross and which to drop.
            CurrentTeam = null;
            this.battleSystem = battleSystem;
            this.fieldScreen = fieldScreen;
            arrowRenderer = new ArrowRenderer(fieldScreen);
            turnCounter = 0;
        }

        // Given a unit's position, calculate all the possible positions from
        // which they could attack (given how far they can travel.)
        public Area GetAttacksFrom(Grid grid, int minRange, int maxRange, PathNode point)
        {
            // Returns the ring between minRange and maxRange: the outer search keeps cells up to
            // maxRange steps away, and any cell also found by a search of minRange - 1 steps is
            // removed. Example: minRange 2 and maxRange 3 drop the origin and its 1-step cells and
            // keep those 2 or 3 steps out; minRange 1 removes only the origin. The inner search
            // sits inside the Where lambda, so it runs again for each candidate cell.
            return new Area(GetAvailableMoves(grid, maxRange, (int)point.position.X, (int)point.position.Y,
                MovementType.Attack).Where(p =>
                    !GetAvailableMoves(grid, minRange - 1, (int)point.position.X,
                                       (int)point.position.Y, MovementType.Attack).Contains(p)));
        }

        /*
            Calculates where a unit can move or attack,
            based on their position and attack/movement range
        */
        public MovementArea GetMovementArea(Cell cell, Grid grid)
        {
            // The cell must hold a unit. Its Movement stat bounds the search and its MovementType
            // selects terrain costs and crossability. The lambda captures grid and unit, so attack
            // areas computed later read unit.Stats at that time.
            Unit unit = cell.Unit;
            Area availableMoves = GetAvailableMoves(grid, unit.Stats.Movement, (int)cell.Position.X,
                                      (int)cell.Position.Y, unit.Stats.MovementType);
            return new MovementArea(grid, availableMoves, p => GetAttacksFrom(grid, unit.Stats.MinAttackRange, unit.Stats.MaxAttackRange, p));
        }

        public Area GetAvailableMoves(Grid grid, int range, int currX, int currY, MovementType movementType)
        {
            // range counts steps; terrain that costs more than one move spends extra steps, as
            // traced in BreadthFirstSearch.
            return BreadthFirstSearch(new Vector2(currX, currY), grid, range, movementType);
        }

        // Return the adjacent node to an attack location closest to the source
        // of the available moves.
        public PathNode GetNearestAdjacentMoveNode(Area availableMoves, PathNode attackLocation)
        {
            // Checks the attack cell itself and its four neighbours, and keeps the reachable node
            // with the smallest search depth. On equal depth the earlier entry in directions wins,
            // because the comparison is strict. Returns null when none of the five cells is in
            // availableMoves.
            PathNode nearest = null;
            List<Vector2> directions = new List<Vector2>();

            directions.Add(Vector2.Zero);
            directions.Add(new Vector2(1, 0));
            directions.Add(new Vector2(0, 1));
            directions.Add(new Vector2(0, -1));
            directions.Add(new Vector2(-1, 0));

            foreach (Vector2 direction in directions)
            {
                Vector2 location = attackLocation.position + direction;
                // The search's own node, with its source link and depth.
                PathNode node = availableMoves.Find(n => n.position == location);

                if (node != null && (nearest == null || node.depth < nearest.depth)) // available moves is a path node list
                {
                    nearest = node;
                }
            }

            return nearest;
        }

        public List<Unit> getUnitsInAttackRange(Unit unit, Grid grid, Vector2 cellPosition)
        {
            // Uses the single AttackRange stat rather than the min/max pair, so cells inside a
            // minimum range still count.
            int currX = (int)cellPosition.X;
            int currY = (int)cellPosition.Y;
            int range = unit.Stats.AttackRange;

            // get attack range data
            List<Unit> unitsInRange = new List<Unit>();
            Area availableAttacks = GetAvailableMoves(grid, range, currX, currY, MovementType.Attack);

            // The Attack search crosses any unit but drops cells holding CurrentTeam units other
            // than the origin. A unit found on a remaining cell is kept only if its Team differs
            // from the attacker's.
            foreach (PathNode p in availableAttacks)
            {
                if (grid.IsCellValid(p.position) && grid.GetCell(p.position).IsOccupied)
                {
                    Unit targetUnit = grid.GetCell(p.position).unit;
                    if (targetUnit.Team != unit.Team)
                        unitsInRange.Add(targetUnit);
                }
            }
            return unitsInRange;
        }

        private Area BreadthFirstSearch(Vector2 origin, Grid grid, int input_depth,
                                        MovementType movementType)
        {
            // The origin starts at depth 1, and a node is kept only while its depth is below this
            // limit, so the +2 makes input_depth count steps. With input_depth 3 the limit is 5: a
            // cell 3 steps away has depth 4 and is kept, while one 4 steps away has depth 5 and is
            // not. An input_depth of -1 gives limit 1, which keeps nothing.
            float depth = input_depth + 2; // Extend the search by 2 to look for walls/attack cells

            // Nodes enter the result in dequeue order, so the origin comes first whenever it is
            // kept.
            Area visitedNodesRet = new Area(); // return visited nodes 

            // FIFO queue kept as a list; Contains on it compares positions, so a cell is never
            // queued twice at once.
            List<PathNode> queue = new List<PathNode>();

            // Positions already dequeued, plus the origin; only the keys are read.
            Dictionary<Vector2, bool> visitedNodes = new Dictionary<Vector2, bool>(); // visited cells 

            PathNode initialNode = new PathNode();
            initialNode.position = origin;
            initialNode.sourceDirection = PathDirection.Source;
            initialNode.depth = 1;
            // Seeding waitTurns with the origin's own terrain cost means the origin never waits.
            initialNode.waitTurns = Terrain.GetNumMoves(movementType, grid.Cells[(int)origin.X, (int)origin.Y].TerrainData.Type);
            initialNode.sourceNode = null;
            queue.Add(initialNode);

            // mark origin as visited
            visitedNodes[origin] = true;

            // offset vectors
            Dictionary<PathDirection, Vector2> directions =
                    new Dictionary<PathDirection, Vector2>();
            directions[PathDirection.Right] = new Vector2(1, 0);
            directions[PathDirection.Down] = new Vector2(0, 1);
            directions[PathDirection.Up] = new Vector2(0, -1);
            directions[PathDirection.Left] = new Vector2(-1, 0);

            // Largest depth dequeued so far; the loop ends once a dequeued node's depth exceeds
            // the limit, or when the queue empties.
            int maxDepth = 0;

            // only make search up until the max depth
            while (queue.Count > 0 && maxDepth <= depth)
            {
                PathNode next = queue[0];

                // add to queue
                if (grid.IsCellValid(next.position)
                    && next.depth < depth
                    && !visitedNodesRet.Contains(next)
                    && next.waitTurns >= Terrain.GetNumMoves(movementType, grid.Cells[(int)next.position.X, (int)next.position.Y].TerrainData.Type)
                    )
                {
                    visitedNodesRet.Add(next);
                }

                // Mark the node as visited.
                visitedNodes[next.position] = true;
                // Deferred nodes count too, so a node waiting out terrain past the limit can end
                // the loop while other nodes remain queued.
                maxDepth = Math.Max(maxDepth, (int)next.depth);

                // Check this node
                if (next.waitTurns >= Terrain.GetNumMoves(movementType, grid.Cells[(int)next.position.X, (int)next.position.Y].TerrainData.Type))
                {
                    // Add all neighbor nodes
                    foreach (PathDirection neighborDir in directions.Keys)
                    {
                        Vector2 neighborDist = directions[neighborDir];
                        Vector2 neighbor = next.position + neighborDist;

                        // sourceDirection records the step taken from next, which ArrowRenderer
                        // and GetDirection later read. depth starts at the parent's and is raised
                        // only if the neighbour is queued.
                        PathNode neighborNode = new PathNode();
                        neighborNode.position = neighbor;
                        neighborNode.sourceDirection = neighborDir;
                        neighborNode.sourceNode = next;
                        neighborNode.waitTurns = 1;
                        neighborNode.depth = next.depth;

                        // A neighbour is queued if it is on the map, not yet dequeued, not already
                        // waiting, not blocked by a unit and crossable for this movement type.
                        // Units block only normal movement: Attack searches pass over any unit,
                        // and cells held by CurrentTeam can be crossed. The first node to reach a
                        // position is the one kept, with its depth and source link.
                        if (grid.IsCellValid(neighbor) && //Check whether we are exploring out of bounds
                            !visitedNodes.ContainsKey(neighbor) &&  // not visited
                            !queue.Contains(neighborNode) &&
                            ((!grid.Cells[(int)neighbor.X, (int)neighbor.Y].IsOccupied) || //If no unit is occupying the cell
                             movementType == MovementType.Attack || // Attack allowed
                             grid.Cells[(int)neighbor.X, (int)neighbor.Y].containsUnitOnTeam(CurrentTeam)) && // Current team occupying cell
                            Terrain.CanCrossTerrain(movementType,
                                                     grid.Cells[(int)neighbor.X, (int)neighbor.Y].TerrainData.Type)
                            )
                        {
                            neighborNode.depth++;
                            queue.Add(neighborNode); // find distance from this tile to neighbor tile
                        }
                    }

                    queue.RemoveAt(0);
                }
                else
                {
                    // Unpaid terrain cost sends the node to the back of the queue one depth deeper
                    // and one wait closer to paying. Example: a cost-2 cell next to the origin is
                    // queued at depth 2 with waitTurns 1. Its first dequeue fails the check and
                    // requeues it at depth 3 with waitTurns 2, and the next dequeue passes, so it
                    // counts as two steps.
                    next.depth++;
                    next.waitTurns++;

                    queue.RemoveAt(0);
                    queue.Add(next);
                }
            }

            // Remove any positions on the other team
            for (int i = 0; i < visitedNodesRet.Count; i++)
            {
                Vector2 loc = visitedNodesRet[i].position;

                // Drops every kept node whose cell holds a CurrentTeam unit, so friendly units can
                // be passed through but not stopped on. The != compares references, so the origin
                // node itself is spared. Decrementing i after RemoveAt keeps the next element from
                // being skipped.
                if (visitedNodesRet[i] != initialNode && grid.GetCell(loc).containsUnitOnTeam(CurrentTeam))
                {
                    visitedNodesRet.RemoveAt(i);
                    i--;
                }
            }
            return visitedNodesRet;
        }

        // Draws available moves by highlighting grid cells based on the unit's available moves and attacks.
        public void DrawAvailableMoves(SpriteBatch spriteBatch, Grid grid, Area availableMoves, Area availableAttacks)
        {
            // Draw red highlight on all cells in 'availableAttacks'
            // Draw blue highlight above cells in 'availableMoves'

            foreach (PathNode node in availableAttacks)
            {
                // Unlike MovementArea.Draw, attacks are not filtered against moves, so a cell in
                // both sets gets the red tint with blue drawn over it.
                grid.HighlightCell(spriteBatch, (int)node.position.X, (int)node.position.Y,
                                   new Color(255, 50, 50, 100));
            }

            foreach (PathNode node in availableMoves)
            {
                grid.HighlightCell(spriteBatch, (int)node.position.X, (int)node.position.Y, new Color(0, 0, 255, 100));
            }
        }

        public void CheckVictoryConditions()
        {
            // Runs only once TurnCounter has reached its cap of 3, and from then on on every call.
            if (turnCounter < 3)
                return;

            // Writes both unit counts to the debug output on every check that passes the turn
            // gate.
            Debug.WriteLine(fieldScreen.currentPlayer.Units.Count + ", " + fieldScreen.otherPlayer.Units.Count);

            Screen endScreen;

            // 0 - 2 -> Draw
            // 0 - X -> Other wins
            // 0 - 0 -> Draw
            // X - 2 -> Current wins
            // X - 0 -> Current wins
            // X - X -> Impossible
            // 2 - X -> Impossible
            // 2 - 0 -> Impossible
            if (fieldScreen.currentPlayer.Units.Count == 0 && fieldScreen.otherPlayer.Units.Count == 0)
            {
                // Every outcome builds the EndGameScreen from the current player's map and camera
                // with the current player as argument, and adds it for the field screen's
                // controlling player. The three unit-count branches differ only in the condition
                // tested.
                endScreen = new EndGameScreen(fieldScreen.currentPlayer.map, fieldScreen.CameraController, fieldScreen.currentPlayer);
                screenManager.AddScreen(endScreen, fieldScreen.ControllingPlayer);
            }
            else if (fieldScreen.currentPlayer.Units.Count == 0 &&
                fieldScreen.otherPlayer.Units.Count != 0)
            {
                endScreen = new EndGameScreen(fieldScreen.currentPlayer.map, fieldScreen.CameraController, fieldScreen.currentPlayer);
                screenManager.AddScreen(endScreen, fieldScreen.ControllingPlayer);
            }
            else if (fieldScreen.currentPlayer.Units.Count != 0 &&
                fieldScreen.otherPlayer.Units.Count == 0)
            {
                endScreen = new EndGameScreen(fieldScreen.currentPlayer.map, fieldScreen.CameraController, fieldScreen.currentPlayer);
                screenManager.AddScreen(endScreen, fieldScreen.ControllingPlayer);
            }

            // counts HQs for the current player
            List<Building> hqs = fieldScreen.currentPlayer.Buildings.Where(building => building.Name == "HQ").ToList();

            // ends game once the current player holds at least two HQs
            if (hqs.Count >= 2)
            {
                // This check runs regardless of the unit-count branches above, so one call can add
                // a second EndGameScreen when both conditions hold. Holding two buildings whose
                // Name matches "HQ" exactly (case-sensitive) is enough.
                endScreen = new EndGameScreen(fieldScreen.currentPlayer.map, fieldScreen.CameraController, fieldScreen.currentPlayer);
                screenManager.AddScreen(endScreen, fieldScreen.ControllingPlayer);

            }
        }
    }
}
