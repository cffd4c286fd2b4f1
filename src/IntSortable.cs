/*
 * A Player paired with an integer score whose ordering sorts higher values first.
 */
using System;

//used for temporarily sorting lists
public class IntSortable : IComparable<IntSortable>
{
	public Player Player;
	public int Value;

	public IntSortable(Player player, int inValue)
	{
		this.Player = player;
		Value = inValue;
	}

	/// <summary>
	/// Reversed comparison, so for example values 2, 7, 4 sort as 7, 4, 2.
	/// </summary>
	public int CompareTo(IntSortable other)
	{
		if (Value > other.Value)
		{
			return -1;
		}

		if (Value < other.Value)
		{
			return 1;
		}

		return 0;
	}
}
