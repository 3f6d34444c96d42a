// Stand-in for the engine's core (UnityEngine): the loaded scene, the frame loop, 2D trigger
// physics on collider bounds and the calls of the scripts' messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject> ();
		// The host's part: makes the objects of the scene with this build index.
		public static Action<int> buildScene;
		public static int scene = -1;
		internal static int? pending;
		internal static readonly List<GameObject> destroyed = new List<GameObject> ();
		static HashSet<(Collider2D self, Collider2D other)> overlaps = new HashSet<(Collider2D, Collider2D)> ();

		public static void Load (int index)
		{
			objects.Clear ();
			overlaps.Clear ();
			scene = index;
			buildScene (index);
			foreach (GameObject o in objects.ToList ())
				Awake (o);
		}

		// Takes an object built by the host out of the scene, to serve as a prefab.
		public static GameObject Prefab (GameObject o)
		{
			Remove (o);
			return o;
		}

		static void Remove (GameObject o)
		{
			objects.Remove (o);
			foreach (Transform child in o.transform.children)
				Remove (child.gameObject);
		}

		public static IEnumerable<GameObject> Live () => objects.Where (o => o.activeInHierarchy);
		internal static List<Collider2D> Colliders () => Live ().SelectMany (o => o.components.OfType<Collider2D> ()).Where (c => c.enabled).ToList ();

		internal static void Awake (GameObject o)
		{
			if (o.activeInHierarchy)
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour> ())
					Send (b, "Awake");
		}

		public static void Frame ()
		{
			List<MonoBehaviour> scripts = objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour b in scripts)
				if (!b.started && Runs (b)) {
					b.started = true;
					Send (b, "Start");
				}
			Call (scripts, "FixedUpdate");
			Physics ();
			Call (scripts, "Update");
			DG.Tweening.DOTween.Update (Time.deltaTime);
			Call (scripts, "LateUpdate");
			foreach (GameObject o in destroyed)
				Remove (o);
			destroyed.Clear ();
			Input.buttonUp = false;
			if (pending is int next) {
				pending = null;
				Load (next);
			}
		}

		static bool Runs (MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

		static void Call (List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour b in scripts)
				if (b.started && Runs (b))
					Send (b, message);
		}

		static void Physics ()
		{
			foreach (Rigidbody2D rb in Live ().SelectMany (o => o.components.OfType<Rigidbody2D> ()).ToList ())
				rb.transform.position += (Vector3)rb.velocity * Time.fixedDeltaTime;
			List<Collider2D> colliders = Colliders ();
			Dictionary<Collider2D, float[]> bounds = colliders.ToDictionary (c => c, c => c.Bounds ());
			var now = new HashSet<(Collider2D self, Collider2D other)> ();
			foreach (Collider2D a in colliders)
				foreach (Collider2D b in colliders)
					if (a != b && bounds [a] [0] < bounds [b] [2] && bounds [b] [0] < bounds [a] [2] && bounds [a] [1] < bounds [b] [3] && bounds [b] [1] < bounds [a] [3])
						now.Add ((a, b));
			foreach (var pair in now)
				Notify (pair, overlaps.Contains (pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			// A disabled, inactive or destroyed collider ends its overlaps.
			foreach (var pair in overlaps.Where (p => !now.Contains (p)))
				Notify (pair, "OnTriggerExit2D");
			overlaps = now;
		}

		// Every script on the collider's object hears of the other collider.
		static void Notify ((Collider2D self, Collider2D other) pair, string message)
		{
			if (objects.Contains (pair.self.gameObject))
				foreach (MonoBehaviour b in pair.self.gameObject.components.OfType<MonoBehaviour> ().ToList ())
					Send (b, message, pair.other);
		}

		// An exception is printed and the frame goes on.
		static void Send (MonoBehaviour b, string message, params object[] args)
		{
			try {
				b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine (b.GetType ().Name + "." + message + ": " + e.InnerException.Message);
			}
		}
	}
}
