using UnityEngine;

public class BackgroundTileScript : MonoBehaviour {

	/// <summary>
	/// Normal is the plain tile and must stay first, since it is read as default(TileType).
	/// </summary>
	public enum TileType { Normal, NoSpawn, Gap, Blocker }

	public TileType type;
}
