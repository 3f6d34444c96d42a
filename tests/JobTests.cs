// The jobs of the game through the start's scenes, typed commands and the stand-in engine's frames.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The engine, input, tweens and random generator are static and shared, which is why the assembly
/// attribute runs these tests one at a time.
/// </summary>
public class JobTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own temporary prefs file and
	/// a fresh seed-7 launch.
	/// </summary>
	readonly string prefs = Path.GetTempFileName ();

	public JobTests () { Game.New (7, prefs); }

	/// <summary>
	/// Runs the lines in order and returns the last non-null answer, normally the status after the
	/// final wait or click.
	/// </summary>
	static string Play (params string[] lines) => lines.Select (Game.Run).LastOrDefault (s => s != null);
	static Vector3 At (string name) => GameObject.Find (name).transform.position;
	static MainController Controller => Game.Get<MainController> ("GameController");
	static List<GameObject> Named (string name) => Engine.Live ().Where (o => o.name == name).ToList ();
	/// <summary>
	/// A single key makes the curve flat, so it gives these seconds at any time.
	/// </summary>
	static AnimationCurve Every (float seconds) => new AnimationCurve (new Vector2 (0, seconds));
	/// <summary>
	/// 100 seconds is longer than any test runs, so that fire never tries to spread.
	/// </summary>
	static void NoSpread (string fire = "Fire") => Game.Set (Game.Get<FirePropagator> (fire), "timeToCheckPropage", 100f);
	/// <summary>
	/// The first move leaves the menu; the player then stands still 0.2 s to the right of the
	/// start.
	/// </summary>
	static string Start () => Play ("move 1 0", "wait 0.1", "move 0 0", "wait 0.2");
	static void BurnToDeath () => Play ("move -1 0", "wait 1.2", "move 0 0", "wait 2");

	[Fact]
	public void MenuShowsUntilTheFirstMove ()
	{
		// Aiming, pressing and releasing on the menu do not start the game.
		Assert.Matches ("Max score: 0 .* menu 1.00 game 0.00 .* fires 0 .* playing MenuMusic$", Play ("aim 700 300", "press", "wait 0.5", "release", "wait 0.1"));
		Assert.Matches ("menu 0.[4-6]", Play ("move 1 0", "wait 0.5"));
		Assert.Matches ("FIRES LEFT: 1! \\| menu 0.00 game 1.00 .* fires 1 .* playing GameMusic$", Play ("wait 0.6"));
		Assert.Null (GameObject.Find ("Sleep"));
		// 25 + 30 frames of 0.02 s since the first move make 1.1 s.
		Assert.InRange (Controller.Timer, 1.05f, 1.15f);
	}

	[Fact]
	public void DiagonalIsNoFasterAndTheCameraLags ()
	{
		Play ("move 1 0", "wait 1");
		float straight = At ("Player").x;
		// 50 frames of moving right reach almost 3 units.
		Assert.InRange (straight, 2.9f, 3f);
		Assert.InRange (straight - At ("MainCamera").x, 0.25f, 0.4f);
		Assert.Contains ("player 3.00 0.00 nothing order 0 | camera 3.00", Play ("move 0 0", "wait 0.2"));
		Game.New (7, prefs);
		Play ("move 1 1", "wait 1");
		Assert.Equal (At ("Player").x, At ("Player").y, 3);
		// Diagonal input gives equal x and y, but the distance matches the straight walk, so the
		// speed is not larger.
		Assert.Equal (straight, At ("Player").magnitude, 3);
	}

	[Fact]
	public void EachAxisSignShowsItsSprite ()
	{
		Assert.Contains ("sleep", Game.Status ());
		// Each entry is "H V sprite"; 0.06 s is three frames.
		foreach (string sprite in "1 0 right,-1 0 left,0 1 up,0 -1 down,1 1 upR,-1 1 upL,-1 -1 downL,1 -1 downR,0 0 nothing".Split (','))
			Assert.Contains (sprite.Split (' ') [2] + " order", Play ("move " + sprite, "wait 0.06"));
	}

	[Fact]
	public void StandingInFireBurnsToDeathAndOutOfItTheBurnFalls ()
	{
		// The asserted values climb 0.25 every 0.5 s in the fire and fall 0.25 every 0.5 s out of
		// it.
		Assert.Contains ("burn 0.16", Play ("move -1 0", "wait 1.2", "move 0 0"));
		Assert.Contains ("burn 0.41", Play ("wait 0.5"));
		Assert.Contains ("burn 0.50", Play ("move 1 0", "wait 0.5", "move 0 0"));
		Assert.Contains ("burn 0.25", Play ("wait 0.5"));
		Assert.Contains ("burn -0.01", Play ("wait 1"));
		Game.New (7, prefs);
		// 2.9 s after the first move the player has died and scene 1 is loaded.
		Assert.StartsWith ("scene 1", Play ("move -1 0", "wait 1.2", "move 0 0", "wait 1.7"));
		Assert.InRange (PlayerPrefs.GetFloat ("time"), 2.5f, 3f);
	}

	[Fact]
	public void GameOverShowsTheTimeAndKeepsTheBest ()
	{
		BurnToDeath ();
		Assert.Contains ("You survived 2 seconds", Play ("wait 0.1"));
		Assert.Contains ("Max score: 2", Play ("click"));
		Game.New (8, prefs);
		Assert.Contains ("Max score: 2", Game.Status ());
		// Written straight to the file, so the next game over must keep 100 over the new, shorter
		// time.
		PlayerPrefs.SetFloat ("timeHigh", 100);
		BurnToDeath ();
		Assert.Contains ("Max score: 100", Play ("click"));
	}

	[Fact]
	public void EasterEggMusicAndWalkingBehind ()
	{
		// A value that is neither 1 nor 5 leaves, so the switch to 1 and back to 5 is visible.
		GameObject.Find ("Player").GetComponent<SpriteRenderer> ().sortingOrder = 5;
		// About 3.6 units up, inside the EasterEgg box (y 3 to 5).
		Assert.EndsWith ("playing EasterEgg", Play ("move 0 1", "wait 1.2"));
		Assert.Contains ("order 1", Play ("move 0 -1", "wait 2.5"));
		Assert.Contains ("order 5", Play ("move 0 1", "wait 1"));
		// A copy below the scene's WalkBehind must change the order just like the original does.
		Object.Instantiate (GameObject.Find ("WalkBehind"), new Vector3 (0, -5.5f, 0), Quaternion.identity);
		Assert.Contains ("order 1", Play ("move 0 -1", "wait 1.9"));
		Assert.Contains ("order 5", Play ("wait 1"));
	}

	[Fact]
	public void SprayReachesTheCursorDrainsAndRefills ()
	{
		Start ();
		Vector3 p = At ("Player");
		foreach (var (x, y) in new[] { (600, 300), (150, 300), (400, 500), (400, 100), (550, 450) }) {
			Play ($"aim {x} {y}", "press", "wait 0.04");
			// The camera has settled on the player, so each 50 pixels from the screen centre is
			// one unit from p: (600, 300) is 4 units right.
			Vector3 cursor = p + new Vector3 ((x - 400) / 50f, (y - 300) / 50f, 0);
			// The stream's position is half-way to the cursor, so doubling its offset from p lands
			// on the cursor.
			Assert.Equal (0, Vector3.Distance (p + (At ("Stream") - p) * 2, cursor), 3);
			Assert.Equal (Vector3.Distance (p, cursor), GameObject.Find ("Stream").transform.localScale.x, 3);
		}
		// Five 0.04 s sprays make 0.2 s at 20 a second out of 100, so 4 is lost: 0.96.
		Assert.Contains ("water 0.96 spraying", Game.Status ());
		// A further 0.5 s brings the loss to 14 in 0.7 s: 0.86.
		Assert.Contains ("water 0.86 burn", Play ("wait 0.5", "release", "wait 0.02"));
		Assert.Contains ("water 0.97 burn", Play ("wait 1"));
		Assert.Contains ("water 1.00 burn", Play ("wait 3"));
	}

	[Fact]
	public void NoSprayWithoutWaterOrInFire ()
	{
		Start ();
		// Spraying drains 200 a second and nothing refills it.
		Game.Set (Controller, "waterLostBySecond", 200f, "spawnWaterByTime", Every (0));
		Assert.Matches ("water -?0.0[0-9] burn", Play ("aim 600 300", "press", "wait 1"));
		Game.New (7, prefs);
		// Standing in the fire, pressing leaves the tank full.
		Assert.Contains ("water 1.00 burn", Play ("move -1 0", "wait 1.2", "move 0 0", "aim 0 300", "press", "wait 0.1"));
	}

	[Fact]
	public void WaterPutsOutOnlyTheFireItTouches ()
	{
		Start ();
		NoSpread ();
		ParticleSystem fire = Game.Get<ParticleSystem> ("Fire");
		Play ("aim 700 300", "press", "wait 1", "aim 380 550", "wait 1", "release", "aim 200 300", "press", "wait 1", "release", "wait 1");
		// The fire's emission drops from 4 to 2.
		Assert.Equal (2, fire.emissionRate, 1);
		// With no fires the light is back at 0.20.
		Assert.Matches ("FIRES LEFT: 0! .* fires 0 light 0.20 \\| playing GameMusic FireLeft$", Play ("press", "wait 1.1"));
	}

	[Fact]
	public void FireSpreadsIntoAFreeNeighbourCell ()
	{
		Start ();
		Game.Set (Game.Get<FirePropagator> ("Fire"), "timeToCheckPropage", 0.5f, "oddsToPropage", 100f);
		// 0.2 plus 0.13 for each of the 2 fires gives 0.46.
		Assert.Matches ("FIRES LEFT: 2! .* fires 2 light 0.46", Play ("wait 0.6"));
		Assert.Equal (2, Vector3.Distance (Named ("Fire") [0].transform.position, Named ("Fire") [1].transform.position), 3);
		Assert.Equal (4, Named ("Fire") [1].GetComponent<ParticleSystem> ().emissionRate);
	}

	[Fact]
	public void NoSpreadIntoAWallOrATakenSide ()
	{
		Start ();
		Game.Set (Game.Get<CharController> ("Player"), "timeToDie", 100f);
		GameObject corner = Object.Instantiate (Controller.FirePrefab, new Vector3 (-8, 4, 0), Quaternion.identity);
		NoSpread (Object.Instantiate (Controller.FirePrefab, new Vector3 (-6, 4, 0), Quaternion.identity).name = "Taken");
		Game.Set (corner.GetComponent<FirePropagator> (), "timeToCheckPropage", 0.05f, "oddsToPropage", 100f);
		Play ("wait 2");
		int Cell (float x, float y) => Named ("Fire").Count (f => Vector3.Distance (f.transform.position, new Vector3 (x, y, 0)) < 0.1f);
		Assert.Equal (1, Cell (-8, 2));
		// (-6, 4) is taken, while (-10, 4) and (-8, 6) lie in the walls, so (-8, 2) is the only
		// free neighbour.
		Assert.Equal (0, Cell (-6, 4) + Cell (-10, 4) + Cell (-8, 6));
	}

	[Fact]
	public void FiresAppearAtTheCurvesIntervals ()
	{
		Game.Set (Controller, "spawnFireByTime", Every (1));
		Game.Set (Controller.FirePrefab.GetComponent<FirePropagator> (), "timeToCheckPropage", 100f);
		Start ();
		NoSpread ();
		// 0.3 s of Start plus 2.8 s makes 3.1 s, time for three fires at one a second besides the
		// first.
		Assert.Contains ("FIRES LEFT: 4!", Play ("wait 2.8"));
		// Inside half the 16 by 10 map size.
		Assert.Equal (4, Named ("Fire").Count (f => System.Math.Abs (f.transform.position.x) <= 8 && System.Math.Abs (f.transform.position.y) <= 5));
	}

	[Fact]
	public void WarningDropsAFireballThatBecomesAFire ()
	{
		Game.Set (Controller, "spawnWarningsByTime", Every (2));
		Play ("move 1 0", "wait 1", "move 0 0", "wait 1.1");
		Vector3 mark = At ("Warning");
		// The warning marks the player's x.
		Assert.Equal (At ("Player").x, mark.x, 3);
		Game.Set (Controller, "spawnWarningsByTime", Every (100), "spawnFireByTime", Every (100));
		NoSpread ();
		Play ("move -1 0", "wait 0.5", "move 0 0", "wait 1");
		Assert.True (At ("FireBall").y > mark.y + 1);
		string hit = Play ("wait 0.9");
		Assert.Matches ("FIRES LEFT: 1! .* playing GameMusic Explosion$", hit);
		// Fails when the camera shows the same coordinates as a still player with the sprite
		// "nothing".
		Assert.DoesNotMatch ("player (.*) nothing order 0 \\| camera \\1 ", hit);
		Assert.Null (GameObject.Find ("Warning"));
		Assert.Contains ("FIRES LEFT: 2!", Play ("wait 0.3"));
		Assert.Null (GameObject.Find ("FireBall"));
		// The new fire lands on the mark's x.
		Assert.Equal (mark.x, Named ("Fire") [1].transform.position.x, 3);
	}

	[Fact]
	public void FireballPassesOverOtherWarningsAndKills ()
	{
		Game.Set (Controller, "spawnWarningsByTime", Every (1));
		Play ("move 0 -1", "wait 1.1", "move 0 1", "wait 1");
		Game.Set (Controller, "spawnWarningsByTime", Every (100));
		Play ("move 1 0", "wait 1.2");
		Assert.Equal (2, Named ("Warning").Count);
		Play ("wait 0.2");
		Assert.Single (Named ("Warning"));
		Game.New (7, prefs);
		Game.Set (Controller, "spawnWarningsByTime", Every (1));
		// With a warning every second, a player who stands still dies.
		Assert.StartsWith ("scene 1", Play ("move 1 0", "wait 0.1", "move 0 0", "wait 3.5"));
	}
}
