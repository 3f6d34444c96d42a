/*
 * Runs a round. Awake fills the shared water, counts the hidden starting fire as one and shows the
 * menu, and the first movement input starts play. From then on, Update spawns fires and warnings
 * at intervals read from curves, drains water while Water reports spraying, refills it otherwise,
 * and keeps the fill image and fire counter current. Other scripts report fires through
 * UpdateFireCount and read Timer and WarningId.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainController : MonoBehaviour
{
	[SerializeField] private Image waterImage;
	[SerializeField] private GameObject waterPrefab;
	[SerializeField] private GameObject firePrefab;
	[SerializeField] private GameObject warningPrefab;
	[SerializeField] private Vector2 mapSize;
	/// <summary>
	/// spawnFireByTime and spawnWarningsByTime map elapsed play time to seconds between spawns;
	/// spawnWaterByTime maps time since the last spray to refill per second.
	/// </summary>
	[SerializeField] private AnimationCurve spawnWaterByTime;
	[SerializeField] private AnimationCurve spawnFireByTime;
	[SerializeField] private AnimationCurve spawnWarningsByTime;
	private float timer;
	[SerializeField] private float maxWater=100;
	[SerializeField] private float waterLostBySecond = 10;
	private float timerFire;
	private float timerWater;
	private float timerWarning;
	private int firesCount;
	[SerializeField] private Text fireText;
	private Transform targetPlayer;
	[SerializeField] private CanvasGroup gameUI;
	[SerializeField] private CanvasGroup menuUI;
	private CharSpritesController charCont;
	[SerializeField] private AudioSource menuSong;
	[SerializeField] private AudioSource gameSong;
	private bool isWatering=false;
	[SerializeField] private Text maxScoreText;
	[SerializeField] private GameObject sleepParticles;
	private GameObject fireStart;
	private int warningId=0;

	bool isStart = false;

	// Use this for initialization
	void Awake ()
	{
		StaticVariables.WaterQuantity = maxWater;
		// Starts at 1 for the scene object tagged Fire, which is deactivated below and enabled
		// when play begins.
		firesCount = 1;
		timer = 0;
		timerFire = 0;
		timerWater = 0;
		UpdateWaterFill ();
		UpdateFireCount (0);
		targetPlayer = GameObject.FindGameObjectWithTag ("Player").transform;
		maxScoreText.text = "Max score: " + ((int)PlayerPrefs.GetFloat ("timeHigh")).ToString ();	
		charCont = targetPlayer.GetComponentInChildren<CharSpritesController> ();
		charCont.enabled = false;
		fireStart = GameObject.FindGameObjectWithTag ("Fire");
		fireStart.SetActive (false);
		HideGameUI ();
	}

	public void HideGameUI(){
		gameUI.alpha = 0;
		gameUI.interactable = false;
		gameUI.blocksRaycasts = false;
	}

	public void ShowGameUI(){
		DOTween.To (() => gameUI.alpha, x => gameUI.alpha = x, 1, 1);
		gameUI.interactable = true;
		gameUI.blocksRaycasts = true;
	}

	public void HideMenuUI(){
		DOTween.To(() => menuUI.alpha, x => menuUI.alpha = x, 0, 1);
		menuUI.interactable = false;
		menuUI.blocksRaycasts = false;
	}

	public void UpdateFireCount(int number){
		firesCount += number;
		fireText.text = "FIRES LEFT: " + firesCount.ToString () + "!";
	}

	// Update is called once per frame
	void Update ()
	{
		if (isStart) {
			timer += Time.deltaTime;
			timerFire += Time.deltaTime;
			timerWater += Time.deltaTime;
			timerWarning += Time.deltaTime;
			// The interval is read from the curve at total elapsed time; if it reads 3 at 60 s, a
			// fire appears once more than 3 s have passed since the last one.
			if (timerFire > spawnFireByTime.Evaluate (timer)) {
				timerFire = 0;
				Instantiate (firePrefab, GetRandomPositionInMap (), firePrefab.transform.rotation);
				UpdateFireCount (1);
			}
			if (timerWarning > spawnWarningsByTime.Evaluate (timer)) {
				timerWarning = 0;
				Instantiate (warningPrefab, targetPlayer.position, warningPrefab.transform.rotation);
				// Incremented after Instantiate; the warning reads WarningId in its Start, which
				// runs after this Update returns, so it gets the new value.
				warningId++;
			}
			if (isWatering) {
				// Not clamped here; Water stops spraying once the amount is no longer above zero,
				// and the next refill clamps it back into 0..maxWater.
				StaticVariables.WaterQuantity -= waterLostBySecond * Time.deltaTime;
				waterImage.fillAmount = StaticVariables.WaterQuantity / maxWater;
			} else {
				// timerWater restarts on each WaterFlows call, so after every spray the refill
				// rate follows the curve from its beginning.
				StaticVariables.WaterQuantity += spawnWaterByTime.Evaluate (timerWater) * Time.deltaTime;
				StaticVariables.WaterQuantity = Mathf.Clamp (StaticVariables.WaterQuantity, 0, maxWater);
				waterImage.fillAmount = StaticVariables.WaterQuantity / maxWater;
			}
		} else {
			// This branch runs only until the first movement input, because isStart then stays
			// true.
			if(Input.GetAxis("Horizontal")!=0 || Input.GetAxis("Vertical")!=0){
				isStart = true;
				Destroy (sleepParticles);
				charCont.enabled = true;
				fireStart.SetActive (true);
				HideMenuUI ();
				ShowGameUI ();
				menuSong.Stop ();
				gameSong.Play ();
			}
		}
	}

	public void WaterFlows(){
		isWatering = true;
		timerWater = 0;
	}

	public void StopWater(){
		isWatering = false;
	}

	public void UpdateWaterFill(){
		waterImage.fillAmount = StaticVariables.WaterQuantity / maxWater;
	}

	public Vector3 GetRandomPositionInMap(){
		// Picks a uniform point in the mapSize rectangle centred on this object; with mapSize
		// (20,10) at the origin, x lies in -10..10 and y in -5..5.
		return new Vector3(Random.Range (transform.position.x - mapSize.x * 0.5f, transform.position.x + mapSize.x * 0.5f),Random.Range (transform.position.y - mapSize.y * 0.5f, transform.position.y + mapSize.y * 0.5f),0);
	}

	public float MaxWater{
		get{ return maxWater; }
	}

	public float Timer{
		get{ return timer; }
	}

	public GameObject FirePrefab{
		get{ return firePrefab; }
	}

	public int WarningId{
		get{ return warningId; }
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireCube (transform.position,mapSize); 
	}
}
