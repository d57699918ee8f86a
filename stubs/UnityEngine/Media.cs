// Plain stand-in of the Unity 3.5 engine API: legacy animation with clip events and linear scale
// curves, and audio,
// particles, meshes, materials, textures and text as data holders; IMGUI that records what it
// shows and answers the captions the host clicked. No rendering and no sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public float time;
	}

	/// <summary>A straight line between two keys, held at the end values outside them.</summary>
	public sealed class AnimationCurve
	{
		private float timeStart, valueStart, timeEnd, valueEnd;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.timeStart = timeStart;
			curve.valueStart = valueStart;
			curve.timeEnd = timeEnd;
			curve.valueEnd = valueEnd;
			return curve;
		}

		public float Evaluate(float time)
		{
			return timeEnd > timeStart ? valueStart + (valueEnd - valueStart) * Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart)) : valueEnd;
		}
	}

	public sealed class AnimationClip : Object
	{
		private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();
		/// <summary>Transform curves by child path and property; the stand-in knows localScale.x, .y and .z.</summary>
		internal readonly List<(string path, string property, AnimationCurve curve)> curves = new List<(string path, string property, AnimationCurve curve)>();
		/// <summary>Settable here, since the stand-in does not take it from the curves.</summary>
		public float length = 1f;
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent e) { clipEvents.Add(e); }
		public AnimationEvent[] events { get { return clipEvents.ToArray(); } }

		/// <summary>
		/// The type argument is ignored in this stub and only the child path and property name are
		/// kept, while Unity uses the type to pick which component on the child the property
		/// belongs to.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add((relativePath, propertyName, curve));
		}
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		public string name { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			speed = 1f;
			wrapMode = clip.wrapMode;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		private List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(newClip, newName));
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null && clip != null && clip.name == name) AddClip(clip, name);
				return states.Find(x => x.name == name);
			}
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state) { s.playing = false; s.time = 0f; }
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.playing = false; s.time = 0f; }
		}

		/// <summary>Applies the pose of the playing clips at their current time.</summary>
		public void Sample()
		{
			foreach (AnimationState s in states)
				if (s.playing) Apply(s);
		}

		private void Apply(AnimationState s)
		{
			foreach ((string path, string property, AnimationCurve curve) in s.clip.curves)
			{
				Transform t = path.Length == 0 ? transform : transform.Find(path);
				if (t == null) continue;
				Vector3 scale = t.localScale;
				float value = curve.Evaluate(s.time);
				if (property == "localScale.x") scale.x = value;
				else if (property == "localScale.y") scale.y = value;
				else if (property == "localScale.z") scale.z = value;
				t.localScale = scale;
			}
		}

		internal override void EngineEnable()
		{
			// Activation plays the default clip from its start.
			if (playAutomatically && clip != null)
			{
				Stop();
				Play();
			}
		}

		internal override void OnCloned()
		{
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState s in states) copies.Add(new AnimationState(s.clip, s.name));
			states = copies;
		}

		/// <summary>Advances playing clips in scaled time and fires the events their time passes.</summary>
		internal override void EngineUpdate()
		{
			if (!enabled) return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing) continue;
				float from = s.time;
				float to = from + Time.deltaTime * s.speed;
				s.time = to;
				foreach (AnimationEvent e in s.clip.events)
				{
					bool passed = s.speed >= 0f ? e.time >= from && e.time < to : e.time <= from && e.time > to;
					if (passed && Time.deltaTime > 0f) Fire(e);
				}
				if (!s.playing) continue;
				WrapMode mode = s.wrapMode;
				if (mode == WrapMode.Loop && s.length > 0f) s.time = Mathf.Repeat(s.time, s.length);
				else if (mode == WrapMode.PingPong && (s.time > s.length || s.time < 0f)) s.speed = -s.speed;
				else if (mode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
				else if (s.time > s.length || s.time < 0f)
				{
					// A clip that runs out ends in the pose of the end it reached.
					s.time = Mathf.Clamp(s.time, 0f, s.length);
					Apply(s);
					s.playing = false;
					s.time = 0f;
				}
				if (s.playing) Apply(s);
			}
		}

		/// <summary>
		/// An event whose function no MonoBehaviour on the object has is skipped silently in this
		/// stub, whereas Unity logs an error that the animation event has no receiver.
		/// </summary>
		private void Fire(AnimationEvent e)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				if (Messages.Call(c, e.functionName, e)) continue;
				if (Messages.Call(c, e.functionName, e.stringParameter ?? "")) continue;
				Messages.Call(c, e.functionName, e.floatParameter);
			}
		}
	}

	public sealed class AudioClip : Object
	{
		private readonly float clipLength;
		public AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}
		public float length { get { return clipLength; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public int priority = 128;
		private bool playing;
		private float playTime;

		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Samples are counted at a fixed 44100 per second here, whatever the clip, while Unity
		/// counts them at the clip's own frequency.
		/// </summary>
		public int timeSamples { get { return (int)(playTime * 44100f); } set { playTime = value / 44100f; } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playTime = 0f;
		}
		public void Stop() { playing = false; }

		internal override void EngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void EngineUpdate()
		{
			if (!playing || clip == null) return;
			playTime += Host.FrameTime;
			if (playTime >= clip.length)
			{
				if (loop) playTime -= clip.length;
				else playing = false;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		private bool playing;
		private float elapsed;

		public void Play() { playing = true; elapsed = 0f; }
		public bool IsAlive() { return playing && (loop || elapsed < duration); }

		internal override void EngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void EngineUpdate()
		{
			if (!playing) return;
			elapsed += Time.deltaTime;
			if (!loop && elapsed >= duration) playing = false;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>
		/// Emit has an empty body in this stub, so nothing is emitted, unlike Unity, where it
		/// spawns particles.
		/// </summary>
		public void Emit() { }
	}

	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
	}

	public class Renderer : Component
	{
		private Material[] mats = new Material[0];
		public bool enabled = true;

		/// <summary>
		/// Unlike Unity, whose material getter gives this renderer its own copy of the shared
		/// material, this stub returns the stored material itself and only creates a blank one when
		/// none is set.
		/// </summary>
		public Material material
		{
			get
			{
				if (mats.Length == 0 || mats[0] == null) mats = new[] { new Material() };
				return mats[0];
			}
			set { mats = new[] { value }; }
		}

		internal override void OnCloned() { mats = (Material[])mats.Clone(); }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>
		/// Every normal is set to Vector3.back here, whatever the triangles, whereas Unity computes
		/// each normal from the triangles that share the vertex.
		/// </summary>
		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.back;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// The mesh getter returns sharedMesh itself in this stub, while Unity's getter duplicates
		/// the shared mesh on first access, so edits here also reach every other user of that mesh.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleRight }

	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public sealed class GUISkin : Object { }

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	/// <summary>Immediate-mode GUI: records each pass's labels and buttons and answers host clicks.</summary>
	public static class GUI
	{
		internal static readonly List<string> pendingClicks = new List<string>();
		internal static readonly Dictionary<int, float> pendingSliders = new Dictionary<int, float>();
		internal static List<string> lastPass = new List<string>();
		private static List<string> pass = new List<string>();
		private static Dictionary<string, int> captionsSeen = new Dictionary<string, int>();
		private static int slidersSeen;

		public static GUISkin skin { get; set; }
		public static Matrix4x4 matrix { get; set; }

		internal static void BeginPass()
		{
			pass = new List<string>();
			captionsSeen = new Dictionary<string, int>();
			slidersSeen = 0;
		}

		internal static void EndPass()
		{
			foreach (string caption in pendingClicks) Debug.LogError("gui: no button or toggle '" + caption + "'");
			foreach (int slider in pendingSliders.Keys) Debug.LogError("gui: no slider " + slider);
			pendingClicks.Clear();
			pendingSliders.Clear();
			lastPass = pass;
		}

		internal static void Record(string line) { pass.Add(line); }

		/// <summary>The host names the Nth control of a caption as "caption N"; the first also as "caption".</summary>
		internal static bool Clicked(string caption)
		{
			int n;
			captionsSeen.TryGetValue(caption, out n);
			captionsSeen[caption] = ++n;
			return (n == 1 && pendingClicks.Remove(caption)) || pendingClicks.Remove(caption + " " + n);
		}

		/// <summary>The value the host set for this slider of the pass (counted from 1), kept within its range.</summary>
		internal static float Slid(float value, float leftValue, float rightValue)
		{
			float set;
			if (pendingSliders.TryGetValue(++slidersSeen, out set))
			{
				pendingSliders.Remove(slidersSeen);
				value = Mathf.Clamp(set, leftValue, rightValue);
			}
			return value;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record(text); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("[" + text + "]");
			return GUI.Clicked(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			bool result = GUI.Clicked(text) ? !value : value;
			GUI.Record("[" + (result ? "x" : " ") + "] " + text);
			return result;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			value = GUI.Slid(value, leftValue, rightValue);
			GUI.Record("<" + value.ToString("0.##", CultureInfo.InvariantCulture) + " in " + leftValue.ToString(CultureInfo.InvariantCulture) + ".." + rightValue.ToString(CultureInfo.InvariantCulture) + ">");
			return value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (GUI.Clicked(texts[i])) selected = i;
			}
			for (int i = 0; i < texts.Length; i++) GUI.Record((i == selected ? "(*) " : "( ) ") + texts[i]);
			return selected;
		}
	}
}
