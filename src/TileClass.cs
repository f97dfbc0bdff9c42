/// <summary>
/// Small data holders for the board. Position is a grid coordinate compared by value, so equal
/// coordinates match as keys. PositionPair and TileProperty carry a pair of positions and the setup
/// values for one tile.
/// </summary>
public class Position
{
	public int x;
	public int y;
	public Position(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override int GetHashCode ()
	{
		// (1,2) and (2,1) share hash 3, and Equals still tells them apart.
		return this.x.GetHashCode() + this.y.GetHashCode();
	}

	public override bool Equals (object obj)
	{
		Position position = (Position) obj;
		return position != null && position.x == this.x && position.y == this.y;
	}
}

public class PositionPair
{
	public Position farthest;
	public Position next;
	public PositionPair(Position farthest, Position next)
	{
		this.farthest = farthest;
		this.next = next;
	}
}

public class TileProperty{
	public int type;
    public int value;
	public int? age;
	public Position position;
	public TileProperty(int type, int value, Position position, int? age = null)
	{
		this.type = type;
        this.value = value;
		this.position = position;
        this.age = age;
	}
}
