// Plain stand-in of the Unity 3.5 engine API: the frame loop and the host hooks (not Unity API) that
// the start uses to step frames, feed input and read the screen, plus Time, Input, Application,
// Debug, Random, Resources, Screen and the sign-in service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Host hooks: what the program that runs the game uses to drive it.</summary>
	public static class Host
	{
		public const float FrameTime = 1f / 30f;

		internal static bool Loading;
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static readonly HashSet<string> keysDown = new HashSet<string>();
		internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
		internal static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly HashSet<string> pressedOnce = new HashSet<string>();
		private static readonly List<Action> queued = new List<Action>();

		public static bool QuitRequested { get; internal set; }

		private class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void RegisterTree(GameObject go)
		{
			if (!objects.Contains(go)) objects.Add(go);
			foreach (Transform child in go.transform.children) RegisterTree(child.gameObject);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			objects.RemoveAll(go => go.destroyed);
			foreach (GameObject go in objects.ToArray())
				if (go.InScene) yield return go;
		}

		/// <summary>Scene loading: objects made until EndLoad wake (Awake, OnEnable) together at EndLoad, as a loaded scene does.</summary>
		public static void BeginLoad() { Loading = true; }
		public static void EndLoad()
		{
			Loading = false;
			foreach (GameObject go in new List<GameObject>(SceneObjects()))
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (!(c is MonoBehaviour) || !((MonoBehaviour)c).awoken) c.Wake();
		}

		/// <summary>Marks a tree as a prefab: not in the scene, never woken, found only through references or Resources.</summary>
		public static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }
		internal static Object FindPrefab(string path)
		{
			Object o;
			return prefabs.TryGetValue(path, out o) ? o : null;
		}

		public static void SetSeed(int seed) { Random.generator = new System.Random(seed); }
		public static void SetPlatform(RuntimePlatform platform) { Application.currentPlatform = platform; }
		public static void SetDataPath(string path) { Application.dataPath = path; }

		// Input for the next frame.
		public static void KeyDown(string key) { queued.Add(() => keysDown.Add(key.ToLowerInvariant())); }
		public static void PressButton(string button) { queued.Add(() => { buttonsDown.Add(button); buttonsHeld.Add(button); pressedOnce.Add(button); }); }
		public static void HoldButton(string button) { queued.Add(() => { buttonsDown.Add(button); buttonsHeld.Add(button); }); }
		public static void ReleaseButton(string button) { queued.Add(() => { buttonsHeld.Remove(button); }); }
		public static void SetAxis(string axis, float value) { queued.Add(() => { axes[axis] = value; buttonsDown.Add(axis); }); }
		public static void SetMousePosition(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
		public static void ClickGui(string caption) { GUI.pendingClicks.Add(caption); }
		public static void SetSlider(int index, float value) { GUI.pendingSliders[index] = value; }

		internal static void ScheduleDestroy(Object o, float time) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, time)); }

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = time });
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.active)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled) list.Add((MonoBehaviour)c);
			return list;
		}

		private static void CallAll(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour mb in behaviours)
				if (IsLive(mb)) Messages.Call(mb, message, null);
		}

		private static bool IsLive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.active && mb.gameObject.InScene; }

		/// <summary>Runs one frame of the fixed simulated step.</summary>
		public static void Step()
		{
			foreach (Action a in queued) a();
			queued.Clear();
			Time.Advance(FrameTime);

			foreach (MonoBehaviour mb in LiveBehaviours())
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					Messages.Call(mb, "Start", null);
				}
			// Physics moves once per frame by the frame's delta, where Unity steps it on its own
			// fixed timestep, zero or more times a frame.
			Physics.Simulate(Time.deltaTime);
			CallAll(LiveBehaviours(), "Update");
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (IsLive(mb)) Safely(mb.RunCoroutines);
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.time > Time.time || !invokes.Contains(entry)) continue;
				invokes.Remove(entry);
				if (entry.target != null && entry.target.gameObject.active) Messages.Call(entry.target, entry.method, null);
			}
			foreach (GameObject go in SceneObjects())
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (!(c is MonoBehaviour) && !c.destroyed) Safely(c.EngineUpdate);
			CallAll(LiveBehaviours(), "LateUpdate");
			GUI.BeginPass();
			// OnGUI runs once per frame here; Unity calls it once per GUI event, often several
			// times a frame.
			CallAll(LiveBehaviours(), "OnGUI");
			GUI.EndPass();

			foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
			{
				if (pair.Value > Time.time) continue;
				pendingDestroy.Remove(pair);
				if (pair.Key) pair.Key.DestroyNow();
			}
			keysDown.Clear();
			buttonsDown.Clear();
			buttonsHeld.ExceptWith(pressedOnce);
			pressedOnce.Clear();
			axes.Clear();
		}

		private static void Safely(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>Runs frames for the given simulated seconds (at least one frame).</summary>
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>Sends a message to every live behaviour, as the engine does for OnApplicationQuit.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in LiveBehaviours()) Messages.Call(mb, message, value);
		}

		/// <summary>The screen as text: every shown TextMesh with its object's path, and the last IMGUI pass.</summary>
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.active) continue;
				TextMesh tm = go.GetComponent<TextMesh>();
				// Text scaled to nothing is not shown.
				Vector3 scale = go.transform.lossyScale;
				if (tm == null || string.IsNullOrEmpty(tm.text) || (go.renderer != null && !go.renderer.enabled) || scale.x == 0f || scale.y == 0f) continue;
				string path = go.transform.parent != null ? go.transform.parent.name + "/" + go.name : go.name;
				sb.Append(path).Append(": ").Append(tm.text.Replace("\n", " | ")).Append('\n');
			}
			foreach (string line in GUI.lastPass) sb.Append(line).Append('\n');
			return sb.ToString();
		}
	}

	public static class Time
	{
		private static float currentTime;
		private static float currentDelta;
		private static float realtime;
		private static int frames;
		private static float scale = 1f;

		internal static void Advance(float step)
		{
			frames++;
			realtime += step;
			currentDelta = step * scale;
			currentTime += currentDelta;
		}

		public static float time { get { return currentTime; } }
		public static float deltaTime { get { return currentDelta; } }
		/// <summary>
		/// Grows by the fixed frame step on each Step, not by wall-clock time as Unity's does.
		/// </summary>
		public static float realtimeSinceStartup { get { return realtime; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
	}

	public static class Input
	{
		internal static Vector3 mouse;

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Always empty, so no touch is ever reported, unlike Unity on a touch device.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetKeyDown(string name) { return Host.keysDown.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetButtonDown(string name) { return Host.buttonsDown.Contains(name); }
		public static bool GetButton(string name) { return Host.buttonsHeld.Contains(name); }
		/// <summary>
		/// An axis not set for the current frame reads 0, where Unity throws for an axis missing
		/// from its input settings.
		/// </summary>
		public static float GetAxisRaw(string name)
		{
			float v;
			return Host.axes.TryGetValue(name, out v) ? v : 0f;
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape, I, O, P, S }

	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	public enum NetworkReachability { ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static RuntimePlatform currentPlatform = RuntimePlatform.WindowsPlayer;
		internal static string dataPath = ".";

		public static RuntimePlatform platform { get { return currentPlatform; } }
		public static string persistentDataPath { get { return dataPath; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Fixed to the local network, where Unity reports the device's actual connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Logs and sets Host.QuitRequested, which ends Host.Wait, rather than closing the player
		/// as Unity does.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		public static void Break() { }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();

		/// <summary>
		/// NextDouble stays below 1, so 1 is never returned, while Unity's Random.value can return
		/// 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }
		/// <summary>
		/// Likewise max is never returned here, while Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object prefab = Host.FindPrefab(path);
			if (prefab != null) return type.IsInstanceOfType(prefab) ? prefab : null;
			string full = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = System.IO.Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			// The first file with this name and any extension is read as text into a TextAsset, so
			// asking for another asset type gives null, where Unity loads the asset of that type.
			foreach (string file in Directory.GetFiles(dir, System.IO.Path.GetFileName(full) + ".*"))
			{
				TextAsset asset = new TextAsset(File.ReadAllText(file));
				asset.name = System.IO.Path.GetFileName(path);
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		private readonly string content;
		public TextAsset() { }
		internal TextAsset(string content) { this.content = content; }
		public string text { get { return content; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640, where Unity reports the real screen size.
		/// </summary>
		internal static int screenWidth = 960;
		internal static int screenHeight = 640;
		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }
	}

	public static class LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "VikingShots", "XMenu", "Dragons" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	/// <summary>Stand-in for the platform's sign-in and leaderboard service: prints what is reported and answers false.</summary>
	public static class Social
	{
		private static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return user; } }
		/// <summary>
		/// Both reports answer false at once, where Unity passes the service's result when it
		/// arrives.
		/// </summary>
		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress " + achievementId + " " + progress);
			if (callback != null) callback(false);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore " + board + " " + score);
			if (callback != null) callback(false);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	internal class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social.localUser.Authenticate");
			if (callback != null) callback(false);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner " + value); }
	}
}
