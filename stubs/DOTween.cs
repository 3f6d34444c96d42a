// A small working replacement for the tweening library (DG.Tweening): the two calls that src/ makes,
// stepped by the stand-in engine's frames; tweens outlive a scene load.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public static class DOTween
	{
		// Each step takes the frame's seconds and tells whether its tween is done.
		static readonly List<Func<float, bool>> tweens = new List<Func<float, bool>> ();

		// Moves the value in a straight line from where it stands now to endValue.
		public static void To (Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			float start = getter (), elapsed = 0;
			tweens.Add (deltaTime => {
				elapsed += deltaTime;
				setter (elapsed >= duration ? endValue : start + (endValue - start) * elapsed / duration);
				return elapsed >= duration;
			});
		}

		internal static void DelayedCall (float delay, Action callback)
		{
			float elapsed = 0;
			tweens.Add (deltaTime => {
				elapsed += deltaTime;
				if (elapsed < delay)
					return false;
				callback ();
				return true;
			});
		}

		public static void KillAll () { tweens.Clear (); }

		// An exception is printed and ends that tween.
		internal static void Update (float deltaTime)
		{
			foreach (Func<float, bool> step in tweens.ToArray ()) {
				bool done = true;
				try {
					done = step (deltaTime);
				} catch (Exception e) {
					Console.WriteLine ("tween: " + e.Message);
				}
				if (done)
					tweens.Remove (step);
			}
		}
	}

	public static class DOVirtual
	{
		// No time scale here, so ignoreTimeScale changes nothing.
		public static void DelayedCall (float delay, Action callback, bool ignoreTimeScale) { DOTween.DelayedCall (delay, callback); }
	}
}
