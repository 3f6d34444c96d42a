/*
 * Moves the player from raw axis input and tracks whether it stands in fire. While in fire the
 * overlay image fades in, and near full opacity Die saves MainController's elapsed time and loads
 * scene 1. Out of fire the overlay fades back, and a fireball hit calls Die at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharController : MonoBehaviour
{
	private Rigidbody2D rb;
	[SerializeField] private float speed=3;
	[SerializeField] private Image alphaImage;
	private bool onFire;
	private MainController controller;
	[SerializeField] private float muchWaterForPick=10;
	[SerializeField] private float timeToDie=2;

	// Use this for initialization
	void Start ()
	{
		rb = GetComponentInParent<Rigidbody2D> ();
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<MainController> ();
	}

	void LateUpdate() {
		// Normalizing keeps diagonals at the same speed: input (1,1) becomes about (0.71,0.71)
		// times speed.
		rb.velocity = new Vector3 (Input.GetAxisRaw ("Horizontal"), Input.GetAxisRaw ("Vertical"), 0).normalized * speed;
	}

	// Update is called once per frame
	void Update () {
		if (onFire) {
			// Alpha rises by deltaTime/timeToDie each frame, so with timeToDie 2 it climbs from 0
			// to 0.99 in about 1.98 seconds.
			alphaImage.color= new Color(alphaImage.color.r, alphaImage.color.g, alphaImage.color.b, alphaImage.color.a+(1/timeToDie)*Time.deltaTime);
			if (alphaImage.color.a >= 0.99f) {
				Die ();
			}
		}
		else
			if (alphaImage.color.a>0)
				alphaImage.color= new Color(alphaImage.color.r, alphaImage.color.g, alphaImage.color.b, alphaImage.color.a-(1/timeToDie)*Time.deltaTime);
	}

	void Die(){
		PlayerPrefs.SetFloat ("time", controller.Timer);
		SceneManager.LoadScene (1);
	}

	public bool OnFire{
		get{ return onFire; }
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.gameObject.tag == "Fire") {
			onFire = true;
		}
		if (coll.gameObject.tag == "FireBall") {
			Die ();
		}
	}

	void OnTriggerExit2D(Collider2D coll){
		if (coll.gameObject.tag == "Fire") {
			onFire = false;
		}
	}

	void OnTriggerStay2D(Collider2D coll){
		// Setting onFire on every physics step keeps it true after the player leaves one fire
		// while still inside another.
		if (coll.gameObject.tag == "Fire") {
			onFire = true;
		}
	}
}
