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
}
