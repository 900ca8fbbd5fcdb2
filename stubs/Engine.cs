// Stand-in for the Unity engine's player loop (Unity is not here). The driver API for the host:
// register scenes by name, build one, step frames of game time, set the pointer, keys and the
// object under the pointer, deliver touches between objects, list what is active, and a quit flag.
// Per frame: Start before a behaviour's first Update, the touches the host asked for, Update,
// coroutines, InvokeRepeating, scene loads, then the destroys of the frame (with OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Game seconds that a LoadSceneAsync takes.</summary>
		public const float SceneLoadSeconds = 1f;

		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<Object> s_Destroys = new List<Object>();
		static readonly List<Routine> s_Routines = new List<Routine>();
		static readonly List<Repeat> s_Repeats = new List<Repeat>();
		static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_Defer;
		static int s_Frame;
		static bool s_PointerHeld, s_WasHeld;
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly List<Action> s_Touches = new List<Action>();

		/// <summary>Set by Application.Quit; the host stops when it is set.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>What Physics.Raycast of a pointer ray hits; null for nothing.</summary>
		internal static GameObject UnderPointer { get; private set; }

		// ---- scenes ----

		/// <summary>What LoadSceneAsync(name) builds: the builder creates the scene's objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		/// <summary>Destroys the current scene's objects and builds the named one; Awake runs
		/// once the whole scene is there, Start on the next frame.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject root in new List<GameObject>(s_Roots))
			{
				QueueDestroy(root);
			}
			FlushDestroys();
			s_Defer++;
			try
			{
				s_Scenes[name]();
			}
			finally
			{
				s_Defer--;
			}
			FlushAwake();
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.m_Scene = name;
			s_Loads.Add(op);
			return op;
		}

		// ---- the frame ----

		/// <summary>Runs one frame of `seconds` game seconds (Time.deltaTime = seconds * timeScale).</summary>
		public static void Step(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			s_Frame++;

			Input.s_Held = s_PointerHeld;
			Input.s_Down = s_PointerHeld && !s_WasHeld;
			Input.s_Up = !s_PointerHeld && s_WasHeld;
			s_WasHeld = s_PointerHeld;
			Input.s_KeysDown.Clear();
			Input.s_KeysDown.UnionWith(s_Keys);
			s_Keys.Clear();

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject root in new List<GameObject>(s_Roots))
			{
				CollectActive(root, behaviours);
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && !b.m_Started)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			List<Action> touches = new List<Action>(s_Touches);
			s_Touches.Clear();
			foreach (Action touch in touches)
			{
				touch();
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && b.m_Started)
				{
					Send(b, "Update");
				}
			}
			RunRoutines();
			RunRepeats();
			RunLoads(Time.deltaTime);
			FlushDestroys();
		}

		static bool Runs(MonoBehaviour b)
		{
			return b && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void CollectActive(GameObject go, List<MonoBehaviour> into)
		{
			if (!go.m_ActiveSelf || go.m_Destroyed)
			{
				return;
			}
			foreach (Component c in go.m_Components)
			{
				if (c is MonoBehaviour b)
				{
					into.Add(b);
				}
			}
			foreach (Transform child in new List<Transform>(go.transform.m_Children))
			{
				CollectActive(child.gameObject, into);
			}
		}

		// ---- input ----

		/// <summary>The pointer for the next frame: where it is (screen = world x and y), whether
		/// the button is held, and what object is under it.</summary>
		public static void SetPointer(Vector3 position, bool held, GameObject under)
		{
			Input.mousePosition = position;
			s_PointerHeld = held;
			UnderPointer = under;
		}

		/// <summary>The key is down for the next frame only.</summary>
		public static void PressKey(KeyCode key)
		{
			s_Keys.Add(key);
		}

		// ---- touches ----

		/// <summary>A and B touch in the next frame (after Start, before Update, as physics runs):
		/// OnCollisionEnter on the scripts of both, each told of the other's collider, with one
		/// contact midway between them.</summary>
		public static void Collide(GameObject a, GameObject b)
		{
			s_Touches.Add(() =>
			{
				Vector3 mid = (a.transform.position + b.transform.position) * 0.5f;
				ContactPoint[] contacts = { new ContactPoint { point = mid } };
				Send(a, "OnCollisionEnter", new Collision { collider = b.GetComponent<Collider>(), contacts = contacts });
				Send(b, "OnCollisionEnter", new Collision { collider = a.GetComponent<Collider>(), contacts = contacts });
			});
		}

		/// <summary>In the next frame, OnTriggerEnter, OnTriggerStay or OnTriggerExit (kind "Enter",
		/// "Stay", "Exit") on the area's scripts, with the other object's collider.</summary>
		public static void Trigger(string kind, GameObject area, GameObject other)
		{
			s_Touches.Add(() => Send(area, "OnTrigger" + kind, other.GetComponent<Collider>()));
		}

		/// <summary>Calls the message on every script of an active object.</summary>
		static void Send(GameObject go, string method, object arg)
		{
			if (!go || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in new List<Component>(go.m_Components))
			{
				if (c is MonoBehaviour b && b)
				{
					Send(b, method, arg);
				}
			}
		}

		// ---- the scene, for the host ----

		/// <summary>The object at a path or with a name, or null; unlike GameObject.Find, makes nothing.</summary>
		public static GameObject Lookup(string nameOrPath)
		{
			return Find(nameOrPath, false);
		}

		/// <summary>Active scene objects, parents before children.</summary>
		public static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in s_Roots)
			{
				AddActive(root, list);
			}
			return list;
		}

		static void AddActive(GameObject go, List<GameObject> list)
		{
			if (go.m_ActiveSelf && !go.m_Destroyed)
			{
				list.Add(go);
				foreach (Transform child in go.transform.m_Children)
				{
					AddActive(child.gameObject, list);
				}
			}
		}

		/// <summary>"/A/B/C" for an object C under B under the root A.</summary>
		public static string PathOf(GameObject go)
		{
			string path = "";
			for (Transform t = go.transform; t != null; t = t.m_Parent)
			{
				path = "/" + t.name + path;
			}
			return path;
		}

		/// <summary>The script on the object whose class has that name, or null.</summary>
		public static Component FindComponent(GameObject go, string typeName)
		{
			foreach (Component c in go.m_Components)
			{
				if (c && c.GetType().Name == typeName)
				{
					return c;
				}
			}
			return null;
		}

		// ---- placeholders and the object tree (for the stand-ins) ----

		internal static void AddRoot(GameObject go)
		{
			if (IndexOf(s_Roots, go) < 0)
			{
				s_Roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			Remove(s_Roots, go);
		}

		/// <summary>By reference: a destroyed object equals null and every other destroyed one.</summary>
		internal static int IndexOf<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
				{
					return i;
				}
			}
			return -1;
		}

		internal static void Remove<T>(List<T> list, T item) where T : class
		{
			int i = IndexOf(list, item);
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
		}

		internal static GameObject FindOrCreate(string nameOrPath)
		{
			return Find(nameOrPath, true);
		}

		static GameObject Find(string nameOrPath, bool create)
		{
			string trimmed = nameOrPath.Trim('/');
			if (trimmed.Length == 0)
			{
				return null;
			}
			if (nameOrPath.IndexOf('/') < 0)
			{
				GameObject found = FindByName(trimmed, true) ?? FindByName(trimmed, false);
				return found != null || !create ? found : new GameObject(trimmed);
			}
			Transform at = null;
			foreach (string segment in trimmed.Split('/'))
			{
				GameObject next = ChildNamed(at, segment);
				if (next == null)
				{
					if (!create)
					{
						return null;
					}
					next = new GameObject(segment);
					if (at != null)
					{
						next.transform.SetParentInternal(at);
						next.transform.localPosition = Vector3.zero;
					}
				}
				at = next.transform;
			}
			return at.gameObject;
		}

		static GameObject ChildNamed(Transform parent, string name)
		{
			List<GameObject> candidates = new List<GameObject>();
			if (parent == null)
			{
				candidates.AddRange(s_Roots);
			}
			else
			{
				foreach (Transform t in parent.m_Children)
				{
					candidates.Add(t.gameObject);
				}
			}
			GameObject inactive = null;
			foreach (GameObject go in candidates)
			{
				if (!go.m_Destroyed && go.name == name)
				{
					if (go.m_ActiveSelf)
					{
						return go;
					}
					inactive = inactive ?? go;
				}
			}
			return inactive;
		}

		static GameObject FindByName(string name, bool activeOnly)
		{
			// The newest root first: of two objects with one name, the one made last is found (the
			// ball in play rather than the menu's ball).
			Stack<GameObject> stack = new Stack<GameObject>(s_Roots);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf))
				{
					continue;
				}
				if (go.name == name)
				{
					return go;
				}
				List<Transform> children = go.transform.m_Children;
				for (int i = children.Count - 1; i >= 0; i--)
				{
					stack.Push(children[i].gameObject);
				}
			}
			return null;
		}

		internal static Component FindInChildren(GameObject go, Type type)
		{
			Component c = go.Get(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in go.transform.m_Children)
			{
				c = FindInChildren(child.gameObject, type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		internal static void CollectInChildren<T>(GameObject go, List<T> into)
		{
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && c is T t)
				{
					into.Add(t);
				}
			}
			foreach (Transform child in go.transform.m_Children)
			{
				if (!child.gameObject.m_Destroyed)
				{
					CollectInChildren(child.gameObject, into);
				}
			}
		}

		internal static IEnumerable<T> SceneComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject root in s_Roots)
			{
				CollectInChildren(root, list);
			}
			return list;
		}

		// ---- Awake ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !c.gameObject.m_InScene || !c.gameObject.activeInHierarchy)
			{
				return;
			}
			if (s_Defer > 0)
			{
				s_PendingAwake.Add(b);
			}
			else
			{
				Awake(b);
			}
		}

		static void Awake(MonoBehaviour b)
		{
			if (!b.m_Awoken && b && b.gameObject.activeInHierarchy)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
		}

		static void FlushAwake()
		{
			if (s_Defer > 0)
			{
				return;
			}
			List<MonoBehaviour> pending = new List<MonoBehaviour>(s_PendingAwake);
			s_PendingAwake.Clear();
			foreach (MonoBehaviour b in pending)
			{
				Awake(b);
			}
		}

		/// <summary>Scripts on objects that have just become active get their Awake.</summary>
		internal static void AwakeTree(GameObject go)
		{
			if (!go.m_InScene || !go.m_ActiveSelf)
			{
				return;
			}
			foreach (Component c in new List<Component>(go.m_Components))
			{
				if (c is MonoBehaviour b)
				{
					Awake(b);
				}
			}
			foreach (Transform child in new List<Transform>(go.transform.m_Children))
			{
				AwakeTree(child.gameObject);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			if (original is GameObject go)
			{
				return CloneObject(go);
			}
			if (original is Component c)
			{
				GameObject copy = CloneObject(c.gameObject);
				return copy.m_Components[IndexOf(c.gameObject.m_Components, c)];
			}
			Object other = original.ShallowCopy();
			other.name = original.name + "(Clone)";
			return other;
		}

		/// <summary>A copy of the object with its children and components, in the scene at the
		/// original's place; references into the copied tree point at the copies.</summary>
		static GameObject CloneObject(GameObject original)
		{
			s_Defer++;
			GameObject copy;
			try
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				copy = CopyTree(original, map);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component from)
					{
						CopyFields(from, (Component)pair.Value, map);
					}
				}
				copy.name = original.name + "(Clone)";
				copy.transform.localPosition = original.transform.position;
			}
			finally
			{
				s_Defer--;
			}
			AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.m_ActiveSelf = original.m_ActiveSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.m_Components)
			{
				if (!(c is Transform) && !c.m_Destroyed)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType());
					cc.m_GameObject = copy;
					copy.m_Components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in original.transform.m_Children)
			{
				if (!child.gameObject.m_Destroyed)
				{
					GameObject cc = CopyTree(child.gameObject, map);
					cc.transform.m_Parent = copy.transform;
					copy.transform.m_Children.Add(cc.transform);
					RemoveRoot(cc);
				}
			}
			return copy;
		}

		static readonly HashSet<string> s_EngineFields = new HashSet<string> { "m_GameObject", "m_Parent", "m_Children", "m_Awoken", "m_Started", "m_Destroyed" };

		/// <summary>The stand-ins' own state is copied whole; a game script's public fields are
		/// copied, as Unity copies what the inspector holds.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (s_EngineFields.Contains(f.Name) || (!f.IsPublic && t.Assembly != typeof(Engine).Assembly) || f.IsInitOnly)
					{
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
			{
				return mapped;
			}
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if (IndexOf(s_Destroys, obj) < 0)
			{
				s_Destroys.Add(obj);
			}
		}

		static void FlushDestroys()
		{
			while (s_Destroys.Count > 0)
			{
				Object obj = s_Destroys[0];
				s_Destroys.RemoveAt(0);
				if (obj.m_Destroyed)
				{
					continue;
				}
				if (obj is GameObject go)
				{
					DestroyTree(go);
					if (go.transform.m_Parent != null)
					{
						Remove(go.transform.m_Parent.m_Children, go.transform);
					}
					RemoveRoot(go);
				}
				else if (obj is Component c)
				{
					if (c is Transform)
					{
						continue;
					}
					DestroyComponent(c);
					Remove(c.gameObject.m_Components, c);
				}
				else
				{
					obj.m_Destroyed = true;
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in new List<Transform>(go.transform.m_Children))
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in new List<Component>(go.m_Components))
			{
				DestroyComponent(c);
			}
			go.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed)
			{
				Send(b, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		// ---- coroutines and InvokeRepeating ----

		class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public WaitForSeconds Waiting;
			public int Frame;
		}

		class Repeat
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Next;
			public float Rate;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { Owner = owner, Body = routine, Frame = s_Frame };
			s_Routines.Add(r);
			Advance(r);
		}

		/// <summary>Runs the routine up to its next yield; a WaitForSeconds counts from there.</summary>
		static void Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.Body.MoveNext();
			}
			catch (Exception e)
			{
				Report(e, r.Owner, IteratorName(r.Body));
				more = false;
			}
			if (!more)
			{
				s_Routines.Remove(r);
				return;
			}
			r.Waiting = r.Body.Current as WaitForSeconds;
			if (r.Waiting != null)
			{
				r.Waiting.m_Until = Time.time + r.Waiting.m_Seconds;
			}
		}

		/// <summary>"Example" for the compiler's "&lt;Example&gt;d__5".</summary>
		static string IteratorName(IEnumerator routine)
		{
			string name = routine.GetType().Name;
			int end = name.IndexOf('>');
			return name.StartsWith("<") && end > 0 ? name.Substring(1, end - 1) : name;
		}

		static void RunRoutines()
		{
			foreach (Routine r in new List<Routine>(s_Routines))
			{
				if (!r.Owner || !r.Owner.gameObject.activeInHierarchy)
				{
					s_Routines.Remove(r);
					continue;
				}
				if (r.Frame == s_Frame)
				{
					continue;
				}
				if (r.Waiting == null || Time.time >= r.Waiting.m_Until)
				{
					r.Frame = s_Frame;
					Advance(r);
				}
			}
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Repeats.Add(new Repeat { Owner = owner, Method = method, Next = Time.time + time, Rate = rate });
		}

		static void RunRepeats()
		{
			foreach (Repeat r in new List<Repeat>(s_Repeats))
			{
				if (!r.Owner)
				{
					s_Repeats.Remove(r);
					continue;
				}
				while (r.Owner && r.Owner.gameObject.activeInHierarchy && Time.time >= r.Next)
				{
					r.Next += r.Rate > 0f ? r.Rate : float.PositiveInfinity;
					Send(r.Owner, r.Method);
				}
			}
		}

		// ---- scene loads ----

		static void RunLoads(float seconds)
		{
			foreach (AsyncOperation op in new List<AsyncOperation>(s_Loads))
			{
				op.m_Elapsed += seconds;
				if (op.m_Elapsed >= SceneLoadSeconds && op.allowSceneActivation)
				{
					s_Loads.Remove(op);
					LoadScene(op.m_Scene);
					op.m_Done = true;
				}
			}
		}

		// ---- messages ----

		/// <summary>Calls the script's method of that name (private too) if it has one; an exception
		/// is printed on one line and the frame goes on, as Unity's console does.</summary>
		static void Send(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = MethodOf(b.GetType(), method, args.Length);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e, b, method);
			}
		}

		static void Report(Exception e, MonoBehaviour b, string method)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + b.GetType().Name + "." + method + ")");
		}

		static MethodInfo MethodOf(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}
	}
}
