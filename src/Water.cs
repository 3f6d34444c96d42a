/*
 * Aims the spray at the cursor. While the left button is held, water remains and the player is not
 * in fire, it plays the particles, stretches the trigger collider to the cursor and tells
 * MainController that water is flowing; otherwise it stops all three.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
	private BoxCollider2D coll;
	private ParticleSystem partSystem;
	private ParticleSystem.VelocityOverLifetimeModule velocity;
	private MainController controller;
	private Rigidbody2D rb;
	[SerializeField] private float minOrtoSize=2;
	[SerializeField] private float maxOrtoSize=12;
	private CharController charController;
	private float previousOrtoSize;

	// Use this for initialization
	void Start ()
	{
		coll = GetComponentInChildren<BoxCollider2D> ();
		rb = GetComponentInParent<Rigidbody2D> ();
		coll.enabled = false;
		partSystem = GetComponent<ParticleSystem> ();
		partSystem.Stop ();
		velocity = partSystem.velocityOverLifetime;
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<MainController> ();
		charController = transform.parent.GetComponentInChildren<CharController> ();
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		mousePos = new Vector3(mousePos.x, mousePos.y, 0);
		// LookAt turns the local z axis toward the cursor, and the collider offset below is set
		// along that axis.
		transform.LookAt (mousePos);
		if (Input.GetMouseButton (0) && StaticVariables.WaterQuantity > 0 && !charController.OnFire) {
			controller.WaterFlows ();
			partSystem.Play ();
			float distance = Vector3.Distance (mousePos, transform.position);
			// The collider sits halfway along z and its x scale equals the distance; with the
			// cursor 6 units away it is centred at z 3 with x scale 6, and the particles get a z
			// velocity multiplier of 6.
			coll.transform.localPosition = new Vector3 (coll.transform.localPosition.x, coll.transform.localPosition.y, distance * 0.5f);
			coll.transform.localScale = new Vector3 (distance, 1, 1);
			velocity.zMultiplier = distance;
			coll.enabled = true;
		} else {
			controller.StopWater ();
			partSystem.Stop ();
			coll.enabled = false;
		}
	}
}
