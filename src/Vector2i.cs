/*
 * Integer 2D vector with value equality, addition, subtraction and an explicit widening to
 * Vector2.
 */
using UnityEngine;
using System;

public struct Vector2i
{
	public int x;
	public int y;
	
	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	
	public Vector2i(Vector2i v)
	{
		x = v.x;
		y = v.y;
	}
	
	public Vector2i(Vector2 v)
	{
		// Mathf.RoundToInt rounds halves to the even integer, so (2.5, 3.5) becomes (2, 4).
		x = Mathf.RoundToInt(v.x);
		y = Mathf.RoundToInt(v.y);
	}
	
	public override string ToString()
	{
		return string.Format("{0},{1}", x, y);
	}
	
	public override bool Equals(object o)
	{
		// Any object that isn't a boxed Vector2i, null included, compares unequal.
		return (o is Vector2i) ? this.Equals((Vector2i)o) : false;
	}
	
	public bool Equals(Vector2i o)
	{
		return x == o.x && y == o.y;
	}
	
	public override int GetHashCode()
	{
		// Equal vectors give equal hashes, keeping HashSet and Dictionary lookups consistent with
		// Equals.
		return x.GetHashCode() ^ y.GetHashCode();
	}
	
	// conversions
	
	public static explicit operator Vector2(Vector2i v)
	{
		return new Vector2(v.x, v.y);
	}
	
	// arithmetic
	
	public static Vector2i operator +(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x + b.x, a.y + b.y);
	}
	
	public static Vector2i operator -(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x - b.x, a.y - b.y);
	}
	
	// boolean
	
	public static bool operator ==(Vector2i a, Vector2i b)
	{
		return a.Equals(b);
	}
	
	public static bool operator !=(Vector2i a, Vector2i b)
	{
		return !a.Equals(b);
	}
}
