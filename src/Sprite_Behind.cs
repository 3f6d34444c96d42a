using UnityEngine;

/// <summary>
/// Raises the player's sorting order while it is inside this trigger and restores it on exit.
/// </summary>
public class Sprite_Behind : MonoBehaviour
{
	private static int previousLayer;
	private static int inside;
	private SpriteRenderer rend;

	void Start ()
	{
		inside = 0;
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.gameObject.tag == "Player") {
			rend = coll.GetComponent<SpriteRenderer> ();
			// Saved on the first entry only, so overlapping two of these restores the player's own value.
			if (inside++ == 0)
				previousLayer = rend.sortingOrder;
			rend.sortingOrder = 1;
		}
	}

	void OnTriggerExit2D(Collider2D coll){
		if (coll.gameObject.tag == "Player" && --inside == 0) {
			rend.sortingOrder = previousLayer;
		}
	}
}
