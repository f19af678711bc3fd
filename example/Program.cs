// The Unity host's part: the scene that the editor would hold, the frame loop, the keys typed as
// commands on standard input, and the board printed as text. The tests load the same scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

Example.Load (args);
Example.Settle ();
Console.WriteLine (Example.Screen ());
string line;
while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
	if (!Example.commands.TryGetValue (line.Trim (), out KeyCode key)) {
		Console.WriteLine ("commands: up, down, left, right, hint, quit");
		continue;
	}
	Host.Press (key);
	Example.Settle ();
	Console.WriteLine (Example.Screen ());
}

public static class Example {
	public static readonly Dictionary<string, KeyCode> commands = new Dictionary<string, KeyCode> {
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "hint", KeyCode.H },
	};
	public static Main main;
	static GameObject gemPrefab;
	static GameObject tilePrefab;

	/// <summary>
	/// A new scene; each argument name=value sets a public field of Main or UIManager as the
	/// inspector would, a string[] with its rows split on '/'. Main starts in the first frame.
	/// </summary>
	public static Main Load (params string[] args) {
		Host.NewScene ();
		new GameObject ("Main Camera").AddComponent<Camera> ();
		UIManager ui = new GameObject ("UIManager").AddComponent<UIManager> ();
		ui.levelBackground = new GameObject ("LevelBackground");
		ui.multiMatchSound = new AudioClip { name = "multiMatchSound" };
		ui.matchingSound = new AudioClip { name = "matchingSound" };
		ui.poppingSound = new AudioClip { name = "poppingSound" };

		gemPrefab = new GameObject ("Gem");
		gemPrefab.AddComponent<SpriteRenderer> ();
		gemPrefab.AddComponent<GemScript> ();
		tilePrefab = new GameObject ("Tile");
		tilePrefab.AddComponent<SpriteRenderer> ();
		tilePrefab.AddComponent<BackgroundTileScript> ();
		main = new GameObject ("Main").AddComponent<Main> ();
		main.gameObject.AddComponent<AudioSource> ();
		main.gemPrefab = gemPrefab;
		main.tilePrefab = tilePrefab;
		main.explosionEffect = new GameObject ("Explosion");

		foreach (string arg in args) {
			string[] pair = arg.Split ('=', 2);
			object target = typeof(Main).GetField (pair[0]) != null ? main : ui;
			FieldInfo field = target.GetType ().GetField (pair[0]) ?? throw new ArgumentException ("no such setting: " + pair[0]);
			Type type = field.FieldType;
			field.SetValue (target, type == typeof(string[]) ? pair[1].Split ('/') : type.IsEnum ? Enum.Parse (type, pair[1]) : Convert.ChangeType (pair[1], type));
		}
		return main;
	}

	/// <summary>Frames of 1/60 s until nothing has moved for two frames, so a turn's next step has had its frame.</summary>
	public static void Settle () {
		for (int stillFrames = 0; stillFrames < 2; ) {
			stillFrames = Host.Frame (1 / 60f) ? 0 : stillFrames + 1;
		}
	}

	/// <summary>The board in the layout's notation, top row first, read from where the tiles and gems stand.</summary>
	public static string[] Board () {
		int width = main.levelLayout[0].Length;
		int height = main.levelLayout.Length;
		char[,] cells = new char[width, height];
		foreach (BackgroundTileScript tile in UnityEngine.Object.FindObjectsOfType<BackgroundTileScript> ().Where (t => t.gameObject != tilePrefab)) {
			GridCoordinate cell = Cell (tile);
			// In TileType order: Normal, NoSpawn, Gap, Blocker.
			cells[cell.x, cell.y] = ".._#"[(int)tile.type];
		}
		foreach (GemScript gem in UnityEngine.Object.FindObjectsOfType<GemScript> ().Where (g => g.gameObject != gemPrefab)) {
			GridCoordinate cell = Cell (gem);
			char letter = Main.gemLetters[Array.IndexOf (Main.gemColors, gem.gemColor)];
			cells[cell.x, cell.y] = gem.type == GemScript.gemType.Bolted ? char.ToUpper (letter) : letter;
		}
		return Enumerable.Range (0, height).Select (row => new string (Enumerable.Range (0, width).Select (x => cells[x, height - 1 - row]).ToArray ())).ToArray ();
	}

	static GridCoordinate Cell (Component component) {
		Vector3 position = component.transform.position;
		return new GridCoordinate (Mathf.RoundToInt (position.x), Mathf.RoundToInt (position.y));
	}

	public static string Screen () {
		Color background = Camera.main.backgroundColor;
		return string.Join ("\n", Board ()) + string.Format ("\nbackground #{0:X2}{1:X2}{2:X2}, level background {3}\n",
			(int)Math.Round (background.r * 255), (int)Math.Round (background.g * 255), (int)Math.Round (background.b * 255),
			UnityEngine.Object.FindObjectOfType<UIManager> ().levelBackground.activeSelf ? "shown" : "hidden");
	}
}
