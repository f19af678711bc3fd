using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-ins keep the scene and the tweens in static state.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>Loads the example's scene with these settings, types the commands and returns what was printed.</summary>
	static string Play (string[] settings, params string[] commands) {
		StringWriter output = new StringWriter ();
		// Sounds reach the test only as printed lines, so output is captured before Load and
		// returned whole.
		System.Console.SetOut (output);
		Example.Load (settings);
		Example.Settle ();
		foreach (string command in commands) {
			Host.Press (Example.commands[command]);
			Example.Settle ();
		}
		return output.ToString ();
	}

	static string Board () {
		// Rows are joined with '/', the notation the levelLayout setting takes, so a result can be
		// compared to a layout string.
		return string.Join ("/", Example.Board ());
	}

	static GemScript GemAt (int x, int y) {
		// The name leaves out the prefab, which also stands at (0, 0); Single fails the test when
		// no gem, or two gems, round to that cell.
		return UnityEngine.Object.FindObjectsOfType<GemScript> ().Single (gem => gem.gameObject.name == "Gem(Clone)"
			&& Mathf.RoundToInt (gem.transform.position.x) == x && Mathf.RoundToInt (gem.transform.position.y) == y);
	}

	static SpriteRenderer Tile (int x, int y) {
		return Example.main.gridBackground[x, y].GetComponent<SpriteRenderer> ();
	}

	[Theory]
	[InlineData ("up", "g_._.#b..Yr..")]
	[InlineData ("left", "g_._.#b..Yr..")]
	[InlineData ("down", "._._g#..bY..r")]
	[InlineData ("right", "._._g#..bY..r")]
	public void SlideGoesAllTheWayAcrossGapsUpToBlockersAndBoltedGems (string command, string expected) {
		// One line of cells: a column for up and down, a row for left and right.
		string Layout (string cells) => command == "up" || command == "down" ? string.Join ("/", cells.ToCharArray ()) : cells;
		// For up, the column reads top first: g rises past the gap into the top cell, b stops
		// under the blocker, bolted Y stays, and r stops under Y.
		Play (new[] { "levelLayout=" + Layout ("._g_.#.b.Y.r.") }, command);
		Assert.Equal (Layout (expected), Board ());
	}

	[Fact]
	public void SlideMovesEachGemOneCellWhenMovementIsNotAllTheWay () {
		// Down moves r from the top row to the second, and b from the fourth to the fifth, one
		// cell each.
		Play (new[] { "movementIsAllTheWay=false", "levelLayout=r/././b/./." }, "down");
		Assert.Equal ("./r/././b/.", Board ());
	}

	[Fact]
	public void RejectedSlideShakesTheGemsTowardGravityAndBack () {
		Play (new[] { "levelLayout=r/b" });
		Transform top = GemAt (0, 1).transform;
		Host.Press (KeyCode.DownArrow);
		// One 0.075 s frame after the press, the top gem stands at 0.875, below its cell; Settle
		// brings it back to 1.
		Host.Frame (.075f);
		Assert.Equal (.875, top.position.y, 3);
		Example.Settle ();
		Assert.Equal (1f, top.position.y);
		Assert.Equal ("r/b", Board ());
	}

	[Theory]
	[InlineData (false, true)]
	[InlineData (true, true)]
	[InlineData (false, false)]
	public void MergeAlongTheSlideUpgradesTheFarGemAndTintsTheBackground (bool usingPaintColor, bool areSFXon) {
		// bool.ToString gives "True" or "False", which the Convert.ChangeType in Load parses back.
		string output = Play (new[] { "usingPaintColor=" + usingPaintColor, "areSFXon=" + areSFXon }, "down");
		// Column 2's three b's fall onto g and merge into the lowest one, at (2, 1); the bottom
		// green run lies across the slide, so it stays.
		Assert.Equal ("....../.....t/.e._.Y/r#..../p.b.k./gggovr", Board ());
		Assert.Equal (1, GemAt (2, 1).upgradeCount);
		Color blue = usingPaintColor ? Example.main.paint_blue : Example.main.seaTile_blue;
		Assert.Equal (blue, Camera.main.backgroundColor);
		Assert.Equal (blue, Tile (0, 0).color);
		Assert.StartsWith ("backgroundTileSquareWhitesm", Tile (0, 0).sprite.name);
		Assert.Equal (Color.white, Tile (1, 2).color);
		Assert.False (UnityEngine.Object.FindObjectOfType<UIManager> ().levelBackground.activeSelf);
		Assert.Equal (areSFXon, output.Contains ("sound: matchingSound") && output.Contains ("sound: multiMatchSound"));
		Assert.Equal (areSFXon, output.Contains ("sound:"));
	}

	[Fact]
	public void PopAcrossTheSlideLeavesHolesAndAnExplosionForASecond () {
		Play (new[] { "matchesOnlyValidInDirectionOfGravity=false" });
		Host.Press (KeyCode.DownArrow);
		for (int frame = 0; frame < 60 && !Explosions ().Any (); frame++) {
			Host.Frame (1 / 60f);
		}
		Assert.Equal (3, Explosions ().Length);
		Host.Frame (1f);
		Assert.Empty (Explosions ());
		Example.Settle ();
		// With matches across the slide allowed, the bottom green run pops and leaves three empty
		// cells, beside the column merge.
		Assert.Equal ("....../.....t/.e._.Y/r#..../p.b.k./...ovr", Board ());
	}

	static GameObject[] Explosions () {
		return UnityEngine.Object.FindObjectsOfType<GameObject> ().Where (o => o.name == "Explosion(Clone)").ToArray ();
	}

	[Fact]
	public void HintNudgesTheRunTowardItsSquishEndAndGreysItsRow () {
		Play (new string[0]);
		Host.Press (KeyCode.H);
		// A 0.2 s frame leaves the hint midway; Settle then lets the gems return and the row turn
		// white again.
		Host.Frame (.2f);
		// The bottom row's green run would squish left, into (0, 0).
		Assert.All (new[] { 0, 1, 2 }, x => Assert.True (GemAt (x, 0).transform.position.x < x));
		Assert.All (Enumerable.Range (0, 6), x => Assert.Equal (Color.gray, Tile (x, 0).color));
		Assert.Equal (Color.white, Tile (0, 1).color);
		Example.Settle ();
		Assert.All (new[] { 0, 1, 2 }, x => Assert.Equal (x, GemAt (x, 0).transform.position.x));
		Assert.All (Enumerable.Range (0, 6), x => Assert.Equal (Color.white, Tile (x, 0).color));
	}

	[Theory]
	[InlineData ("b/b", true, "b/b")] // a run of two is no match, so the slide is rejected
	[InlineData ("b../b../bbb", false, ".../.../bbb")] // the corner goes into the column's match only
	[InlineData ("r/_/r/r/b/b/b", true, "./_/./././r/b")] // the collapse makes a red run, which merges in the same turn
	public void MatchRules (string layout, bool onlyInDirectionOfGravity, string expected) {
		Play (new[] { "levelLayout=" + layout, "matchesOnlyValidInDirectionOfGravity=" + onlyInDirectionOfGravity }, "down");
		Assert.Equal (expected, Board ());
	}
}
