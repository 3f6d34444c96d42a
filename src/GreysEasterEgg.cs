/*
 * When the player enters this trigger, stops the assigned track and plays this object's own music.
 */
using UnityEngine;

public class GreysEasterEgg : MonoBehaviour
{
	private AudioSource greysMusic;
	[SerializeField] private AudioSource otherMusic;

	// Use this for initialization
	void Start ()
	{
		greysMusic = GetComponent<AudioSource> ();
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.gameObject.tag == "Player") {
			otherMusic.Stop ();
			greysMusic.Play ();
		}
	}
}
