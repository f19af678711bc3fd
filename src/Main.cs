using UnityEngine;
using System.Collections;
using DG.Tweening;

public partial class Main : MonoBehaviour {

	public enum Direction { up, down, left, right }

	/// <summary>
	/// The gem letters of a level layout, in the order of gemColors; a capital is a Bolted gem.
	/// </summary>
	public static readonly string gemLetters = "brypgeovkt";
	public static readonly string[] gemColors = { "blue", "red", "yellow", "purple", "green", "emerald", "orange", "violet", "pink", "turquoise" };

	/// <summary>
	/// One string a row, the top row first, one character a cell: '.' empty, '#' a blocker, '_' a
	/// gap, a gem letter a gem. The bottom row is y = 0.
	/// </summary>
	public string[] levelLayout = {
		"rebo.t",
		"....k.",
		"p.b_.Y",
		".#...r",
		"..b.v.",
		"ggg...",
	};
	public GameObject gemPrefab;
	public GameObject tilePrefab;
	public GameObject explosionEffect;
	public bool usingPaintColor;
	public bool movementIsAllTheWay = true;
	public bool matchesOnlyValidInDirectionOfGravity = true;
	public Direction directionOfGravity = Direction.down;

	public Color32 paint_blue = new Color32 (41, 98, 255, 255);
	public Color32 paint_red = new Color32 (229, 57, 53, 255);
	public Color32 paint_yellow = new Color32 (253, 216, 53, 255);
	public Color32 paint_purple = new Color32 (142, 36, 170, 255);
	public Color32 paint_green = new Color32 (67, 160, 71, 255);
	public Color32 paint_emerald = new Color32 (46, 204, 113, 255);
	public Color32 paint_orange = new Color32 (251, 140, 0, 255);
	public Color32 paint_violet = new Color32 (124, 77, 255, 255);
	public Color32 paint_pink = new Color32 (236, 64, 122, 255);
	public Color32 seaTile_blue = new Color32 (79, 195, 247, 255);
	public Color32 seaTile_red = new Color32 (239, 154, 154, 255);
	public Color32 seaTile_yellow = new Color32 (255, 241, 118, 255);
	public Color32 seaTile_purple = new Color32 (206, 147, 216, 255);
	public Color32 seaTile_green = new Color32 (165, 214, 167, 255);
	public Color32 seaTile_turquoise = new Color32 (64, 224, 208, 255);

	public GameObject[,] gridBackground;
	private GameObject[,] grid;
	private ArrayList gapsInTheGrid = new ArrayList ();
	private ArrayList listOfMatches = new ArrayList ();
	private ArrayList gemsToRemove = new ArrayList ();
	private GridCoordinate negOneCoord = new GridCoordinate (-1, -1);
	private UIManager _UIManager;
	private bool turnIsResolving;
	private float moveSpeed = .25f;

	/// <summary>
	/// Builds the background tiles and the gems from levelLayout, one world unit a cell.
	/// </summary>
	private void Start () {
		_UIManager = FindObjectOfType<UIManager> ();
		int width = levelLayout[0].Length;
		int height = levelLayout.Length;
		grid = new GameObject[width, height];
		gridBackground = new GameObject[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				char cell = levelLayout[height - 1 - y][x];
				gridBackground[x,y] = Instantiate (tilePrefab, new Vector3 (x, y, 0), Quaternion.identity) as GameObject;
				BackgroundTileScript tile = gridBackground[x,y].GetComponent<BackgroundTileScript>();
				if (cell == '#') {
					tile.type = BackgroundTileScript.TileType.Blocker;
				} else if (cell == '_') {
					tile.type = BackgroundTileScript.TileType.Gap;
					gapsInTheGrid.Add (new GridCoordinate (x, y));
				}

				int colorIndex = gemLetters.IndexOf (char.ToLower (cell));
				if (colorIndex < 0) { continue; }
				grid[x,y] = Instantiate (gemPrefab, new Vector3 (x, y, 0), Quaternion.identity) as GameObject;
				GemScript gem = grid[x,y].GetComponent<GemScript>();
				gem.gemColor = gemColors[colorIndex];
				if (char.IsUpper (cell)) {
					gem.type = GemScript.gemType.Bolted;
				}
			}
		}
		UpdateCoordinates (ref grid, true, true, true);
	}

	/// <summary>
	/// Keys count only while the gems are still: an arrow key slides the board that way, H shows a
	/// hint. A turn goes on, one step each time the gems have stopped, until no match is left.
	/// </summary>
	private void Update () {
		if (DOTween.IsTweening ("Game_tween")) { return; }
		if (turnIsResolving) {
			ResolveStep ();
			return;
		}
		if (Input.GetKeyDown (KeyCode.H)) {
			ShowHint ();
			return;
		}

		Direction direction;
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			direction = Direction.up;
		} else if (Input.GetKeyDown (KeyCode.DownArrow)) {
			direction = Direction.down;
		} else if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			direction = Direction.left;
		} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
			direction = Direction.right;
		} else {
			return;
		}

		DOTween.Kill ("Hint_tween", true);
		directionOfGravity = direction;
		ResetMovedFlags (ref grid);
		ResetUpgradeCounts (ref grid);
		if (CalculateMoveGems (direction, ref grid, ref listOfMatches)) {
			MoveGems ();
			turnIsResolving = true;
		} else if (FindMatches (direction)) {
			MatchStep ();
			turnIsResolving = true;
		} else {
			AnimateInvalidMove (ref grid);
		}
	}

	/// <summary>
	/// Runs once the gems have stopped: destroys the gems that left the grid in the last step, then
	/// resolves the next matches, or ends the turn where there are none.
	/// </summary>
	private void ResolveStep () {
		foreach (GameObject gemObject in gemsToRemove) {
			Destroy (gemObject);
		}
		gemsToRemove.Clear ();
		UpdateCoordinates (ref grid, true, true, true);
		if (FindMatches (directionOfGravity)) {
			MatchStep ();
		} else {
			ResetIsMatchedThisStep (ref grid);
			turnIsResolving = false;
		}
	}

	/// <summary>
	/// The gem at a match's squishDestination is upgraded and the others are replaced: they squish
	/// into it, or pop where the match has no destination; the rest of the board collapses.
	/// </summary>
	private void MatchStep () {
		foreach (Match match in listOfMatches) {
			foreach (GameObject gemObject in match.listOfGems) {
				GemScript gem = gemObject.GetComponent<GemScript>();
				if (gem.currentCoord.Equals (match.squishDestination)) {
					gem.upgradeCount++;
				} else {
					gem.replaceMe = true;
				}
			}
			ChangeBackgroundToGemColor ((GameObject)match.listOfGems[0]);
		}
		CalculateMoveGems (directionOfGravity, ref grid, ref listOfMatches);
		MoveGems ();
		ClearListOfMatches (ref listOfMatches);
	}

	/// <summary>
	/// Sends each gem to the nextCoord that CalculateMoveGems gave it. A replaceMe gem leaves the
	/// grid and is destroyed in the next step, once its tween has ended.
	/// </summary>
	private void MoveGems () {
		GameObject[,] movedGrid = new GameObject[grid.GetLength (0), grid.GetLength (1)];
		foreach (GameObject gemObject in grid) {
			if (gemObject == null) { continue; }
			GemScript gem = gemObject.GetComponent<GemScript>();
			Vector3 destination = new Vector3 (gem.nextCoord.x, gem.nextCoord.y, 0);
			if (gem.replaceMe) {
				if (gem.nextCoord.Equals (gem.currentCoord)) {
					AnimatedSequenceExplosion (gemObject, Vector3.zero);
				} else {
					AnimatedSequencedMotionScale (gemObject, destination, Vector3.zero, moveSpeed);
				}
				gemsToRemove.Add (gemObject);
				continue;
			}
			if (!gem.nextCoord.Equals (gem.currentCoord)) {
				gemObject.transform.DOMove (destination, moveSpeed).SetEase (Ease.OutQuart).SetId ("Game_tween");
				gem.hasMovedThisTurn = true;
			}
			movedGrid[gem.nextCoord.x, gem.nextCoord.y] = gemObject;
		}
		grid = movedGrid;
	}

	/// <summary>
	/// Puts each run of three or more Normal gems of one colour into a Match in listOfMatches. A run
	/// along the axis of direction squishes into its gem furthest that way; a run across it counts
	/// only while matchesOnlyValidInDirectionOfGravity is off, and has no squishDestination. A gem
	/// already matched this step goes into no other match.
	/// </summary>
	private bool FindMatches (Direction direction) {
		bool alongColumns = direction == Direction.up || direction == Direction.down;
		FindRuns (direction, alongColumns, true);
		if (!matchesOnlyValidInDirectionOfGravity) {
			FindRuns (direction, !alongColumns, false);
		}
		return listOfMatches.Count > 0;
	}

	private void FindRuns (Direction direction, bool inColumns, bool alongDirection) {
		int lineLength = grid.GetLength (inColumns ? 1 : 0);
		for (int line = 0; line < grid.GetLength (inColumns ? 0 : 1); line++) {
			ArrayList run = new ArrayList ();
			// One step past the end closes the last run.
			for (int i = 0; i <= lineLength; i++) {
				GameObject targetCell = i == lineLength ? null : inColumns ? grid[line,i] : grid[i,line];
				GemScript gem = targetCell == null ? null : targetCell.GetComponent<GemScript>();
				if (gem != null && (gem.type != GemScript.gemType.Normal || gem.isMatchedThisStep)) {
					gem = null;
				}
				if (gem == null || (run.Count > 0 && gem.gemColor != ((GameObject)run[0]).GetComponent<GemScript>().gemColor)) {
					if (run.Count >= 3) {
						AddMatch (run, inColumns, alongDirection, direction);
					}
					run = new ArrayList ();
				}
				if (gem != null) {
					run.Add (targetCell);
				}
			}
		}
	}

	private void AddMatch (ArrayList run, bool inColumns, bool alongDirection, Direction direction) {
		Match match = gameObject.AddComponent<Match>();
		match.direction = inColumns ? Match.matchDirection.Vertical : Match.matchDirection.Horizontal;
		match.squishDestination = negOneCoord;
		if (alongDirection) {
			// A run is gathered from its lowest index up.
			GameObject end = (GameObject)run[direction == Direction.down || direction == Direction.left ? 0 : run.Count - 1];
			match.squishDestination = end.GetComponent<GemScript>().currentCoord;
		}
		foreach (GameObject gemObject in run) {
			gemObject.GetComponent<GemScript>().isMatchedThisStep = true;
		}
		match.listOfGems = run;
		listOfMatches.Add (match);
	}

	/// <summary>
	/// Shows the first match found for up, down, left and right in turn, and flashes its row or
	/// column; the board and directionOfGravity stay as they were.
	/// </summary>
	private void ShowHint () {
		foreach (Direction direction in System.Enum.GetValues (typeof(Direction))) {
			if (FindMatches (direction)) {
				Match match = (Match)listOfMatches[0];
				GridCoordinate coord = ((GameObject)match.listOfGems[0]).GetComponent<GemScript>().currentCoord;
				bool isColumn = match.direction == Match.matchDirection.Vertical;
				AnimateHint (match);
				AnimateHightlightColumnOrRow (ref gridBackground, isColumn ? coord.x : coord.y, isColumn);
				ClearListOfMatches (ref listOfMatches);
				ResetIsMatchedThisStep (ref grid);
				return;
			}
		}
	}
}
