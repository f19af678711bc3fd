using UnityEngine;

public class BackgroundTileScript : MonoBehaviour {

	/// <summary>
	/// Normal is the plain tile and must stay first, since a new tile keeps the default type.
	/// </summary>
	public enum TileType { Normal, NoSpawn, Gap, Blocker }

	public TileType type;
}
