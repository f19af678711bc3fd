/// <summary>
/// The column x and row y of a grid cell; as a struct, Equals compares both values.
/// </summary>
public struct GridCoordinate {
	public int x;
	public int y;

	public GridCoordinate (int x, int y) {
		this.x = x;
		this.y = y;
	}
}
