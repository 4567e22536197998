// Stand-in for the Unity engine's player loop: scenes, messages by name, lifecycle (Awake, OnEnable,
// Start, Update, OnDisable), coroutines, Instantiate and Destroy. The host drives it through Stubs.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>Scene ids: 0 is an asset (no scene), KeptScene is DontDestroyOnLoad, others are loads.</summary>
		internal const int KeptScene = -1;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
		internal static int currentScene, loads;
		internal static string sceneName = "", pendingScene;
		internal static bool deferring;

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			scenes.Clear();
			resources.Clear();
			currentScene = 0;
			sceneName = "";
			pendingScene = null;
			deferring = false;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => g.scene != 0 && !g.destroyed && g.activeInHierarchy).ToArray();
		}

		internal static void SetScene(GameObject go, int scene)
		{
			foreach (Transform t in go.transform.Tree()) t.gameObject.scene = scene;
		}

		// ---- lifecycle ----

		static bool Live(GameObject go) { return go.scene != 0 && !deferring && go.activeInHierarchy; }

		internal static void Added(Component c)
		{
			if (c is Behaviour && Live(c.gameObject)) Wake((Behaviour)c);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		/// <summary>Sends Awake/OnEnable or OnDisable down the part of the tree whose state changed.</summary>
		internal static void ActivationChanged(GameObject root, bool activated)
		{
			if (root.scene == 0 || deferring) return;
			foreach (Transform t in root.transform.Tree())
			{
				if (!t || !ActiveUnder(t, root.transform)) continue;
				foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToArray())
				{
					if (!b) continue;
					if (activated) Wake(b);
					else
					{
						if (b.awoken && b.enabled) Call(b, "OnDisable");
						StopCoroutines(b);
					}
				}
			}
		}

		static bool ActiveUnder(Transform t, Transform root)
		{
			for (; t != root; t = t.parent)
				if (!t.gameObject.activeSelf) return false;
			return true;
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
				if (found != null) break;
			}
			return methods[key] = found;
		}

		static bool HasMethod(Component c, string name, bool withValue)
		{
			return Find(c.GetType(), name, withValue ? 1 : 0) != null || withValue && Find(c.GetType(), name, 0) != null;
		}

		/// <summary>Calls a message by name, as the engine does; an exception is logged, not thrown.</summary>
		internal static object Call(Component c, string name, object value = null, bool withValue = false)
		{
			MethodInfo m = withValue ? Find(c.GetType(), name, 1) : null;
			object[] args = m != null ? new[] { value } : new object[0];
			m = m ?? Find(c.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>Calls a message by name; an IEnumerator result runs as a coroutine.</summary>
		internal static Coroutine Message(MonoBehaviour b, string name, object value = null, bool withValue = false)
		{
			return StartCoroutine(b, Call(b, name, value, withValue) as IEnumerator);
		}

		internal static void SendMessage(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!b || !HasMethod(b, name, value != null)) continue;
				received = true;
				Message(b, name, value, value != null);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>Sends a message by name to every behaviour of the object, enabled or not.</summary>
		internal static void Broadcast(GameObject go, string name, object value = null)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (b) Message(b, name, value, value != null);
			}
		}

		// ---- frames ----

		internal static void Step(float seconds)
		{
			Time.Advance(seconds);
			MonoBehaviour[] behaviours = SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!Runs(b) || b.started) continue;
				b.started = true;
				Message(b, "Start");
			}
			// FixedUpdate runs exactly once per Step, whatever the step's length, while Unity's
			// fixed timestep can run it zero or several times in one frame. LateUpdate is never
			// sent here.
			foreach (MonoBehaviour b in behaviours) if (Runs(b)) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in behaviours) if (Runs(b)) Call(b, "Update");
			TickCoroutines();
			DG.Tweening.TweenManager.Update(Time.deltaTime);
			foreach (Camera cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
			{
				foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
					foreach (MonoBehaviour b in cam.GetComponents<MonoBehaviour>())
						if (Runs(b)) Call(b, message);
			}
			Input.EndFrame();
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				Load(scene);
			}
		}

		static bool Runs(Behaviour b) { return b && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		/// <summary>Unloads the loaded scene (kept objects stay), builds the new one, then wakes it.</summary>
		internal static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject go in objects.Where(g => g.scene > 0 && g.transform.parent == null).ToArray()) DestroyNow(go);
			currentScene = ++loads;
			sceneName = name;
			deferring = true;
			try
			{
				build();
			}
			finally
			{
				deferring = false;
			}
			foreach (GameObject go in objects.Where(g => g.scene == currentScene && g.transform.parent == null).ToArray())
			{
				if (go && go.activeInHierarchy) ActivationChanged(go, true);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Behaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator)
				{
					co.stack.Push((IEnumerator)top.Current);
					continue;
				}
				co.wait = top.Current;
				co.readyFrame = Time.frameCount + 1;
				WaitForSeconds w = co.wait as WaitForSeconds;
				if (w != null) co.readyTime = Time.time + w.seconds;
				return;
			}
			co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.readyFrame) return false;
			if (co.wait is WaitForSeconds) return Time.time >= co.readyTime;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			return true;
		}

		static void TickCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Instantiate and Destroy ----

		internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Action<Transform> place) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToArray())
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
				if (worldPositionStays)
				{
					copy.transform.position = source.transform.position;
					copy.transform.rotation = source.transform.rotation;
				}
			}
			if (place != null) place(copy.transform);
			SetScene(copy, parent != null ? parent.gameObject.scene : currentScene);
			if (Live(copy)) ActivationChanged(copy, true);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.scene = 0;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				Transform t = Clone(child.gameObject, map).transform;
				t.parentTransform = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		/// <summary>
		/// Copies the serialized fields: every field of the engine's own types, and public or
		/// [SerializeField] fields of the game's types; [NonSerialized] fields keep their new values.
		/// </summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!(o is null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// A List, Dictionary or other reference object that is not an engine Object, not an
			// array and not a [Serializable] class comes back as the same instance, so the
			// original and the clone share it. Unity's serializer gives a clone its own List, and
			// an unserialized field keeps its initializer value.
			return value;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
			// destroy a Transform and logs an error.
			if (c is Transform) go = c.gameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) ActivationChanged(go, false);
				foreach (Transform t in go.transform.Tree().ToArray())
				{
					foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().Where(b => b.awoken).ToArray()) Call(b, "OnDestroy");
					t.gameObject.destroyed = true;
					foreach (Component part in t.gameObject.components) part.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			if (c != null)
			{
				Behaviour b = c as Behaviour;
				if (b && b.awoken && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.scene != 0) Call(b, "OnDisable");
				if (b) StopCoroutines(b);
				if (b && b.awoken) Call(b, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		/// <summary>Gives a UI object a RectTransform in place of its Transform.</summary>
		internal static void UseRectTransform(GameObject go)
		{
			Transform old = go.transform;
			RectTransform rt = new RectTransform { go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.parentTransform = old.parentTransform;
			rt.children = old.children;
			foreach (Transform child in rt.children) child.parentTransform = rt;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			go.components[0] = rt;
			go.transform = rt;
			old.destroyed = true;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int readyFrame;
		internal float readyTime;
		internal bool done;
	}
}
