/*
 * A cell of the 9x9 board: X from the left, Y from the bottom.
 */
public struct Point
{
	public int	x;
	public int	y;

	public Point( int x, int y )
	{
		this.x = x;
		this.y = y;
	}

	public int X { get { return x; } set { x = value; } }
	public int Y { get { return y; } set { y = value; } }

	public static bool operator ==( Point a, Point b ) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=( Point a, Point b ) { return !(a == b); }
	public override bool Equals( object o ) { return o is Point && (Point)o == this; }
	public override int GetHashCode() { return x * 16 + y; }
	public override string ToString() { return string.Format("({0}, {1})", x, y); }
}
