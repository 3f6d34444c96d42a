// The start: the host program that does the engine's part. It builds the game scene (0), the game
// over scene (1) and the prefabs in code, runs the frames, takes typed commands and prints what the
// screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// Prints the status once before any input, then runs one command per line until standard input
	/// ends; commands that answer null (blank, move, aim, press, release) print nothing.
	/// </summary>
	public static void Main ()
	{
		New (Environment.TickCount, "prefs.txt");
		Console.WriteLine (Status ());
		for (string line; (line = Console.ReadLine ()) != null;) {
			string output = Run (line);
			if (output != null)
				Console.WriteLine (output);
		}
	}

	// A fresh launch: no input held, no tweens running, scene 0 loaded.
	public static void New (int seed, string prefsPath)
	{
		// The status line's interpolated numbers use the current culture, so setting the invariant
		// culture keeps them as "0.50" with a dot on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A fixed seed makes every Random.Range draw repeat; the tests rely on seed 7.
		UnityEngine.Random.InitState (seed);
		PlayerPrefs.path = prefsPath;
		// Input is static and outlives earlier runs, so a new launch clears what the last one
		// held.
		Input.horizontal = Input.vertical = 0;
		Input.button = Input.buttonUp = false;
		// Screen centre: ScreenToWorldPoint maps (400, 300) to the camera's own x and y, so the
		// aim starts on the camera.
		Input.mousePosition = new Vector3 (400, 300, 0);
		// Tweens survive Engine.Load, so without this a tween or delayed call from the previous
		// run would still step in the new scene.
		DG.Tweening.DOTween.KillAll ();
		// Load calls buildScene, so it has to be set first.
		Engine.buildScene = Build;
		Engine.Load (0);
	}

	// One typed command; wait and click answer with the status line.
	public static string Run (string line)
	{
		// Repeated spaces give no empty words, and a blank line gives no words at all, which the
		// switch treats as "".
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			// A missing argument throws IndexOutOfRangeException and a bad number throws
			// FormatException; the filter at the end sends both, and any unknown word, to the
			// usage line.
			switch (w.Length == 0 ? "" : w [0]) {
			case "":
				return null;
			case "move":
				Input.horizontal = Number (w [1]);
				Input.vertical = Number (w [2]);
				return null;
			case "aim":
				Input.mousePosition = new Vector3 (Number (w [1]), Number (w [2]), 0);
				return null;
			case "press":
				Input.button = true;
				return null;
			case "release":
				Input.button = false;
				// Engine.Frame clears buttonUp at the end of every frame, so only the first frame
				// of the next wait sees the release.
				Input.buttonUp = true;
				return null;
			case "wait":
				// Frames = seconds / 0.02, rounded: "wait 1.2" runs 60 frames, and "wait 0.01"
				// gives exactly 0.5, which rounds to even 0, so no frame runs but the status still
				// prints.
				for (int i = (int)Math.Round (Number (w [1]) / Time.deltaTime); i > 0; i--)
					Engine.Frame ();
				return Status ();
			case "click":
				// Only scene 1 builds a GameOver object, so in scene 0 this is null.
				GameOverController gameOver = Get<GameOverController> ("GameOver");
				if (gameOver == null)
					return "no button to click here";
				gameOver.OnRestartClick ();
				// One frame lets anything the click queues for the frame's end, such as a destroy
				// or a scene load, take effect before the status is read.
				Engine.Frame ();
				return Status ();
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { }
		return "unknown command: " + line + " (move H V, aim X Y, press, release, wait SECONDS, click)";
	}

	static float Number (string text) => float.Parse (text, CultureInfo.InvariantCulture);

	/// <summary>
	/// Null when no live object has that name or it lacks a T; with duplicate names only the first
	/// live one is used.
	/// </summary>
	public static T Get<T> (string name) where T : class => GameObject.Find (name)?.GetComponent<T> ();

	/// <summary>
	/// GetComponent gives the first match, so an object with two T components counts once; prefabs
	/// taken out by Engine.Prefab are not live and never count.
	/// </summary>
	static IEnumerable<T> All<T> () where T : class => Engine.Live ().Select (o => o.GetComponent<T> ()).Where (c => c != null);

	/// <summary>
	/// Parts are joined by " | ": the scene, every live Text in object order, the player block, and
	/// the names of playing sources.
	/// </summary>
	public static string Status ()
	{
		var parts = new List<string> { "scene " + Engine.scene };
		parts.AddRange (All<Text> ().Select (t => t.text));
		GameObject player = GameObject.Find ("Player");
		// Scene 1 has no Player and no camera, so the block is skipped there; Camera.main would be
		// null.
		if (player != null) {
			// The aim is relative to the camera: with the camera at (3, 0), mouse (700, 300) gives
			// (3 + 300/50, 0) = (9, 0).
			Vector3 p = player.transform.position, c = Camera.main.transform.position, aim = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			SpriteRenderer look = player.GetComponent<SpriteRenderer> ();
			parts.Add ($"menu {Get<CanvasGroup> ("MenuUI").alpha:0.00} game {Get<CanvasGroup> ("GameUI").alpha:0.00}");
			parts.Add ($"water {Get<Image> ("WaterBar").fillAmount:0.00}{(Get<ParticleSystem> ("Water").isPlaying ? " spraying" : "")} burn {Get<Image> ("Burn").color.a:0.00}");
			parts.Add ($"player {p.x:0.00} {p.y:0.00} {look.sprite.name} order {look.sortingOrder}");
			parts.Add ($"camera {c.x:0.00} {c.y:0.00} aim {aim.x:0.00} {aim.y:0.00}");
			// Each live FirePropagator counts as one fire.
			parts.Add ($"fires {All<FirePropagator> ().Count ()} light {Get<Light> ("Light").intensity:0.00}");
		}
		parts.Add ("playing " + string.Join (" ", All<AudioSource> ().Where (a => a.isPlaying).Select (a => a.gameObject.name)));
		return string.Join (" | ", parts);
	}

	// Fills fields as the engine does from scene data: name, value, name, value...
	public static T Set<T> (T target, params object[] fieldsAndValues)
	{
		// Names and values must come in pairs, and each value must already be the field's exact
		// type: reflection will not turn a double into a float, hence the f suffixes at the call
		// sites.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
			target.GetType ().GetField ((string)fieldsAndValues [i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (target, fieldsAndValues [i + 1]);
		return target;
	}

	/// <summary>
	/// The GameObject constructor already adds the object to the loaded scene; x and y are local to
	/// the parent when one is given.
	/// </summary>
	static GameObject Make (string name, float x = 0, float y = 0, string tag = "Untagged", Transform parent = null)
	{
		GameObject o = new GameObject (name) { tag = tag };
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3 (x, y, 0);
		return o;
	}

	static T Add<T> (string name, float x = 0, float y = 0) where T : Component, new () => Make (name, x, y).AddComponent<T> ();

	static GameObject Box (GameObject o, float width, float height)
	{
		o.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
		return o;
	}

	// A little smaller than its 2-unit cell, so the spread rays start outside it.
	static GameObject Fire (float x, float y)
	{
		GameObject fire = Box (Make ("Fire", x, y, "Fire"), 1.8f, 1.8f);
		fire.AddComponent<ParticleSystem> ().emissionRate = 4;
		// Field names as the script declares them.
		Set (fire.AddComponent<FirePropagator> (), "timeToCheckPropage", 2f, "oddsToPropage", 60f, "particlesLoseBySecond", 2f, "intensityLightGenerated", 0.13f);
		return fire;
	}

	/// <summary>
	/// Scene 1 holds only the game over controller and its score text; everything else belongs to
	/// scene 0.
	/// </summary>
	static void Build (int scene)
	{
		if (scene == 1) {
			Set (Add<GameOverController> ("GameOver"), "textScore", Add<Text> ("Score"));
			return;
		}
		// The prefabs are built first and then taken out of the scene, so they run no messages and
		// collide with nothing, but Instantiate can still copy them.
		GameObject fire = Engine.Prefab (Fire (0, 0));
		GameObject fireBall = Engine.Prefab (Box (Make ("FireBall", 0, 0, "FireBall"), 0.5f, 0.5f));
		fireBall.AddComponent<FireBallId> ();
		fireBall.AddComponent<Rigidbody2D> ();
		GameObject warning = Engine.Prefab (Box (Make ("Warning"), 1, 1));
		// The warning prefab keeps references to the other two prefabs, not copies of them.
		Set (warning.AddComponent<WarningScript> (), "fireBallPrefab", fireBall, "fire", fire, "delayTime", 1.5f, "positionFireBall", 6f, "speed", 6f);

		AudioSource menuMusic = Add<AudioSource> ("MenuMusic"), gameMusic = Add<AudioSource> ("GameMusic");
		menuMusic.Play ();
		CanvasGroup menuUI = Add<CanvasGroup> ("MenuUI"), gameUI = Add<CanvasGroup> ("GameUI");
		Text maxScore = Add<Text> ("MaxScore"), fireText = Add<Text> ("FireText");
		Image water = Add<Image> ("WaterBar"), burn = Add<Image> ("Burn");
		// Red and fully transparent, so the burn readout starts at 0.
		burn.color = new Color (1, 0, 0, 0);
		GameObject sleep = Make ("Sleep");
		sleep.AddComponent<ParticleSystem> ().Play ();
		// Curves are linear between keys here: spawnFireByTime at 60 gives 6 + (2 - 6) * 60 / 120
		// = 4. The tag is set on the object once Set has returned the component.
		Set (Add<MainController> ("GameController"), "waterImage", water, "firePrefab", fire, "warningPrefab", warning, "mapSize", new Vector2 (16, 10),
			"spawnWaterByTime", new AnimationCurve (new Vector2 (0, 0), new Vector2 (1, 20), new Vector2 (3, 50)),
			"spawnFireByTime", new AnimationCurve (new Vector2 (0, 6), new Vector2 (120, 2)), "spawnWarningsByTime", new AnimationCurve (new Vector2 (0, 5), new Vector2 (120, 1.5f)),
			"maxWater", 100f, "waterLostBySecond", 20f, "fireText", fireText, "gameUI", gameUI, "menuUI", menuUI,
			"menuSong", menuMusic, "gameSong", gameMusic, "maxScoreText", maxScore, "sleepParticles", sleep).gameObject.tag = "GameController";

		// The Rigidbody2D lets Engine's physics step move the player by its velocity.
		GameObject player = Box (Make ("Player", 0, 0, "Player"), 1, 1);
		player.AddComponent<Rigidbody2D> ();
		SpriteRenderer look = player.AddComponent<SpriteRenderer> ();
		Set (player.AddComponent<CharController> (), "speed", 3f, "alphaImage", burn, "timeToDie", 2f);
		CharSpritesController sprites = player.AddComponent<CharSpritesController> ();
		// Blank sprites named after their fields; the last, sleep, shows on the menu.
		foreach (string n in new[] { "nothing", "left", "right", "up", "down", "downL", "downR", "upL", "upR", "sleep" })
			Set (sprites, n, look.sprite = new Sprite { name = n });
		// A child of the player, so it moves with it.
		GameObject hose = Make ("Water", 0, 0, "Untagged", player.transform);
		hose.AddComponent<ParticleSystem> ();
		hose.AddComponent<Water> ();
		// Water places the stream along local z and scales it along local x.
		Box (Make ("Stream", 0, 0, "Water", hose.transform), 1, 1).transform.localRotation = Quaternion.Euler (0, -90, 0);

		// One fire at the start, two 2-unit cells left of the player.
		Fire (-4, 0);
		// The light's level with no fire counted; the tests read it back as 0.20.
		Add<Light> ("Light").intensity = 0.2f;
		Add<AudioSource> ("FireLeft");
		Add<AudioSource> ("Explosion");
		// Camera.main looks up this tag, and Status needs Camera.main.
		GameObject camera = Make ("MainCamera", 0, 0, "MainCamera");
		camera.transform.localPosition = new Vector3 (0, 0, -10);
		camera.AddComponent<Camera> ();
		Set (camera.AddComponent<MainCamera> (), "target", player.transform, "lag", 0.1f);
		foreach (float side in new[] { -1f, 1f }) {
			// Walls 1 unit thick at x ±9 and y ±6, leaving open ground from -8.5 to 8.5 across and
			// -5.5 to 5.5 up; the 13-unit and 19-unit lengths close the corners.
			Box (Make ("Muro", 9 * side, 0, "Muro"), 1, 13);
			Box (Make ("Muro", 0, 6 * side, "Muro"), 19, 1);
		}
		// Its box spans y 3 to 5, straight above the start.
		GameObject egg = Box (Make ("EasterEgg", 0, 4), 2, 2);
		egg.AddComponent<AudioSource> ();
		Set (egg.AddComponent<GreysEasterEgg> (), "otherMusic", gameMusic);
		// Its box spans y -5 to -3, straight below the start.
		Box (Make ("WalkBehind", 0, -4), 2, 2).AddComponent<Sprite_Behind> ();
	}
}
