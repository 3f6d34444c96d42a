/*
 * Holds the water amount shared by MainController and Water.
 */
using UnityEngine;

public class StaticVariables : MonoBehaviour
{
	public static float WaterQuantity = 100;
}
