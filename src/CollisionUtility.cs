/*
 * Averages the points or the normals of a set of collision contacts. An empty array divides zero
 * by zero and gives NaN components.
 */
using UnityEngine;

public class CollisionUtility : MonoBehaviour
{
	public static Vector3 AverageContactPoint(ContactPoint[] input)
	{
		var average = Vector3.zero;

		for(var i = 0; i < input.Length; i++)
		{
			average += input[i].point;
		}

		average /= input.Length;
		return average;
	}

	public static Vector3 AverageContactNormal(ContactPoint[] input)
	{
		var average = Vector3.zero;

		for(var i = 0; i < input.Length; i++)
		{
			average += input[i].normal;
		}

		average /= input.Length;

		// The mean of unit normals is not renormalized, so its length can be below 1. For example,
		// two opposite normals average to zero.
		return average;
	}
}
