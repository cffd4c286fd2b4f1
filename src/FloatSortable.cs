/*
 * A Player paired with a float score whose ordering sorts higher values first.
 */
using System;

//used for temporarily sorting lists
public class FloatSortable : IComparable<FloatSortable>
{
	public Player Player;
	public float Value;

	public FloatSortable(Player player, float inValue)
	{
		this.Player = player;
		Value = inValue;
	}

	/// <summary>
	/// The order is reversed so that a plain Sort gives descending order. For example, values 3 and
	/// 5 sort as 5, 3.
	/// </summary>
	public int CompareTo(FloatSortable other)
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
