// The jobs of the game through the start's scenes, typed commands and the stand-in engine's frames.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests
{
	readonly string prefs = Path.GetTempFileName ();

	public JobTests () { Game.New (7, prefs); }

	static string Play (params string[] lines) => lines.Select (Game.Run).LastOrDefault (s => s != null);
	static Vector3 At (string name) => GameObject.Find (name).transform.position;
	static MainController Controller => Game.Get<MainController> ("GameController");
	static string FireText => Game.Get<Text> ("FireText").text;
	static float Burn => Game.Get<Image> ("Burn").color.a;
	static bool Playing (string name) => Game.Get<AudioSource> (name).isPlaying;
	static bool Spraying => Game.Get<ParticleSystem> ("Water").isPlaying;
	static List<GameObject> Tagged (string tag) => Engine.objects.Where (o => o.activeInHierarchy && o.tag == tag).ToList ();
	static AnimationCurve Every (float seconds) => new AnimationCurve (new Vector2 (0, seconds));
	static void Start () => Play ("move 1 0", "wait 0.1", "move 0 0", "wait 0.2");
	static void BurnToDeath () => Play ("move -1 0", "wait 1.2", "move 0 0", "wait 2");

	[Fact]
	public void MenuShowsUntilTheFirstMove ()
	{
		Play ("aim 700 300", "press", "wait 0.5", "release");
		Assert.Equal ("Max score: 0", Game.Get<Text> ("MaxScore").text);
		Assert.Equal (0, Game.Get<CanvasGroup> ("GameUI").alpha);
		Assert.True (Playing ("MenuMusic"));
		Assert.Null (GameObject.Find ("Fire"));
		Play ("move 1 0", "wait 0.5");
		Assert.InRange (Game.Get<CanvasGroup> ("MenuUI").alpha, 0.4f, 0.6f);
		Play ("wait 0.6");
		Assert.Equal (0, Game.Get<CanvasGroup> ("MenuUI").alpha);
		Assert.Equal (1, Game.Get<CanvasGroup> ("GameUI").alpha);
		Assert.False (Playing ("MenuMusic"));
		Assert.True (Playing ("GameMusic"));
		Assert.Null (GameObject.Find ("Sleep"));
		Assert.NotNull (GameObject.Find ("Fire"));
		Assert.Equal ("FIRES LEFT: 1!", FireText);
		Assert.InRange (Controller.Timer, 1.05f, 1.15f);
	}

	[Fact]
	public void DiagonalIsNoFasterAndTheCameraLags ()
	{
		Play ("move 1 0", "wait 1");
		float straight = At ("Player").x;
		Assert.InRange (straight, 2.9f, 3f);
		Assert.InRange (straight - At ("MainCamera").x, 0.25f, 0.4f);
		Play ("move 0 0", "wait 0.2");
		Assert.Equal (At ("Player").x, At ("MainCamera").x, 3);
		Game.New (7, prefs);
		Play ("move 1 1", "wait 1");
		Assert.Equal (At ("Player").x, At ("Player").y, 3);
		Assert.Equal (straight, At ("Player").magnitude, 3);
	}

	[Fact]
	public void EachAxisSignShowsItsSprite ()
	{
		Assert.Contains ("sleep", Game.Status ());
		foreach (var (h, v, sprite) in new[] { (1, 0, "right"), (-1, 0, "left"), (0, 1, "up"), (0, -1, "down"), (1, 1, "upR"),
			(-1, 1, "upL"), (-1, -1, "downL"), (1, -1, "downR"), (0, 0, "nothing") }) {
			Play ($"move {h} {v}", "wait 0.06");
			Assert.Equal (sprite, GameObject.Find ("Player").GetComponent<SpriteRenderer> ().sprite.name);
		}
	}

	[Fact]
	public void StandingInFireBurnsToDeath ()
	{
		Play ("move -1 0", "wait 1.2", "move 0 0");
		float burn = Burn;
		Play ("wait 0.5");
		Assert.Equal (burn + 0.25f, Burn, 2);
		Assert.StartsWith ("scene 1", Play ("wait 1.2"));
		Assert.InRange (PlayerPrefs.GetFloat ("time"), 2.5f, 3f);
	}

	[Fact]
	public void BurnFallsOutOfFire ()
	{
		Play ("move -1 0", "wait 1.4", "move 1 0", "wait 0.6", "move 0 0");
		float burn = Burn;
		Play ("wait 0.4");
		Assert.Equal (burn - 0.2f, Burn, 2);
		Play ("wait 1");
		Assert.InRange (Burn, -0.011f, 0);
	}

	[Fact]
	public void GameOverShowsTheTimeAndKeepsTheBest ()
	{
		BurnToDeath ();
		Assert.Contains ("You survived 2 seconds", Play ("wait 0.1"));
		Assert.Equal (PlayerPrefs.GetFloat ("time"), PlayerPrefs.GetFloat ("timeHigh"));
		Assert.Contains ("Max score: 2", Play ("click"));
		Game.New (8, prefs);
		Assert.Contains ("Max score: 2", Game.Status ());
	}

	[Fact]
	public void AWorseRunKeepsTheBest ()
	{
		PlayerPrefs.SetFloat ("timeHigh", 100);
		BurnToDeath ();
		Assert.Contains ("You survived 2 seconds", Play ("wait 0.1"));
		Assert.Equal (100, PlayerPrefs.GetFloat ("timeHigh"));
	}

	[Fact]
	public void EasterEggMusicAndWalkingBehind ()
	{
		GameObject.Find ("Player").GetComponent<SpriteRenderer> ().sortingOrder = 5;
		Assert.EndsWith ("playing EasterEgg", Play ("move 0 1", "wait 1.2"));
		Play ("move 0 -1", "wait 2.5");
		Assert.Equal (1, GameObject.Find ("Player").GetComponent<SpriteRenderer> ().sortingOrder);
		Play ("move 0 1", "wait 1");
		Assert.Equal (5, GameObject.Find ("Player").GetComponent<SpriteRenderer> ().sortingOrder);
	}
}
