/*
 * Makes each fire spread into neighbouring cells and go out under water. Start adds this fire's
 * share to the scene light and raycasts the four neighbours to mark blocked directions. Update
 * periodically clones the fire in a random free direction and reports it to MainController. While
 * the fire is watered, Update drains its emission until the fire is destroyed, undoing its light
 * share and count.
 */
using UnityEngine;

public class FirePropagator : MonoBehaviour
{
	[SerializeField] private float timeToCheckPropage;
	[SerializeField][Range(0,100)] private float oddsToPropage;
	private float timer = 0;
	private bool isWatering=false;
	private float originalEmission;
	/// <summary>
	/// Indexed 0 right, 1 left, 2 up, 3 down, matching both InitRaycasts and the switch in Update;
	/// true means a fire or a wall already occupies that side.
	/// </summary>
	private bool[] propageOcuped;
	private ParticleSystem particles;
	[SerializeField] private float particlesLoseBySecond = 2;
	private MainController controller;
	private AudioSource fireOut;

	[SerializeField] private float intensityLightGenerated=0.13f;

	// Use this for initialization
	void Start ()
	{
		propageOcuped = new bool[4];
		particles = GetComponent<ParticleSystem> ();
		originalEmission = particles.emissionRate;
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<MainController> ();
		GameObject.Find ("Light").GetComponent<Light> ().intensity += intensityLightGenerated;
		InitRaycasts ();
		fireOut = GameObject.Find ("FireLeft").GetComponent<AudioSource> ();
	}

	void InitRaycasts(){
		// Each ray starts one scale unit off the centre and reaches 2 units further, toward the
		// neighbouring cell.
		RaycastHit2D left = Physics2D.Raycast (transform.position-Vector3.right * transform.localScale.x, Vector2.left, 2);
		RaycastHit2D right = Physics2D.Raycast (transform.position+Vector3.right * transform.localScale.x, Vector2.right, 2);
		RaycastHit2D up = Physics2D.Raycast (transform.position+Vector3.up * transform.localScale.y, Vector2.up, 2);
		RaycastHit2D down = Physics2D.Raycast (transform.position-Vector3.up * transform.localScale.y, -Vector2.up, 2);
		if (left.collider != null) {
			propageOcuped [1] = left.collider.tag == "Fire" || left.collider.tag == "Muro";
		}
		if (right.collider != null) {
			propageOcuped [0] = right.collider.tag == "Fire" || right.collider.tag == "Muro";
		}
		if (up.collider != null) {
			propageOcuped [2] = up.collider.tag == "Fire" || up.collider.tag == "Muro";
		}
		if (down.collider != null) {
			propageOcuped [3] = down.collider.tag == "Fire" || down.collider.tag == "Muro";
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonUp (0)) {
			isWatering = false;
		}

		timer += Time.deltaTime;
		if (timer > timeToCheckPropage) {
			timer = 0;
			int direction = Random.Range (0, 4);
			Vector3 newDirection = Vector3.zero;
			switch (direction) {
			case 0:
				newDirection = Vector3.right;
				break;
			case 1:
				newDirection = Vector3.left;
				break;
			case 2:
				newDirection = Vector3.up;
				break;
			case 3:
				newDirection = Vector3.down;
				break;
			}	
			// Integer Random.Range returns 0 to 99, so oddsToPropage 100 always passes and 0 never
			// does.
			if (Random.Range(0,100)<oddsToPropage && !propageOcuped[direction]) {
				propageOcuped [direction] = true;
				// The clone is placed 2 * scale.x away and copies this fire's current emission, so
				// the next line resets it to full; the clone's own Start then adds its light and
				// scans its neighbours.
				GameObject fire = Instantiate (gameObject, transform.position + newDirection * 2 * transform.localScale.x, transform.rotation);
				fire.GetComponent<ParticleSystem> ().emissionRate = originalEmission;
				controller.UpdateFireCount (1);
			}
		}

		if (isWatering) {
			// isWatering is cleared only on mouse release, so the fire keeps draining after the
			// beam moves away; emission 10 at 2 per second lasts 5 seconds.
			particles.emissionRate -= particlesLoseBySecond * Time.deltaTime;
			if (particles.emissionRate <= 0) {
				controller.UpdateFireCount (-1);
				GameObject.Find ("Light").GetComponent<Light> ().intensity -= intensityLightGenerated;
				fireOut.Stop ();
				fireOut.Play ();
				Destroy (gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (coll.gameObject.tag == "Water") {
			isWatering = true;
		}
	}
}
