// Stands in for the Unity engine's scene and script life cycle: objects, components, messages,
// coroutines and the frame loop, with the members that the game's scripts and the host call.
// No rendering and no scene files: the host builds the scene in code and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here; a component fails the cast. Unity also accepts
			// a component, clones its object and returns the copy's component.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) EngineHost.Enable(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction here is immediate and takes only GameObjects. Unity delays it to the end
			// of the frame and can also destroy a single component.
			GameObject go = (GameObject)obj;
			if (!go) return;
			if (go.activeInHierarchy) EngineHost.Disable(go);
			foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
			foreach (Component c in go.components)
			{
				if (c.awake) EngineHost.Send(c, "OnDestroy", null);
				c.destroyed = true;
			}
			go.transform.SetParent(null, true);
			go.destroyed = true;
			EngineHost.objects.Remove(go);
		}

		public static T FindObjectOfType<T>() where T : Object =>
			EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineHost.objects.Add(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, tag = tag, activeSelf = activeSelf };
			copy.components.Clear();
			foreach (Component c in components) copy.Attach(c.Copy());
			copy.transform.SetParent(parent, true);
			foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			if (c is Transform) components[0] = c;
			else components.Add(c);
			if (activeInHierarchy && !EngineHost.loading) EngineHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}

		/// <summary>
		/// Returns Component[] instead of the T[] that Unity's GetComponents&lt;T&gt; returns.
		/// </summary>
		public Component[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray<Component>();

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			if (!value && activeInHierarchy) EngineHost.Disable(this);
			activeSelf = value;
			if (value && activeInHierarchy) EngineHost.Enable(this);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray()) EngineHost.Send(c, methodName, value);
		}

		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		internal bool awake, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++)
				if (transform.GetChild(i).gameObject.activeInHierarchy) found = transform.GetChild(i).GetComponentInChildren<T>();
			return found;
		}

		internal virtual Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.awake = c.started = false;
			return c;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);

		// Positions stay world positions: a child does not move with its parent.
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		internal override Component Copy()
		{
			Transform t = (Transform)base.Copy();
			t.children = new List<Transform>();
			t.parent = null;
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Returns nothing. Unity's StartCoroutine returns a Coroutine object.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);

		public void StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)EngineHost.Method(GetType(), methodName, 0).Invoke(this, null));

		public void StopCoroutine(IEnumerator routine) => EngineHost.routines.RemoveAll(r => r.body == routine);
		public void StopAllCoroutines() => EngineHost.routines.RemoveAll(r => r.owner == this);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	/// <summary>
	/// The host's entry to the engine: load a scene built in code, step frames, reset between runs.
	/// </summary>
	public static class EngineHost
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float time;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static bool loading;
		static double clock;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Builds a scene: Awake and OnEnable run once it is whole, as when the engine loads one.</summary>
		public static void Load(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject o in objects.ToArray()) if (o.activeInHierarchy) Enable(o, false);
		}

		/// <summary>The first object of that name in the scene, active or not.</summary>
		public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) if (o.transform.parent == null) Object.Destroy(o);
			objects.Clear();
			routines.Clear();
			clock = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Reset();
			Application.loadedLevelName = null;
		}

		/// <summary>One frame of the given real length: Start, FixedUpdate, Update, coroutines, LateUpdate.</summary>
		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			foreach (Component c in Live()) if (!c.started) { c.started = true; Send(c, "Start", null); }
			// FixedUpdate runs once per frame with that frame's time. Unity runs it zero or more
			// times per frame at fixed steps of fixedDeltaTime.
			if (Time.deltaTime > 0) foreach (Component c in Live()) Send(c, "FixedUpdate", null);
			foreach (Component c in Live()) Send(c, "Update", null);
			foreach (Routine r in routines.ToArray())
				if (r.frame < Time.frameCount && r.time <= Time.time && routines.Contains(r)) Resume(r);
			foreach (Component c in Live()) Send(c, "LateUpdate", null);
			Input.EndFrame();
		}

		static Component[] Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
			.Where(c => c.awake && !(c is Behaviour b && !b.enabled)).ToArray();

		internal static void Wake(Component c)
		{
			if (!c.awake) { c.awake = true; Send(c, "Awake", null); }
			Send(c, "OnEnable", null);
		}

		internal static void Enable(GameObject go, bool children = true)
		{
			foreach (Component c in go.components.ToArray()) Wake(c);
			if (children) foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Enable(t.gameObject);
		}

		internal static void Disable(GameObject go)
		{
			foreach (Component c in go.components) { Send(c, "OnDisable", null); routines.RemoveAll(r => r.owner == c); }
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Disable(t.gameObject);
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
				methods[(type, name, parameters)] = m;
			}
			return m;
		}

		/// <summary>A message: the method of that name, private or not; one that returns IEnumerator runs as a coroutine.</summary>
		internal static void Send(Component c, string name, object value)
		{
			MethodInfo m = Method(c.GetType(), name, value == null ? 0 : 1) ?? (value == null ? null : Method(c.GetType(), name, 0));
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine && c is MonoBehaviour owner) owner.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Resume(r);
		}

		static void Resume(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) { routines.Remove(r); return; }
			}
			catch (Exception e)
			{
				routines.Remove(r);
				Debug.LogException(e);
				return;
			}
			r.frame = Time.frameCount;
			r.time = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
		public static int frameCount;
		/// <summary>
		/// A constant here; in Unity fixedDeltaTime is a settable property whose default is 0.02.
		/// </summary>
		public const float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Only two key codes exist here, unlike Unity's full KeyCode set.
	/// </summary>
	public enum KeyCode { None, Escape }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static bool mouseButton;
		public static Vector3 mousePosition { get; private set; }

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		/// <summary>
		/// Only button 0 can be held here; any other button always reads false.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseButton;

		// Setters for the host.
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void SetKeyUp(KeyCode key) => keysUp.Add(key);
		public static void SetMouse(Vector3 position, bool held) { mousePosition = position; mouseButton = held; }
		internal static void EndFrame() => keysUp.Clear();
		internal static void Reset() { axes.Clear(); keysUp.Clear(); SetMouse(Vector3.zero, false); }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		// One line on standard error: the exception and where it was thrown.
		public static void LogException(Exception exception) =>
			Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + " (" + exception.TargetSite?.DeclaringType?.Name + "." + exception.TargetSite?.Name + ")");
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red => new Color { r = 1, a = 1 };
	}

	public struct LayerMask
	{
		// The project's layers: the engine's built-in ones, then its own from 8 on.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "player", "items", "playerpower" };
		public int value;
		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public static class PlayerPrefs
	{
		// Nothing is stored between runs here.
		public static string GetString(string key) => "";
	}

	public static class Resources
	{
		/// <summary>A blank placeholder of that name, as the UI art it stands for; an asset, not in the scene.</summary>
		public static Object Load(string path)
		{
			GameObject asset = new GameObject(path);
			asset.AddComponent<RectTransform>();
			EngineHost.objects.Remove(asset);
			return asset;
		}

		/// <summary>
		/// Does nothing and returns nothing. Unity unloads unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Application
	{
		public static string loadedLevelName;

		// There are no scenes here: the level's name is logged and kept.
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Debug.Log("LoadLevel " + name);
		}
	}
}

namespace UnityEngine.EventSystems
{
	// Only so that the scripts' using directive resolves.
	internal class EventSystem { }
}
