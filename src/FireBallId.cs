using UnityEngine;

/// <summary>
/// Pairs a fireball with the warning that spawned it, so only that warning reacts to it.
/// </summary>
public class FireBallId : MonoBehaviour
{
	public int id;
}
