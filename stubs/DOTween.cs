// Stand-in for the DOTween tweening library (DG.Tweening), which no package registry serves: only
// the members that src/ calls. Tweens play for real as the stand-in engine's frames tick them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	public enum Ease { Linear, OutQuart, InOutQuart }

	public class Tween {
		internal object id;
		/// <summary>
		/// A tween without SetEase stays Linear here, unlike DOTween, whose default ease is
		/// OutQuad.
		/// </summary>
		internal Ease ease;
		internal float duration, elapsed;
		internal bool isPlaying = true, isComplete;

		internal Tween () {
			DOTween.tweens.Add (this);
		}

		internal void Goto (float time) {
			if (isComplete) { return; }
			elapsed = Math.Min (time, duration);
			Apply ();
			isComplete = elapsed >= duration;
		}

		internal virtual void Apply () { }
	}

	/// <summary>Reads its start value when it begins to play, then moves to its end value.</summary>
	public class Tweener : Tween {
		Action begin;
		Action<float> apply;
		bool started;

		internal Tweener (float duration, Action begin, Action<float> apply) {
			this.duration = duration;
			this.begin = begin;
			this.apply = apply;
		}

		internal override void Apply () {
			if (!started) {
				started = true;
				begin ();
			}
			float x = duration > 0 ? elapsed / duration : 1;
			switch (ease) {
			case Ease.OutQuart: x = 1 - (float)Math.Pow (1 - x, 4); break;
			case Ease.InOutQuart: x = x < .5f ? 8 * (float)Math.Pow (x, 4) : 1 - (float)Math.Pow (2 - 2 * x, 4) / 2; break;
			}
			apply (x);
		}
	}

	/// <summary>Plays appended tweens one after another and inserted ones from their time.</summary>
	public class Sequence : Tween {
		List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>> ();

		public void Append (Tween tween) {
			Insert (duration, tween);
		}

		public void Insert (float atTime, Tween tween) {
			DOTween.tweens.Remove (tween);
			children.Add (new KeyValuePair<float, Tween> (atTime, tween));
			duration = Math.Max (duration, atTime + tween.duration);
		}

		public void Play () {
			isPlaying = true;
		}

		internal override void Apply () {
			foreach (KeyValuePair<float, Tween> child in children.OrderBy (c => c.Key)) {
				if (elapsed >= child.Key) {
					child.Value.Goto (elapsed - child.Key);
				}
			}
		}
	}

	public static class DOTween {
		/// <summary>The tweens that play on their own, paused ones included.</summary>
		internal static List<Tween> tweens = new List<Tween> ();

		public static Sequence Sequence () {
			return new Sequence ();
		}

		public static T Pause<T> (T tween) where T : Tween {
			tween.isPlaying = false;
			return tween;
		}

		/// <summary>
		/// Paused tweens never count here, unlike DOTween, where IsTweening without its second
		/// argument counts any active tween, paused or not.
		/// </summary>
		public static bool IsTweening (object id) {
			return tweens.Any (t => t.isPlaying && id.Equals (t.id));
		}

		public static void Kill (object id, bool complete) {
			foreach (Tween tween in tweens.Where (t => id.Equals (t.id)).ToList ()) {
				if (complete) {
					tween.Goto (tween.duration);
				}
				tweens.Remove (tween);
			}
		}

		/// <summary>Advances each playing tween; returns whether any still plays.</summary>
		internal static bool Tick (float seconds) {
			foreach (Tween tween in tweens.Where (t => t.isPlaying).ToList ()) {
				tween.Goto (tween.elapsed + seconds);
				if (tween.isComplete) {
					tweens.Remove (tween);
				}
			}
			return tweens.Any (t => t.isPlaying);
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetId<T> (this T tween, object id) where T : Tween {
			tween.id = id;
			return tween;
		}

		public static T SetEase<T> (this T tween, Ease ease) where T : Tween {
			tween.ease = ease;
			return tween;
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOMove (this Transform target, Vector3 endValue, float duration) {
			return To (() => target.position, v => target.position = v, endValue, duration, Lerp);
		}

		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration) {
			return To (() => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
		}

		public static Tweener DOColor (this SpriteRenderer target, Color endValue, float duration) {
			return To (() => target.color, c => target.color = c, endValue, duration, Lerp);
		}

		public static Tweener DOColor (this Camera target, Color endValue, float duration) {
			return To (() => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, Lerp);
		}

		static Tweener To<T> (Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) {
			T startValue = endValue;
			return new Tweener (duration, () => startValue = getter (), f => setter (lerp (startValue, endValue, f)));
		}

		static Vector3 Lerp (Vector3 a, Vector3 b, float f) {
			return new Vector3 (a.x * (1 - f) + b.x * f, a.y * (1 - f) + b.y * f, a.z * (1 - f) + b.z * f);
		}

		static Color Lerp (Color a, Color b, float f) {
			return new Color (a.r * (1 - f) + b.r * f, a.g * (1 - f) + b.g * f, a.b * (1 - f) + b.b * f, a.a * (1 - f) + b.a * f);
		}
	}
}
