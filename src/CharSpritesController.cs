/*
 * Each frame, picks one of nine facing sprites from the signs of the raw horizontal and vertical
 * axes, using the idle sprite when both are zero. MainController keeps this component disabled
 * until play starts.
 */
using UnityEngine;

public class CharSpritesController : MonoBehaviour
{
	private Rigidbody2D rb;
	private SpriteRenderer rend;

	[SerializeField] private Sprite nothing;
	[SerializeField] private Sprite left;
	[SerializeField] private Sprite right;
	[SerializeField] private Sprite up;
	[SerializeField] private Sprite down;
	[SerializeField] private Sprite downL;
	[SerializeField] private Sprite downR;
	[SerializeField] private Sprite upL;
	[SerializeField] private Sprite upR;
	[SerializeField] private Sprite sleep;

	// Use this for initialization
	void Start ()
	{
		rb = GetComponentInParent<Rigidbody2D> ();
		rend = GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The branches cover each pair of signs exactly once, so any input reaches one sprite; for
		// example right plus down, (1,-1), falls through to downR.
		if (Input.GetAxisRaw ("Horizontal") > 0 && Input.GetAxisRaw ("Vertical") == 0) {
			rend.sprite=right;
		}
		else if(Input.GetAxisRaw ("Horizontal") < 0 && Input.GetAxisRaw ("Vertical") == 0) {
			rend.sprite=left;
		}
		else if(Input.GetAxisRaw ("Horizontal") == 0 && Input.GetAxisRaw ("Vertical") == 0) {
			rend.sprite=nothing;
		}
		else if(Input.GetAxisRaw ("Horizontal") == 0 && Input.GetAxisRaw ("Vertical") > 0) {
			rend.sprite=up;
		}
		else if(Input.GetAxisRaw ("Horizontal") == 0 && Input.GetAxisRaw ("Vertical") < 0) {
			rend.sprite=down;
		}
		else if(Input.GetAxisRaw ("Horizontal") > 0 && Input.GetAxisRaw ("Vertical") > 0) {
			rend.sprite=upR;
		}
		else if(Input.GetAxisRaw ("Horizontal") < 0 && Input.GetAxisRaw ("Vertical") > 0) {
			rend.sprite=upL;
		}
		else if(Input.GetAxisRaw ("Horizontal") < 0 && Input.GetAxisRaw ("Vertical") < 0) {
			rend.sprite=downL;
		}
		else if(Input.GetAxisRaw ("Horizontal") > 0 && Input.GetAxisRaw ("Vertical") < 0) {
			rend.sprite=downR;
		}
	}
}
