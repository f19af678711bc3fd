/*
 * Holds one gem's state for Main: its colour name, its kind, its turn flags and its grid
 * coordinates.
 */
using UnityEngine;

public class GemScript : MonoBehaviour {

	public enum gemType { Normal, Bolted, BoltedRock, BoltedAreaBomb }

	public string gemColor;
	public gemType type;
	public int upgradeCount;
	public bool hasMovedThisTurn;
	public bool isMatchedThisStep;
	public bool replaceMe;
	public GridCoordinate currentCoord;
	public GridCoordinate nextCoord;
	public GridCoordinate previousCoord;
}
