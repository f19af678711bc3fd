// Stand-in for the Unity engine (UnityEngine), which no package registry serves: only the members
// that src/ and the example call, doing their work on plain objects. Nothing is drawn, and a sound
// is printed. Host, at the end, is the stand-in's own frame loop, not Unity API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal static List<Object> live = new List<Object> ();
		public string name;

		public Object () {
			live.Add (this);
		}

		/// <summary>A GameObject's clone gets copies of its components, field values included.</summary>
		public static Object Instantiate (Object original) {
			Object clone = (Object)original.MemberwiseClone ();
			live.Add (clone);
			if (clone is GameObject copy) {
				copy.components = new List<Component> ();
				foreach (Component component in ((GameObject)original).components) {
					Component componentCopy = (Component)component.MemberwiseClone ();
					componentCopy.gameObject = copy;
					copy.components.Add (componentCopy);
					live.Add (componentCopy);
				}
			}
			clone.name = original.name + "(Clone)";
			return clone;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = (GameObject)Instantiate (original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>Carried out at the end of the frame in which the stand-in's clock passes t seconds from now.</summary>
		public static void Destroy (Object obj, float t = 0f) {
			if (obj != null) {
				Host.destroys.Add (new KeyValuePair<Object, float> (obj, Host.time + t));
			}
		}

		internal void DestroyNow () {
			live.Remove (this);
			if (this is GameObject gameObject) {
				gameObject.components.ForEach (component => live.Remove (component));
			} else if (this is Component component) {
				component.gameObject.components.Remove (component);
			}
		}

		public static T FindObjectOfType<T> () where T : Object {
			return live.OfType<T> ().FirstOrDefault ();
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			return live.OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; } = true;
		public Transform transform { get { return GetComponent<Transform> (); } }

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component { }

	/// <summary>There is no parenting, so localPosition is the position.</summary>
	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localPosition { get { return position; } set { position = value; } }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color gray { get { return new Color (.5f, .5f, .5f, 1); } }

		public static bool operator == (Color lhs, Color rhs) {
			return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
		}

		public static bool operator != (Color lhs, Color rhs) {
			return !(lhs == rhs);
		}

		public override bool Equals (object other) {
			return other is Color color && this == color;
		}

		public override int GetHashCode () {
			return (r, g, b, a).GetHashCode ();
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color (Color32 c) {
			return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public class Camera : Component {
		public Color backgroundColor;
		public static Camera main { get { return FindObjectOfType<Camera> (); } }
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine ("sound: " + clip.name);
		}
	}

	public static class Resources {
		/// <summary>A Sprite named after the file for &lt;output&gt;/Resources/&lt;path&gt;.png, null where there is none.</summary>
		public static Object Load (string path, Type systemTypeInstance) {
			if (systemTypeInstance != typeof(Sprite) || !File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png"))) {
				return null;
			}
			return new Sprite { name = Path.GetFileName (path) };
		}
	}

	public static class Mathf {
		public static int RoundToInt (float f) {
			return (int)Math.Round (f);
		}

		public static float Sign (float f) {
			return f >= 0f ? 1f : -1f;
		}
	}

	public static class Debug {
		public static void LogWarning (object message) {
			Console.WriteLine ("warning: " + message);
		}
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, H }

	public static class Input {
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key) {
			return keysDown.Contains (key);
		}
	}

	/// <summary>
	/// Not Unity API: the host program's frame loop. A frame calls each live, active MonoBehaviour's
	/// Start once and then its Update, advances the clock, ticks the tweens and carries out the
	/// destroys that are due.
	/// </summary>
	public static class Host {
		internal static float time;
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode> ();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();

		public static void NewScene () {
			Object.live.Clear ();
			DG.Tweening.DOTween.tweens.Clear ();
			destroys.Clear ();
			pressed.Clear ();
			started.Clear ();
			time = 0;
		}

		/// <summary>The key is down in the next frame.</summary>
		public static void Press (KeyCode key) {
			pressed.Add (key);
		}

		/// <summary>Returns whether anything still moves or waits: a playing tween or a destroy not yet due.</summary>
		public static bool Frame (float seconds) {
			Input.keysDown = pressed;
			pressed = new HashSet<KeyCode> ();
			List<MonoBehaviour> behaviours = Object.live.OfType<MonoBehaviour> ().Where (b => b.gameObject.activeSelf).ToList ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (started.Add (behaviour)) {
					Call (behaviour, "Start");
				}
			}
			behaviours.ForEach (behaviour => Call (behaviour, "Update"));
			Input.keysDown = new HashSet<KeyCode> ();
			time += seconds;
			bool tweening = DG.Tweening.DOTween.Tick (seconds);
			foreach (KeyValuePair<Object, float> destroy in destroys.Where (d => d.Value <= time).ToList ()) {
				destroys.Remove (destroy);
				destroy.Key.DestroyNow ();
			}
			return tweening || destroys.Count > 0;
		}

		static void Call (MonoBehaviour behaviour, string message) {
			MethodInfo method = behaviour.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke (behaviour, null);
			}
		}
	}
}

namespace UnityEngine.UI { }
