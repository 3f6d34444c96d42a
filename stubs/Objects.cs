// Stand-in for the engine's objects and components (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement): plain data that the scripts read and write, run by Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies the object with its children; scripts keep only public and [SerializeField] fields.
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			int count = Engine.objects.Count;
			GameObject clone = Copy (original, null);
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			foreach (GameObject o in Engine.objects.Skip (count).ToList ())
				Engine.Awake (o);
			return clone;
		}

		static GameObject Copy (GameObject original, Transform parent)
		{
			GameObject clone = new GameObject (original.name) { tag = original.tag };
			clone.SetActive (original.activeSelf);
			clone.transform.parent = parent;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localRotation = original.transform.localRotation;
			clone.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Skip (1)) {
				Component copy;
				if (c is MonoBehaviour) {
					copy = (Component)Activator.CreateInstance (c.GetType ());
					for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (f.IsPublic || f.IsDefined (typeof (SerializeField)))
								f.SetValue (copy, f.GetValue (c));
				} else
					copy = (Component)c.MemberwiseClone ();
				copy.gameObject = clone;
				clone.components.Add (copy);
			}
			foreach (Transform child in original.transform.children)
				Copy (child.gameObject, clone.transform);
			return clone;
		}

		// Takes effect at the end of the frame.
		public static void Destroy (GameObject obj) { Engine.destroyed.Add (obj); }
	}

	// A new one joins the loaded scene.
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		/// <summary>
		/// Only sets the flag: unlike Unity, activating an object sends no OnEnable, and an object
		/// first activated here never receives Awake.
		/// </summary>
		public void SetActive (bool value) { active = value; }
		/// <summary>
		/// Matches the whole name only, whereas Unity's Find also takes a "/" path through parents.
		/// </summary>
		public static GameObject Find (string name) => Engine.Live ().FirstOrDefault (o => o.name == name);
		public static GameObject FindGameObjectWithTag (string tag) => Engine.Live ().FirstOrDefault (o => o.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T GetComponentInParent<T> () where T : class => GetComponent<T> () ?? transform.parent?.GetComponentInParent<T> ();
		public T GetComponentInChildren<T> () where T : class => GetComponent<T> () ??
			transform.children.Where (c => c.gameObject.activeInHierarchy).Select (c => c.GetComponentInChildren<T> ()).FirstOrDefault (c => c != null);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 localPosition, localScale = new Vector3 (1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		// Setting it keeps the local values.
		public Transform parent {
			get => parentTransform;
			// Unlike Unity's parent setter, which keeps the world position, this one keeps the
			// local values, so the world position can change.
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public Vector3 position {
			get => parent == null ? localPosition : parent.TransformPoint (localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint (value);
		}

		public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

		internal Vector3 TransformPoint (Vector3 point)
		{
			point = localPosition + localRotation * Vector3.Scale (localScale, point);
			return parent == null ? point : parent.TransformPoint (point);
		}

		internal Vector3 InverseTransformPoint (Vector3 point)
		{
			point = Quaternion.Inverse (localRotation) * ((parent == null ? point : parent.InverseTransformPoint (point)) - localPosition);
			return new Vector3 (point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
		}

		// Turns local +z toward the target, local y kept upward.
		public void LookAt (Vector3 target)
		{
			Vector3 d = target - position;
			Quaternion r = Quaternion.Euler (-MathF.Atan2 (d.y, MathF.Sqrt (d.x * d.x + d.z * d.z)) * 180 / MathF.PI, MathF.Atan2 (d.x, d.z) * 180 / MathF.PI, 0);
			localRotation = parent == null ? r : Quaternion.Inverse (parent.rotation) * r;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public abstract class Collider2D : Behaviour
	{
		// World min x, min y, max x, max y.
		internal abstract float[] Bounds ();
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);

		internal override float[] Bounds ()
		{
			float[] b = { float.MaxValue, float.MaxValue, float.MinValue, float.MinValue };
			for (int i = 0; i < 4; i++) {
				Vector3 p = transform.TransformPoint (new Vector3 ((i % 2 - 0.5f) * size.x, (i / 2 - 0.5f) * size.y, 0));
				b = new[] { Math.Min (b [0], p.x), Math.Min (b [1], p.y), Math.Max (b [2], p.x), Math.Max (b [3], p.y) };
			}
			return b;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// The nearest collider that the segment meets; one that holds the origin is met at once.
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance)
		{
			RaycastHit2D hit = default;
			float nearest = float.MaxValue;
			foreach (Collider2D c in Engine.Colliders ()) {
				float[] b = c.Bounds ();
				float enter = 0, exit = distance;
				if (Slab (origin.x, direction.x, b [0], b [2], ref enter, ref exit) && Slab (origin.y, direction.y, b [1], b [3], ref enter, ref exit) && enter < nearest) {
					nearest = enter;
					hit.collider = c;
				}
			}
			return hit;
		}

		static bool Slab (float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0)
				return origin > min && origin < max;
			float a = (min - origin) / direction, b = (max - origin) / direction;
			enter = Math.Max (enter, Math.Min (a, b));
			exit = Math.Min (exit, Math.Max (a, b));
			return enter <= exit;
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingOrder;
	}

	// No particles are drawn; emission and playing are kept for the scripts and the status line.
	public class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying;
		public readonly VelocityOverLifetimeModule velocityOverLifetime = new VelocityOverLifetimeModule ();

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }

		public class VelocityOverLifetimeModule
		{
			public float zMultiplier;
		}
	}

	public class Light : Behaviour
	{
		public float intensity;
	}

	// No sound is made; a source counts as playing from Play until Stop.
	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	// The screen is 800 x 600 pixels at 50 pixels a unit, its centre on the camera.
	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag ("MainCamera")?.GetComponent<Camera> ();

		public Vector3 ScreenToWorldPoint (Vector3 position) => transform.position + new Vector3 ((position.x - 400) / 50, (position.y - 300) / 50, position.z);
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Color color = new Color (1, 1, 1, 1);
		public float fillAmount = 1;
	}

	public class Text : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Loads at the end of the frame.
		public static void LoadScene (int sceneBuildIndex) { Engine.pending = sceneBuildIndex; }
	}
}
