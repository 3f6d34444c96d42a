using UnityEngine;

/// <summary>
/// Raises the player's sorting order while it is inside this trigger and restores it on exit.
/// </summary>
public class Sprite_Behind : MonoBehaviour
{
	private int previousLayer;
	private SpriteRenderer rend;

	void Start ()
	{
		
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.gameObject.tag == "Player") {
			rend = coll.GetComponent<SpriteRenderer> ();
			// Saved per entry, so overlapping two of these can restore the raised value.
			previousLayer = rend.sortingOrder;
			rend.sortingOrder = 1;
		}
	}

	void OnTriggerExit2D(Collider2D coll){
		if (coll.gameObject.tag == "Player") {
			rend.sortingOrder = previousLayer;
		}
	}
}
