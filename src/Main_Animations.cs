using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public partial class Main : MonoBehaviour {

	/// <summary>
	/// Tints the camera and the plain background tiles to the matched gem's colour. The level
	/// background image is hidden even when targetObject is null or empty, in which case no tint is
	/// applied.
	/// </summary>
	private void ChangeBackgroundToGemColor(GameObject targetObject) {
		_UIManager.levelBackground.SetActive(false);
		
		if (_UIManager.areSFXon) {
			GetComponent<AudioSource>().PlayOneShot(_UIManager.multiMatchSound);
		}
		
		// Empty placeholder cells carry no GemScript, so they are filtered out by name before
		// GetComponent is called.
		if (targetObject != null && targetObject.name != "Empty(Clone)") {
			var gem = targetObject.GetComponent<GemScript>();
			Color newColor;
			switch (gem.gemColor) {
			case "blue": {newColor = usingPaintColor ? paint_blue : seaTile_blue;} break;
			case "red": {newColor = usingPaintColor ? paint_red : seaTile_red;} break;
			case "yellow": {newColor = usingPaintColor ? paint_yellow : seaTile_yellow;} break;
			case "purple": {newColor = usingPaintColor ? paint_purple : seaTile_purple;} break;
			case "green": {newColor = usingPaintColor ? paint_green : seaTile_green;} break;
			// These colours have only one palette, so usingPaintColor has no effect on them. Any
			// unknown colour string falls back to white.
			case "emerald": { newColor = paint_emerald;} break;
			case "orange": { newColor = paint_orange;} break;
			case "violet": { newColor = paint_violet;} break;
			case "pink": { newColor = paint_pink;} break;
			case "turquoise": { newColor = seaTile_turquoise;} break;
			default: {newColor = Color.white;} break;
			}
			Camera.main.DOColor (newColor, .25f).SetEase (Ease.OutQuart);
			ChangeGridBackgroundToColor (ref gridBackground, newColor);
		}
	}

	/// <summary>
	/// Only Normal and NoSpawn background tiles are recoloured; gap and blocker tiles keep
	/// their look.
	/// </summary>
	private void ChangeGridBackgroundToColor (ref GameObject[,] backgroundGrid, Color newColor) {
		for (int x = 0; x <= backgroundGrid.GetUpperBound(0); x++) {
			for (int y = 0; y <= backgroundGrid.GetUpperBound(1); y++) {
				if (backgroundGrid[x,y] == null) { continue; }

				if (backgroundGrid[x,y].GetComponent<BackgroundTileScript>().type == BackgroundTileScript.TileType.Normal || backgroundGrid[x,y].GetComponent<BackgroundTileScript>().type == BackgroundTileScript.TileType.NoSpawn) {
					SpriteRenderer targetBackground = backgroundGrid[x,y].GetComponent<SpriteRenderer>();
					// White means no gem colour, so the original green tile sprite is restored.
					// Any other colour uses the white sprite so the tint shows true.
					if (newColor == Color.white) {
						targetBackground.sprite = Instantiate (Resources.Load ("GridTiles/backgroundTileSquareLargeGreen", typeof(Sprite))) as Sprite;
					} else {
						targetBackground.sprite = Instantiate (Resources.Load ("GridTiles/backgroundTileSquareWhitesm", typeof(Sprite))) as Sprite;
					}
					targetBackground.DOColor(newColor, .25f).SetEase(Ease.OutQuart);
				}
			}
		}
	}

	/// <summary>
	/// Empties each Match's gem list and destroys the Match, then clears the list. A null entry in
	/// the list is skipped when clearing but is still passed to Destroy.
	/// </summary>
	private void ClearListOfMatches (ref ArrayList listOfMatches) {
		if (listOfMatches != null) {
			int matchCount = listOfMatches.Count;
			for (int i=0; i<=matchCount-1; i++) {
				var match = listOfMatches[i] as Match;
				if (match != null) {
					match.listOfGems.Clear();
				}
				Destroy (match);
			}
			listOfMatches.Clear ();
		}
	}
	
	/// <summary>
	/// Empty cells and null cells are skipped here and in the reset methods below, since they have
	/// no GemScript.
	/// </summary>
	private void ResetUpgradeCounts (ref GameObject[,] cells) {
    	for (int x = 0; x <= cells.GetUpperBound(0); x++) {
			for (int y = 0; y <= cells.GetUpperBound(1); y++) {
				GameObject targetCell = cells[x,y];
				if (targetCell != null && targetCell.name != "Empty(Clone)") {
					var gem = targetCell.GetComponent<GemScript>();
					gem.upgradeCount = 0;
				}
			}
		}
	}
	
	private void ResetMovedFlags (ref GameObject[,] cells) {
    	for (int x=0; x<=cells.GetUpperBound(0); x++) {
			for (int y=0; y<=cells.GetUpperBound(1); y++) {
				GameObject targetCell = cells[x,y];
				if (targetCell != null && targetCell.name != "Empty(Clone)") {
					var gem = targetCell.GetComponent<GemScript>();
					gem.hasMovedThisTurn = false;
				}
			}
		}
	}
	
	private void ResetIsMatchedThisStep (ref GameObject[,]cells) {
    	for (int x = 0; x <= cells.GetUpperBound(0); x++) {
			for (int y = 0; y <= cells.GetUpperBound(1); y++) {
				GameObject targetCell = cells[x,y];
				if (targetCell != null && targetCell.name != "Empty(Clone)") {
					var gem = targetCell.GetComponent<GemScript>();
					gem.isMatchedThisStep = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Rounding turns the current local position into grid indices, so this relies on one grid unit
	/// per cell. Example: 2.98 rounds to 3. negOneCoord marks next and previous as unset.
	/// </summary>
	private void UpdateCoordinates (ref GameObject[,] grid, bool updateCurrent, bool resetNext, bool resetPrevious) {
		for (int x = 0; x <= grid.GetUpperBound(0); x++) {
			for (int y = 0; y <= grid.GetUpperBound(1); y++) {
				GameObject targetCell = grid[x,y];
				if (targetCell != null && targetCell.name != "Empty(Clone)") {
					var gem = targetCell.GetComponent<GemScript>();
					if (updateCurrent) {
						gem.currentCoord.x = Mathf.RoundToInt (targetCell.transform.localPosition.x);
						gem.currentCoord.y = Mathf.RoundToInt (targetCell.transform.localPosition.y);
					}
					if (resetNext) {
						gem.nextCoord.x = negOneCoord.x;
						gem.nextCoord.y = negOneCoord.y;
					}
					if (resetPrevious) {
						gem.previousCoord.x = negOneCoord.x;
						gem.previousCoord.y = negOneCoord.y;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Computes nextCoord for every gem when the board slides toward direction, without moving
	/// anything; returns true only if at least one gem gets a destination other than where it
	/// stands. Each column (up/down) or row (left/right) is walked from the leading edge, and
	/// movePosition/columnMovePosition is the next free slot a sliding gem can land on.
	/// </summary>
	private bool CalculateMoveGems (Direction direction, ref GameObject[,] grid, ref ArrayList matches) {
		bool validMovement = false;
		BackgroundTileScript bgTileScript;
		GameObject targetCell;
		GemScript gem;
		int movePosition = 0;
		// columnMovePosition is reset once per row inside the left and right branches, so within
		// one row it keeps advancing as gems stack against each other.
		int columnMovePosition = 0; //have to keep track of two variables since we can't reset column movePosition for each row as we want it to be 'stackable'
		Match targetMatch = null;
		ArrayList listOfGapsInTargetRow = new ArrayList ();
		bool matchFound = false;
		
		if (direction == Direction.down) {
			for (int x = 0; x <= grid.GetUpperBound(0); x++) {
				movePosition = 0;
				listOfGapsInTargetRow.Clear ();
				listOfGapsInTargetRow = new ArrayList ();
				// Gaps are collected per line once, before the walk, so the free-slot search can
				// jump the cursor past runs of gap cells.
				foreach (GridCoordinate gap in gapsInTheGrid) {
					if (gap.x == x) {
						listOfGapsInTargetRow.Add(gap.y);
					}
				}
				
				for (int y = 0; y <= grid.GetUpperBound(1); y++) {
					targetCell = grid[x,y];
					bgTileScript = gridBackground[x,y].GetComponent<BackgroundTileScript>();
					
					//skip over any gap tiles; find the first tile above below that is not a gap and use that as the 'start' point from now on
					if (listOfGapsInTargetRow != null && listOfGapsInTargetRow.Count > 0) {
						matchFound = false;
						
						// Advances the cursor to the first slot at or past it that is not a gap,
						// so a gem never lands on a gap. Example: cursor 2 with gaps at 2 and 3
						// gives cursor 4. If every slot from the cursor to the edge is a gap, the
						// cursor is left unchanged.
						for (int startY = movePosition; startY <= grid.GetUpperBound(1); startY++) {
							foreach (int gap in listOfGapsInTargetRow) {
								if (startY == gap) { //this is a gap!
									matchFound = true;
									//break the current inner foreach loop which iterates through gaps in the row
									break;
								}
							}
							
							if (!matchFound) { //if match is not found after searching through the listOfGaps, then this index is not a gap
								movePosition = startY;
								break;
							}
							
							matchFound = false;
						}
					}
					
					if (bgTileScript.type == BackgroundTileScript.TileType.Gap) { continue; }
					
					//targetCell is a blocker
					if (bgTileScript.type == BackgroundTileScript.TileType.Blocker) {
						// A blocker stops sliding through it; gems beyond it stack from the slot
						// just past the blocker. Example: blocker at y=3 makes the next landing
						// slot 4.
						movePosition = y+1; //this will define the new 'start' point for stuff above in the same column/row as the blocker
					} else {
						//targetCell is null or is attached to a spawner	
						if (targetCell == null) { continue; }
				
						//we're dealing with a gem
						if (targetCell.name != "Empty(Clone)") {
							gem = targetCell.GetComponent<GemScript>();
							
							// A gem flagged replaceMe is sent to its match's squishDestination so
							// the matched gems merge there. When it stays in place, the cursor is
							// stepped past it so later gems stack behind it rather than onto it.
							if (gem.replaceMe) { //it's about to be deleted, so pretend like it's moving to the closest open space below so other stuff can collapse on it
								if (matches == null || matches.Count == 0) {
									Debug.LogWarning ("CalculateMoveGems: list of matches is empty or null");
								}
								targetMatch = null;
								// The last match that lists this gem wins. A null matches list
								// gets past the warning above but throws here.
								foreach (Match m in matches) {
									foreach (GameObject g in m.listOfGems) {
										if (g == targetCell) {
											targetMatch = m;
										}
									}
								}
								if (targetMatch == null) {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									movePosition++;
								} else if (targetMatch.squishDestination.Equals(gem.currentCoord) || (!matchesOnlyValidInDirectionOfGravity && targetMatch.squishDestination.Equals(negOneCoord))) {
									//if we are dealing with a match that contains a bomb match and the destination == the gem's current position don't do move it
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									movePosition++;
								} else {
									gem.nextCoord.x = targetMatch.squishDestination.x;
									gem.nextCoord.y = targetMatch.squishDestination.y;
									validMovement = true;
								}
							} else if (gem.type == GemScript.gemType.Bolted || gem.type == GemScript.gemType.BoltedRock || gem.type == GemScript.gemType.BoltedAreaBomb) {
								//if gem is bolted gems or rocks
								gem.nextCoord.x = gem.currentCoord.x;
								gem.nextCoord.y = gem.currentCoord.y;
								// Bolted pieces never move and act like a blocker: the landing
								// slot restarts just past them.
								movePosition = y+1;
							} else {
								if (y != movePosition) {
									// With movementIsAllTheWay off, a gem moves at most one slot.
									// Example: gem at y=5 with cursor at 1 goes to 4, and the
									// cursor then becomes 5.
									if (!movementIsAllTheWay && movePosition <= y-1) {
										//Movement is not ALL THE WAY; i.e. a tile will freely naturally move down one tile if there is a open slot below it
										movePosition = y-1; //only move down as far as one slot from its current position
									}
									gem.nextCoord.x = x;
									gem.nextCoord.y = movePosition;
									validMovement = true;
								} else { //y == movePosition
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
								}
								// The landing slot advances past this gem whether or not it moved,
								// so the next gem lands behind it.
								movePosition++;
							}
						}
					}
				}
			}
		} else if (direction == Direction.up) {
			for (int x = 0; x <= grid.GetUpperBound(0); x++) {
				// Mirror of the down branch: the cursor starts at the top row and decreases.
				movePosition = grid.GetUpperBound(1);
				listOfGapsInTargetRow.Clear ();
				listOfGapsInTargetRow = new ArrayList ();
				foreach (GridCoordinate gap in gapsInTheGrid) {
					if (gap.x == x) {
						listOfGapsInTargetRow.Add(gap.y);
					}
				}
				
				for (int y = grid.GetUpperBound(1); y >= 0; y--) {
					targetCell = grid[x,y];
					bgTileScript = gridBackground[x,y].GetComponent<BackgroundTileScript>();
					
					//skip over any gap tiles; find the first tile above below that is not a gap and use that as the 'start' point from now on
					if (listOfGapsInTargetRow != null && listOfGapsInTargetRow.Count > 0) {
						matchFound = false;
						
						for (int startY = movePosition; startY >= 0; startY--) {
							foreach (int gap in listOfGapsInTargetRow) {
								if (startY == gap) { //this is a gap!
									matchFound = true;
									//break the current inner foreach loop which iterates through gaps in the row
									break; 
								}
							}
							
							if (!matchFound) { //if match is not found after searching through the listOfGaps, then this index is not a gap
								movePosition = startY;
								break;
							}
							
							matchFound = false;
						}
					}
					
					if (bgTileScript.type == BackgroundTileScript.TileType.Gap) { continue; }
					
					//targetCell is a blocker
					if (bgTileScript.type == BackgroundTileScript.TileType.Blocker) {
						// Gems below the blocker restart stacking one slot beneath it.
						movePosition = y - 1; //this will define the new 'start' point for stuff below in the same column/row as the blocker
					} else {
						//targetCell is null or is attached to a spawner	
						if (targetCell == null) { continue; }
				
						//we're dealing with a gem
						if (targetCell.name != "Empty(Clone)") {
							gem = targetCell.GetComponent<GemScript>();
							
							if (gem.replaceMe) { //it's about to be deleted, so pretend like it's moving to the closest open space above so other stuff can collapse on it
								if (matches == null || matches.Count == 0) {
									Debug.LogWarning ("CalculateMoveGems: list of matches is empty or null");
								}
								targetMatch = null;
								foreach (Match m in matches) {
									foreach (GameObject g in m.listOfGems) {
										if (g == targetCell) {
											targetMatch = m;
										}
									}
								}
								if (targetMatch == null) {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									movePosition--;
								} else if (targetMatch.squishDestination.Equals(gem.currentCoord) || (targetMatch.squishDestination.Equals(negOneCoord) && !matchesOnlyValidInDirectionOfGravity)) {
									//if we are dealing with a match that contains a bomb match and the destination == the gem's current position don't do move it
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									movePosition--;
								} else {
									gem.nextCoord.x = targetMatch.squishDestination.x;
									gem.nextCoord.y = targetMatch.squishDestination.y;
									validMovement = true;
								}	
							} else if (gem.type == GemScript.gemType.Bolted || gem.type == GemScript.gemType.BoltedRock || gem.type == GemScript.gemType.BoltedAreaBomb) {
								//if gem is bolted gems or rocks
								gem.nextCoord.x = gem.currentCoord.x;
								gem.nextCoord.y = gem.currentCoord.y;
								movePosition = y-1;
							} else {
								if (y != movePosition) {
									// One-step limit going up. Example: gem at y=2 with cursor 6
									// lands on 3.
									if (!movementIsAllTheWay && movePosition >= y+1) {
										//Movement is not ALL THE WAY; i.e. a tile will freely naturally move up one tile if there is a open slot above it
										movePosition = y+1; //only move up as far as one slot from its current position
									}
									gem.nextCoord.x = x;
									gem.nextCoord.y = movePosition;
									validMovement = true;
								} else {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
								}
								movePosition--;
							}
						}
					}
				}
			}
		} else if (direction == Direction.left) {
			// Mirror of the down branch along rows: x is scanned from 0 and gaps are taken by
			// their x in this row.
			for (int y = 0; y <= grid.GetUpperBound(1); y++) {
				columnMovePosition = 0;
				listOfGapsInTargetRow.Clear ();
				listOfGapsInTargetRow = new ArrayList ();
				foreach (GridCoordinate gap in gapsInTheGrid) {
					if (gap.y == y) {
						listOfGapsInTargetRow.Add(gap.x);
					}
				}
				
				for (int x = 0; x <= grid.GetUpperBound(0); x++) {
					targetCell = grid[x,y];
					bgTileScript = gridBackground[x,y].GetComponent<BackgroundTileScript>();
					
					//skip over any gap tiles; find the first tile above below that is not a gap and use that as the 'start' point from now on
					if (listOfGapsInTargetRow != null && listOfGapsInTargetRow.Count > 0) {
						matchFound = false;
						
						for (int startX = columnMovePosition; startX <= grid.GetUpperBound(0); startX++) {
							foreach (int gap in listOfGapsInTargetRow) {
								if (startX == gap) { //this is a gap!
									matchFound = true;
									//break the current inner foreach loop which iterates through gaps in the row
									break; 
								}
							}
							
							if (!matchFound) { //if match is not found after searching through the listOfGaps, then this index is not a gap
								columnMovePosition = startX;
								break;
							}
							
							matchFound = false;
						}
					}
					
					if (bgTileScript.type == BackgroundTileScript.TileType.Gap) { continue; }
					
					//targetCell is a blocker
					if (bgTileScript.type == BackgroundTileScript.TileType.Blocker) {
						columnMovePosition = x + 1; //this will define the new 'start' point for stuff to the right of the blocker in the same column/row as the blocker
					} else {
						//targetCell is null or is attached to a spawner	
						if (targetCell == null) { continue; }
				
						//we're dealing with a gem
						if (targetCell.name != "Empty(Clone)") {
							gem = targetCell.GetComponent<GemScript>();
							
							if (gem.replaceMe) { //it's about to be deleted, so pretend like it's moving to the closest open space left so other stuff can collapse on it
								if (matches == null || matches.Count == 0) {
									Debug.LogWarning ("CalculateMoveGems: list of matches is empty or null");
								}
								targetMatch = null;
								foreach (Match m in matches) {
									foreach (GameObject g in m.listOfGems) {
										if (g == targetCell) {
											targetMatch = m;
										}
									}
								}
								if (targetMatch == null) {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									columnMovePosition++;
								} else if (targetMatch.squishDestination.Equals(gem.currentCoord) || (targetMatch.squishDestination.Equals(negOneCoord) && !matchesOnlyValidInDirectionOfGravity)) {
									//if we are dealing with a match that contains a bomb match and the destination == the gem's current position don't do move it
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									columnMovePosition++;
								} else {
									gem.nextCoord.x = targetMatch.squishDestination.x;
									gem.nextCoord.y = targetMatch.squishDestination.y;
									validMovement = true;
								}	
							} else if (gem.type == GemScript.gemType.Bolted || gem.type == GemScript.gemType.BoltedRock || gem.type == GemScript.gemType.BoltedAreaBomb) {
								//if gem is bolted gems or rocks
								gem.nextCoord.x = gem.currentCoord.x;
								gem.nextCoord.y = gem.currentCoord.y;
								columnMovePosition = x + 1;
							} else {
								if (x != columnMovePosition) {
									if (!movementIsAllTheWay && columnMovePosition <= x-1) {
										//Movement is not ALL THE WAY; i.e. a tile will freely naturally move left one tile if there is a open slot to its left
										columnMovePosition = x-1; //only move left as far as one slot from its current position
									}
									gem.nextCoord.x = columnMovePosition;
									gem.nextCoord.y = y;
									validMovement = true;
								} else {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
								}
								columnMovePosition++;
							}
						}
					}
				}
			}
		} else if (direction == Direction.right) {
			for (int y = 0; y <= grid.GetUpperBound(1); y++) {
				// Mirror of the left branch: the cursor starts at the rightmost column and
				// decreases.
				columnMovePosition = grid.GetUpperBound(0);
				listOfGapsInTargetRow.Clear ();
				listOfGapsInTargetRow = new ArrayList ();
				foreach (GridCoordinate gap in gapsInTheGrid) {
					if (gap.y == y) {
						listOfGapsInTargetRow.Add(gap.x);
					}
				}
				
				for (int x = grid.GetUpperBound(0); x >= 0; x--) {
					targetCell = grid[x,y];
					bgTileScript = gridBackground[x,y].GetComponent<BackgroundTileScript>();
					
					//skip over any gap tiles; find the first tile above below that is not a gap and use that as the 'start' point from now on
					if (listOfGapsInTargetRow != null && listOfGapsInTargetRow.Count > 0) {
						matchFound = false;
						
						for (int startX = columnMovePosition; startX >= 0; startX--) {
							foreach (int gap in listOfGapsInTargetRow) {
								if (startX == gap) { //this is a gap!
									matchFound = true;
									//break the current inner foreach loop which iterates through gaps in the row
									break; 
								}
							}
							
							if (!matchFound) { //if match is not found after searching through the listOfGaps, then this index is not a gap
								columnMovePosition = startX;
								break;
							}
							
							matchFound = false;
						}
					}
					
					if (bgTileScript.type == BackgroundTileScript.TileType.Gap) { continue; }
					
					//targetCell is a blocker
					if (bgTileScript.type == BackgroundTileScript.TileType.Blocker) {
						columnMovePosition = x - 1; //this will define the new 'start' point for stuff to the left of the blocker in the same column/row as the blocker
					} else {
						//targetCell is null or is attached to a spawner	
						if (targetCell == null) { continue; }
				
						//we're dealing with a gem
						if (targetCell.name != "Empty(Clone)") {
							gem = targetCell.GetComponent<GemScript>();
							
							if (gem.replaceMe) { //it's about to be deleted, so pretend like it's moving to the closest open space right so other stuff can collapse on it
								if (matches == null || matches.Count == 0) {
									Debug.LogWarning ("CalculateMoveGems: list of matches is empty or null");
								}
								targetMatch = null;
								foreach (Match m in matches) {
									foreach (GameObject g in m.listOfGems) {
										if (g == targetCell) {
											targetMatch = m;
										}
									}
								}
								if (targetMatch == null) {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									columnMovePosition--;
								} else if (targetMatch.squishDestination.Equals(gem.currentCoord) || (targetMatch.squishDestination.Equals(negOneCoord) && !matchesOnlyValidInDirectionOfGravity)) {
									//if we are dealing with a match that contains a bomb match and the destination == the gem's current position don't do move it
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
									columnMovePosition--;
								} else {
									gem.nextCoord.x = targetMatch.squishDestination.x;
									gem.nextCoord.y = targetMatch.squishDestination.y;
									validMovement = true;
								}
							} else if (gem.type == GemScript.gemType.Bolted || gem.type == GemScript.gemType.BoltedRock || gem.type == GemScript.gemType.BoltedAreaBomb) {
								//if gem is bolted gems or rocks
								gem.nextCoord.x = gem.currentCoord.x;
								gem.nextCoord.y = gem.currentCoord.y;
								columnMovePosition = x-1;
							} else {
								if (x != columnMovePosition) {
									// One-step limit going right. Example: gem at x=1 with cursor
									// 5 lands on 2.
									if (!movementIsAllTheWay && columnMovePosition >= x+1) {
										//Movement is not ALL THE WAY; i.e. a tile will freely naturally move right one tile if there is a open slot to its right
										columnMovePosition = x+1; //only move right as far as one slot from its current position
									}
									gem.nextCoord.x = columnMovePosition;
									gem.nextCoord.y = y;
									validMovement = true;
								} else {
									gem.nextCoord.x = gem.currentCoord.x;
									gem.nextCoord.y = gem.currentCoord.y;
								}
								columnMovePosition--;
							}
						}
					}
				}
			}
		}
		return validMovement;
	}
	
	/// <summary>
	/// Moves the object and then scales it, one step after the other. Tagged "Game_tween" so it can
	/// be grouped with the other game tweens.
	/// </summary>
	private void AnimatedSequencedMotionScale (GameObject gameObject, Vector3 posA, Vector3 scale, float speed) {
		if (_UIManager.areSFXon) {
			GetComponent<AudioSource>().PlayOneShot(_UIManager.matchingSound);
		}

		Sequence mySequence = DOTween.Sequence();
		mySequence.SetId ("Game_tween");
		mySequence.Append(gameObject.transform.DOMove(posA, speed).SetEase(Ease.OutQuart));
		mySequence.Append(gameObject.transform.DOScale(scale, .25f).SetEase (Ease.OutQuart));
	}
	
	/// <summary>
	/// Moves out to posA and back to posB, each leg taking speed seconds, so one cycle takes
	/// 2×speed.
	/// </summary>
	private void AnimatedSequencedMotion (GameObject gameObject, Vector3 posA, Vector3 posB, float speed, string tweenID) {
		Sequence mySequence = DOTween.Sequence();
		mySequence.SetId (tweenID);	
		mySequence.Append(gameObject.transform.DOMove(posA, speed).SetEase (Ease.OutQuart));
		mySequence.Append(gameObject.transform.DOMove(posB, speed).SetEase (Ease.OutQuart));
	}
	
	private void AnimatedSequenceExplosion (GameObject gameObject, Vector3 scale) {
		if (_UIManager.areSFXon) {
			GetComponent<AudioSource>().PlayOneShot(_UIManager.poppingSound);
		}

		// The effect object is destroyed after one second, whether or not its effect has finished.
		GameObject explosion = Instantiate (explosionEffect, new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,0), transform.rotation) as GameObject;
		// A plain tween is used rather than a sequence, because the sequence interferes with the
		// other sequences.
		gameObject.transform.DOScale(scale, .25f).SetEase (Ease.OutQuart).SetId ("Game_tween"); //the sequence interferes with the other sequences
		Destroy (explosion, 1f);
	}
	
	/// <summary>
	/// Nudges gems toward the match's squish destination and back to show a hint. Example: gem at
	/// x=2 with destination x=4 moves to (4−2)×0.125+2+0.09 = 2.34.
	/// </summary>
	private void AnimateHint (Match match) {
		GemScript gem;
		Vector3 gemPos;
		Vector3 pos;
		float speed = .3f;
		float x;
		float y;
		float multiplierAsFractionOfScreen = 0.125f;
		float hintValue = 0.09f;
		float signMe = 1;
		
		//first pass of tweens
		foreach (GameObject gemObject in match.listOfGems) {
			gem = gemObject.GetComponent<GemScript>();
			gemPos = new Vector3 (gem.currentCoord.x, gem.currentCoord.y, 0);
			
			if (match.squishDestination.x != gem.currentCoord.x || match.squishDestination.y != gem.currentCoord.y) {
				x = gem.currentCoord.x;
				y = gem.currentCoord.y;
				if (match.direction == Match.matchDirection.Horizontal) {
					signMe = Mathf.Sign (match.squishDestination.x - gem.currentCoord.x);
					x = (match.squishDestination.x-gem.currentCoord.x) * multiplierAsFractionOfScreen + gem.currentCoord.x + (signMe*hintValue);
				} else if (match.direction == Match.matchDirection.Vertical) {
					signMe = Mathf.Sign (match.squishDestination.y - gem.currentCoord.y);
					y = (match.squishDestination.y-gem.currentCoord.y) * multiplierAsFractionOfScreen + gem.currentCoord.y + (signMe*hintValue);
				} else if (match.squishDestination.x == gem.currentCoord.x) {
					signMe = Mathf.Sign (match.squishDestination.y - gem.currentCoord.y);
					y = (match.squishDestination.y-gem.currentCoord.y) * multiplierAsFractionOfScreen + gem.currentCoord.y + (signMe*hintValue);
				} else if (match.squishDestination.y == gem.currentCoord.y) {
					signMe = Mathf.Sign (match.squishDestination.x - gem.currentCoord.x);
					x = (match.squishDestination.x-gem.currentCoord.x) * multiplierAsFractionOfScreen + gem.currentCoord.x + (signMe*hintValue);
				}
				
				pos = new Vector3 (x,y, 0);
				AnimatedSequencedMotion (gemObject, pos, gemPos, speed, "Hint_tween");
			}
		}
		
		//second pass of tweens
		foreach (GameObject gemObject in match.listOfGems) {
			gem = gemObject.GetComponent<GemScript>();
			gemPos = new Vector3 (gem.currentCoord.x, gem.currentCoord.y, 0);
			if (match.squishDestination.x == gem.currentCoord.x && match.squishDestination.y == gem.currentCoord.y) {
				x = gem.currentCoord.x;
				y = gem.currentCoord.y;
				if (match.direction == Match.matchDirection.Vertical) {
					y = gem.currentCoord.y + (hintValue*signMe);
				} else if (match.direction == Match.matchDirection.Horizontal) {
					x = gem.currentCoord.x + (hintValue*signMe);
				}
				
				pos = new Vector3 (x,y, 0);
				AnimatedSequencedMotion (gemObject, pos, gemPos, speed, "Hint_tween");		
			}
		}
	}
	
	/// <summary>
	/// All cells in the line flash grey and back at the same moment, each inserted at time 0 into
	/// one paused parent sequence. A position out of range plays an empty sequence.
	/// </summary>
	private void AnimateHightlightColumnOrRow (ref GameObject[,]gridBackground, int position, bool isColumn) {
		SpriteRenderer spriteRenderer;
		
		Sequence animKeepAlive = DOTween.Pause (DOTween.Sequence());
		Sequence mySequence;
		
		if (isColumn) {
			if (position >= 0 && position <= gridBackground.GetUpperBound(0)) {
				for (int i = 0; i <= gridBackground.GetUpperBound(1); i++) {
					mySequence = DOTween.Sequence();
					spriteRenderer = gridBackground[position, i].GetComponent<SpriteRenderer>();
					mySequence.Append(spriteRenderer.DOColor(Color.gray, .2f).SetEase (Ease.InOutQuart));
					mySequence.Append(spriteRenderer.DOColor(Color.white, .2f).SetEase (Ease.InOutQuart));
					animKeepAlive.Insert (0, mySequence);
				}
			}
			animKeepAlive.Play(); //if we don't explicitly call the Play method, the sequences won't be played and onComplete won't get called.
		} else {
			if (position >= 0 && position <= gridBackground.GetUpperBound(1)) {
				for (int x = 0; x <= gridBackground.GetUpperBound(0); x++) {
					mySequence = DOTween.Sequence();
					spriteRenderer = gridBackground[x, position].GetComponent<SpriteRenderer>();
					mySequence.Append(spriteRenderer.DOColor(Color.gray, .2f).SetEase (Ease.InOutQuart));
					mySequence.Append(spriteRenderer.DOColor(Color.white, .2f).SetEase (Ease.InOutQuart));
					animKeepAlive.Insert(0, mySequence);
				}
			}
			animKeepAlive.Play(); //if we don't explicitly call the Play method, the sequences won't be played and onComplete won't get called.
		}
	}
	
	/// <summary>
	/// Shakes every movable gem a fraction of a cell toward gravity and back, to reject a move.
	/// Bolted gems are left still.
	/// </summary>
	private void AnimateInvalidMove (ref GameObject[,] grid) {
		GameObject targetCell;
		GemScript gem;
		Vector3 gemPos;
		Vector3 pos;
		float speed = 0.075f;
		float x;
		float y;
		float multiplier = 0.125f;
		
		//call AnimatedSequencedMotion without worrying about if there actually is going to be an animation; if they are in place, it shouldn't visibly animate
		for (int i = 0; i <= grid.GetUpperBound(0); i++) {
			for (int j = 0; j <= grid.GetUpperBound(1); j++) {
				if (grid[i,j] == null || grid[i,j].name == "Empty(Clone)") { continue; }
				
				targetCell = grid[i,j];
				gem = targetCell.GetComponent<GemScript>();
				
				if (gem.type == GemScript.gemType.Bolted || gem.type == GemScript.gemType.BoltedRock || gem.type == GemScript.gemType.BoltedAreaBomb) { continue; }
				
				gemPos = new Vector3 (gem.currentCoord.x, gem.currentCoord.y, 0);
				if (directionOfGravity == Direction.down) {
					x = gem.currentCoord.x;
					y = gem.currentCoord.y - multiplier;
				} else if (directionOfGravity == Direction.up) {
					x = gem.currentCoord.x;
					y = gem.currentCoord.y + multiplier;
				} else if (directionOfGravity == Direction.left) {
					x = gem.currentCoord.x - multiplier;
					y = gem.currentCoord.y;
				} else if (directionOfGravity == Direction.right) {
					x = gem.currentCoord.x + multiplier;
					y = gem.currentCoord.y;
				} else { x = gem.currentCoord.x; y = gem.currentCoord.y; }
				pos = new Vector3 (x,y,0);
				AnimatedSequencedMotion (targetCell, pos, gemPos, speed, "Game_tween");
			}
		}
	}
}
