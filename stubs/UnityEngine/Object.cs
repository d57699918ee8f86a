// Plain stand-in of the Unity 3.5 engine API: objects, game objects, components and transforms.
// No renderer and no editor: it keeps the semantics the scripts rely on and nothing more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId = 1;
		private int instanceId = nextId++;
		internal bool destroyed;
		private string objectName;

		public string name
		{
			get { return this is Component && ((Component)this).gameObject != null ? ((Component)this).gameObject.name : objectName; }
			set { if (this is Component && ((Component)this).gameObject != null) ((Component)this).gameObject.name = value; else objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : ReferenceEquals(o, null) && destroyed; }
		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float delay)
		{
			if (IsNull(o)) return;
			Host.ScheduleDestroy(o, Time.time + delay);
		}
		public static void DestroyImmediate(Object o) { DestroyImmediate(o, false); }
		/// <summary>
		/// The allowAssets flag is ignored in this stub and any live object is destroyed, while
		/// Unity refuses to destroy an asset unless allowAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowAssets) { if (!IsNull(o)) o.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original) { return Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, (Vector3?)position, (Quaternion?)rotation); }
		private static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				Cloner.CopyFields(original, copy, null);
				copy.objectName = original.objectName;
				return copy;
			}
			GameObject clone = Cloner.Clone(go, position, rotation);
			if (original is Component) return clone.components[go.components.IndexOf((Component)original)];
			return clone;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		internal bool isActive = true;
		private Transform transformComponent;
		private string tagName = "Untagged";

		/// <summary>
		/// Any integer is accepted here, while Unity only allows layers 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			Attach(transformComponent);
			Host.Register(this);
		}

		internal GameObject(string name, bool bare)
		{
			this.name = name;
		}

		internal void Attach(Component c)
		{
			c.gameObjectRef = this;
			components.Add(c);
			if (c is Transform) transformComponent = (Transform)c;
		}

		public Transform transform { get { return transformComponent; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub and CompareTag only compares strings,
		/// whereas Unity throws when a tag that is not defined in its tag list is assigned and logs
		/// an error when one is compared.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string t) { return tagName == t; }

		/// <summary>True for a scene object (not a prefab) that is alive.</summary>
		internal bool InScene { get { return !isPrefab && !destroyed; } }

		public bool active
		{
			get { return isActive && !destroyed; }
			set
			{
				if (isActive == value) return;
				isActive = value;
				if (!InScene) return;
				foreach (Component c in components.ToArray())
				{
					if (value) c.Wake();
					else if (c is MonoBehaviour) ((MonoBehaviour)c).Deactivate();
				}
			}
		}

		/// <summary>Children first, then this object, as Unity 3.5 does: a parent's OnEnable sees its children already switched.</summary>
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (active && InScene && !Host.Loading) c.Wake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		private void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!active && !includeInactive) return;
			foreach (Component c in components)
				if (c is T && !c.destroyed) list.Add((T)c);
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Host.SceneObjects())
					if (root.active && root.transform.parent == null && root.name == parts[0])
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null && t.gameObject.active) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Host.SceneObjects())
				if (go.active && go.name == name) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined simply finds nothing in this stub, unlike Unity, which throws
		/// for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.SceneObjects())
				if (go.active && go.tag == tag) list.Add(go);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
				received |= Messages.Send(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}
		private bool Broadcast(string methodName, object value)
		{
			if (!active) return false;
			bool received = Messages.Send(this, methodName, value);
			foreach (Transform child in transform.children.ToArray()) received |= child.gameObject.Broadcast(methodName, value);
			return received;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			destroyed = true;
			foreach (Component c in components.ToArray())
				if (!(c is Transform)) c.DestroyNow();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			transform.destroyed = true;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef.transform; } }

		public Animation animation { get { return gameObject.animation; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return gameObject.camera; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { gameObject.DestroyNow(); return; }
			if (this is MonoBehaviour && gameObject.InScene) ((MonoBehaviour)this).Deactivate();
			if (this is MonoBehaviour && ((MonoBehaviour)this).awoken) Messages.Call(this, "OnDestroy", null);
			destroyed = true;
			gameObject.components.Remove(this);
		}

		/// <summary>Called once per frame for engine components of live objects (animation, audio, particles).</summary>
		internal virtual void EngineUpdate() { }

		/// <summary>Called on engine components when their object comes alive (playAutomatically, playOnAwake).</summary>
		internal virtual void EngineEnable() { }

		internal void Wake()
		{
			if (this is MonoBehaviour) ((MonoBehaviour)this).Activate();
			else EngineEnable();
		}

		/// <summary>Called on an engine component after Instantiate copied its fields, to unshare what it owns.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject.active && gameObject.InScene)
					Messages.Call(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake", null);
			}
			if (enabled && !destroyed && gameObject.active) Messages.Call(this, "OnEnable", null);
		}

		internal void Deactivate()
		{
			coroutines.Clear();
			if (awoken && enabled) Messages.Call(this, "OnDisable", null);
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		/// <summary>
		/// When no method of that name exists, Find returns null and the call below throws a
		/// NullReferenceException, whereas Unity logs an error that the coroutine could not be
		/// started.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value);
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
		}
		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => { if (c.methodName == methodName) c.done = true; return c.methodName == methodName; }); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear(); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, Time.time + time); }

		internal void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!coroutines.Contains(c)) continue;
				if (c.Ready()) c.Step();
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal bool done;
		private float resumeTime = -1f;
		private Coroutine waitFor;
		private int stepFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (done || stepFrame == Time.frameCount) return false;
			if (waitFor != null && !waitFor.done) return false;
			return resumeTime < 0f || Time.time >= resumeTime;
		}

		internal void Step()
		{
			stepFrame = Time.frameCount;
			resumeTime = -1f;
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					stack.Clear();
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				else if (current is Coroutine) waitFor = (Coroutine)current;
				else if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				if (waitFor != null && waitFor.done) { waitFor = null; continue; }
				return;
			}
			done = true;
			owner.coroutines.Remove(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 localPos = Vector3.zero;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				SetParentKeepLocal(value);
				position = pos;
				rotation = rot;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
		}

		private static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>
		/// The scale is multiplied axis by axis up the parent chain and ignores rotations, whereas
		/// Unity's lossyScale takes parent rotations into account and only approximates the scale
		/// when rotation and non-uniform scale skew it.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScl;
				if (parentTransform == null) return s;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }

		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 scaled = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			Vector3 local = localRot * scaled + localPos;
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 unrotated = Quaternion.Inverse(localRot) * (local - localPos);
			return new Vector3(Div(unrotated.x, localScl.x), Div(unrotated.y, localScl.y), Div(unrotated.z, localScl.z));
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
	}

	/// <summary>Finds and calls message methods, private ones included, on MonoBehaviours.</summary>
	internal static class Messages
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		private static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		private static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!cache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
				found = list.ToArray();
				cache[key] = found;
			}
			return found;
		}

		internal static MethodInfo Find(Type type, string name, object value)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				if (ps.Length == 0 && best == null) best = m;
			}
			return best;
		}

		/// <summary>Calls the method on one behaviour; returns false if it has none.</summary>
		internal static bool Call(Component target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.enabled) continue;
				received |= Call(mb, name, value);
			}
			return received;
		}
	}

	/// <summary>Deep copy of a GameObject tree for Instantiate.</summary>
	internal static class Cloner
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new IdentityComparer());
			GameObject clone = CloneTree(original, null, map);
			clone.name = original.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Transform) CopyTransform((Transform)pair.Key, (Transform)pair.Value);
				else if (pair.Key is Component) ((Component)pair.Value).OnCloned();
			Host.RegisterTree(clone);
			if (!Host.Loading) Activate(clone);
			return clone;
		}

		private static void Activate(GameObject go)
		{
			if (go.active)
				foreach (Component c in go.components.ToArray()) c.Wake();
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}

		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name, true);
			go.layer = original.layer;
			go.tag = original.tag;
			go.isActive = original.isActive;
			map[original] = go;
			foreach (Component c in original.components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			if (parent != null) go.transform.SetParentKeepLocal(parent);
			foreach (Transform child in original.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		private static void CopyTransform(Transform from, Transform to)
		{
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
				{
					bool engineField = t.Namespace == "UnityEngine";
					bool serialized = engineField ? !f.IsDefined(typeof(NonSerializedAttribute), false)
						: (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType);
					if (!serialized || f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, engineField ? Map(f.GetValue(from), map) : CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>What Unity's serializer keeps: plain values, engine objects and structs, arrays and lists of them, [Serializable] classes.</summary>
		private static bool Serializable(Type type)
		{
			if (type.IsArray) return Serializable(type.GetElementType());
			if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| type.Namespace == "UnityEngine" && type.IsValueType || type.IsSerializable && !type.IsInterface && !type.IsAbstract;
		}

		private static object Map(object value, Dictionary<Object, Object> map)
		{
			Object uo = value as Object;
			Object mapped;
			return uo != null && map != null && map.TryGetValue(uo, out mapped) ? mapped : value;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null)
			{
				Object mapped;
				return map != null && map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (type.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			if (value is IList && type.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) dst.Add(CopyValue(item, map));
				return dst;
			}
			if (type.IsValueType) return value;
			if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		private class IdentityComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		/// <summary>
		/// Only the one-type constructor exists in this stub, so m_Type1 is never set, while Unity
		/// also offers constructors that take two or three required types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
}
