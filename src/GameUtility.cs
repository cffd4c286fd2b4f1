/*
 * Nearest-target searches over game-wide singleton collections: living players, players in
 * vehicles, unoccupied cars and powerup crates. Each method scans its collection once and keeps
 * the closest candidate. The strict less-than test means a tie goes to the earliest entry. It
 * returns that candidate's Transform, or null, and reports the distance through an out parameter.
 * The player searches compare squared distances, take one real distance at the end and report 0
 * when nothing is found. The car and crate searches compare plain distances and report Infinity
 * when nothing is found.
 */
using UnityEngine;

public static class GameUtility
{
	public static Transform FindClosestEnemy(Vector3 sourcePoint, out float enemyDistance)
	{
		var bestDistSqr = Mathf.Infinity;
		enemyDistance = 0;
		Transform bestTarget = null;

		foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
		{
			if (!player.IsDead && player.CurrentGameobject != null)
			{
				Transform target = player.CurrentGameobject.transform;
				// A player within 0.1 units of the source (squared distance under 0.01) is
				// skipped, so a player standing at the source point is never returned.
				if (Vector3.SqrMagnitude(target.position - sourcePoint) < 0.01f)
				{
					continue;
				}

				float dist = Vector3.SqrMagnitude(target.position - sourcePoint);
				if (dist < bestDistSqr)
				{
					bestTarget = target;
					bestDistSqr = dist;
				}
			}
		}

		if (bestTarget != null)
		{
			// Only the winner needs a true distance, so the square root is taken once here and not
			// for every candidate.
			enemyDistance = Vector3.Distance(bestTarget.position, sourcePoint);
		}
		return bestTarget;
	}

	public static Transform FindClosestEnemyCar(Vector3 sourcePoint, out float enemyDistance)
	{
		var bestDistSqr = Mathf.Infinity;
		enemyDistance = 0;
		Transform bestTarget = null;
		foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
		{
			if (!player.IsDead && player.CurrentGameobject != null)
			{
				// Same search as FindClosestEnemy, but only players whose current object is tagged
				// "Vehicle" are candidates.
				if (player.CurrentGameobject.CompareTag("Vehicle")) 
				{ 
					Transform target = player.CurrentGameobject.transform;
					if (Vector3.SqrMagnitude(target.position - sourcePoint) < 0.01f)
					{
						continue;
					}

					float dist = Vector3.SqrMagnitude(target.position - sourcePoint);
					if (dist < bestDistSqr)
					{
						bestTarget = target;
						bestDistSqr = dist;
					}
				}
			}
		}

		if (bestTarget != null)
		{
			enemyDistance = Vector3.Distance(bestTarget.position, sourcePoint);
		}
		return bestTarget;
	}

	public static Transform FindClosestUnoccupiedCar(Vector3 sourcePoint, out float emptyCarDistance)
	{
		var bestDistance = Mathf.Infinity;
		Transform bestTarget = null;

		foreach (Transform t in MonoSingleton<CarStateSingletonComponent>.Instance.UnoccupiedCars)
		{
			CarStats stats = t == null ? null : t.GetComponent<CarStats>();
			// Destroyed entries, inactive cars and cars flagged as stuck are not candidates.
			if (stats == null || !t.gameObject.activeSelf || stats.IsStuck)
			{
				continue;
			}

			// Only cars moving at 15 units per second or less qualify. Each car is also expected
			// to carry a Rigidbody.
			if (t.GetComponent<Rigidbody>().velocity.magnitude <= 15f)
			{
				float dist = Vector3.Distance(t.position, sourcePoint);
				if (dist < bestDistance)
				{
					bestTarget = t;
					bestDistance = dist;
				}
			}
		}

		// Stays Infinity when no car qualified, so callers can compare the distance against a
		// range without a null check.
		emptyCarDistance = bestDistance;
		return bestTarget;
	}

	public static Transform FindClosestCrate(Vector3 sourcePoint, out float crateDistance)
	{
		var bestDistance = Mathf.Infinity;
		Transform bestTarget = null;

		foreach (PowerupCrate crate in MonoSingleton<MatchSingletonComponent>.Instance.PowerupCrates)
		{
			if (crate == null || !crate.gameObject.activeSelf)
			{
				continue;
			}

			float dist = Vector3.Distance(crate.transform.position, sourcePoint);
			if (dist < bestDistance)
			{
				bestTarget = crate.transform;
				bestDistance = dist;
			}
		}

		crateDistance = bestDistance;
		return bestTarget;
	}

	public static Transform FindClosestNormalCrate(Vector3 sourcePoint, out float crateDistance)
	{
		var bestDistance = Mathf.Infinity;
		Transform bestTarget = null;

		foreach (PowerupCrate crate in MonoSingleton<MatchSingletonComponent>.Instance.PowerupCrates)
		{
			// Crates whose powerup is of the GameEnder class are excluded here.
			// FindClosestSuperCrate accepts only those crates.
			if (crate == null || !crate.gameObject.activeSelf || crate.PowerupScript.PowerupType == Powerup.PowerupClass.GameEnder)
			{
				continue;
			}

			float dist = Vector3.Distance(crate.transform.position, sourcePoint);
			if (dist < bestDistance)
			{
				bestTarget = crate.transform;
				bestDistance = dist;
			}
		}

		crateDistance = bestDistance;
		return bestTarget;
	}

	public static Transform FindClosestSuperCrate(Vector3 sourcePoint, out float crateDistance)
	{
		var bestDistance = Mathf.Infinity;
		Transform bestTarget = null;

		foreach (PowerupCrate crate in MonoSingleton<MatchSingletonComponent>.Instance.PowerupCrates)
		{
			// This is the inverse of the filter in FindClosestNormalCrate: only GameEnder crates
			// pass.
			if (crate == null || !crate.gameObject.activeSelf || crate.PowerupScript.PowerupType != Powerup.PowerupClass.GameEnder)
			{
				continue;
			}

			float dist = Vector3.Distance(crate.transform.position, sourcePoint);
			if (dist < bestDistance)
			{
				bestTarget = crate.transform;
				bestDistance = dist;
			}
		}

		crateDistance = bestDistance;
		return bestTarget;
	}
}
