/*
 * Marks where a fireball will land: after delayTime it spawns a fireball positionFireBall above
 * this spot, falling at speed. When the fireball with this warning's id hits the trigger, it
 * stops, the explosion plays and the camera shakes. A new counted fire replaces the fireball 0.3
 * seconds later, but the warning is destroyed at once.
 */
using UnityEngine;
using DG.Tweening;

public class WarningScript : MonoBehaviour
{
	[SerializeField] private GameObject fireBallPrefab;
	[SerializeField] private GameObject fire;
	[SerializeField] private float delayTime;
	[SerializeField] private float positionFireBall;
	[SerializeField] private float speed;
	private float timer;
	private AudioSource explosionSound;
	private Rigidbody2D rb;
	private int id;
	private MainController controller;

	// Use this for initialization
	void Start ()
	{
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<MainController> ();
		id = controller.WarningId;
		explosionSound = GameObject.Find ("Explosion").GetComponent<AudioSource> ();
	}

	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		if (timer > delayTime) {
			// Setting the timer far below zero keeps the spawn from repeating while this warning
			// lives.
			timer = -10000;
			rb = Instantiate (fireBallPrefab, transform.position + Vector3.up * positionFireBall, fireBallPrefab.transform.rotation).GetComponent<Rigidbody2D> ();
			rb.velocity = Vector3.down * speed;
			rb.GetComponent<FireBallId> ().id = id;
		}
	}

	void OnTriggerEnter2D(Collider2D coll){
		// Matching ids keep another warning's fireball from setting this one off as it passes
		// through.
		if (coll.gameObject.tag == "FireBall" && id==coll.gameObject.GetComponent<FireBallId>().id) {
			rb.velocity = Vector3.zero;
			explosionSound.Stop ();
			explosionSound.Play ();
			Camera.main.GetComponent<MainCamera> ().ShakeCamera ();
			// Copied to a local so the delayed callback does not read a field of this already
			// destroyed component.
			GameObject fireI = fire;
			DOVirtual.DelayedCall (0.3f, delegate {
				GameObject.FindGameObjectWithTag ("GameController").GetComponent<MainController> ().UpdateFireCount (1);
				Instantiate (fireI, coll.transform.position, fireI.transform.rotation);
				Destroy(coll.gameObject);
			}, true);
			Destroy (gameObject);
		}
	}
}
