/*
 * Orders players by the integer value of their colour.
 */
using System.Collections.Generic;
using System;

public class PlayerComparer<T> : IComparer<T> where T : Player
{
	public int Compare(T obj1, T obj2)
	{
		return ((int)obj1.colour).CompareTo((int)obj2.colour);
	}
}
