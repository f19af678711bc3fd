using UnityEngine;
using System.Collections;

/// <summary>
/// A run of matched gems; a component, so that it can be destroyed once the match is resolved.
/// </summary>
public class Match : MonoBehaviour {

	public enum matchDirection { Horizontal, Vertical }

	public ArrayList listOfGems = new ArrayList ();
	public GridCoordinate squishDestination;
	public matchDirection direction;
}
