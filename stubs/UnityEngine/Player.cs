// Stand-in of the game engine's player loop: the host side that no script calls. It keeps the
// scene's objects, calls the scripts' lifecycle methods by name, runs coroutines, loads scenes
// through builders the host registers, holds the input state and records the GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> awakeLater = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building;
		static float fixedAccum;
		internal static int frame;

		// Game seconds a frame lasts (before Time.timeScale).
		const float frameTime = 1f / 60f;
		/// <summary>Called each frame after OnGUI, before the end of the frame.</summary>
		public static Action afterGUI;

		public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

		/// <summary>Loads a scene at once: the same as a script's Application.LoadLevel at the end of a frame.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in SceneObjects().ToList())
				if (!go.transform.root.gameObject.kept && go.transform.parent == null) DestroyNow(go);
			Application.level = name;
			Debug.Log("Scene loaded: " + name);
			Build(builders[name]);
		}

		// Runs code that makes objects as a scene load does: Awake runs once it has set their fields.
		static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0)
			{
				List<MonoBehaviour> list = awakeLater.ToList();
				awakeLater.Clear();
				foreach (MonoBehaviour m in list) TryAwake(m);
			}
		}

		/// <summary>Marks an object the host built as an asset (a prefab): it gets no calls and Find does not see it.</summary>
		public static T MakeAsset<T>(T go) where T : Object
		{
			GameObject g = go as GameObject ?? ((Component)(object)go).gameObject;
			g.isAsset = true;
			return go;
		}

		/// <summary>The scene's objects, in creation order.</summary>
		public static GameObject[] Objects() { return SceneObjects().ToArray(); }

		/// <summary>Destroys every object and clears all engine state: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear(); toDestroy.Clear(); coroutines.Clear(); awakeLater.Clear();
			Application.level = ""; Application.pendingLevel = null;
			Time.gameTime = 0; Time.timeScale = 1; fixedAccum = 0; frame = 0; mouseTarget = null;
			Input.held.Clear(); Input.before.Clear(); Input.axes.Clear(); Input.mousePosition = Vector3.zero;
			GUI.Reset(); PlayerPrefs.Reload(); AudioSource.played.Clear();
		}

		// ---- input, set by the host before a frame ----
		public static void SetKey(string name, bool down) { if (down) Input.held.Add(name); else Input.held.Remove(name); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		/// <summary>Calls a method by name on every script of the object, as the engine does for collisions and mouse events.</summary>
		public static void Send(GameObject go, string method, object value) { Send(go, method, value, true); }

		// ---- the frame ----
		public static void Frame()
		{
			frame++;
			// Every frame lasts a fixed 1/60 game second, scaled by timeScale, whatever real time
			// passes, whereas Unity measures the frame's real duration.
			Time.frameDelta = frameTime * Time.timeScale;
			Time.gameTime += Time.frameDelta;
			RunStarts();
			fixedAccum += Time.frameDelta;
			while (fixedAccum >= Time.fixedDelta - 1e-6f)
			{
				fixedAccum -= Time.fixedDelta;
				Time.inFixed = true;
				try
				{
					CallAll("FixedUpdate");
					foreach (Rigidbody body in Components<Rigidbody>()) body.Step(Time.fixedDelta);
				}
				finally { Time.inFixed = false; }
			}
			DeliverMouse();
			CallAll("Update");
			StepCoroutines();
			CallAll("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once a frame here, where Unity calls it once per GUI event, at least for
			// layout and for repaint.
			CallAll("OnGUI");
			GUI.EndFrame();
			if (afterGUI != null) afterGUI();
			EndOfFrame();
		}


		// ---- the mouse over colliders: OnMouseDown, OnMouseDrag, OnMouseUp ----
		static GameObject mouseTarget;

		static void DeliverMouse()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = Pick();
				Send(mouseTarget, "OnMouseDown", null, false);
			}
			else if (Input.GetMouseButton(0)) Send(mouseTarget, "OnMouseDrag", null, false);
			if (Input.GetMouseButtonUp(0)) Send(mouseTarget, "OnMouseUp", null, false);
		}

		/// <summary>The object whose collider is nearest under the mouse pointer, seen from the main camera.</summary>
		static GameObject Pick()
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			Vector3 m = Input.mousePosition;
			Vector3 from = cam.ScreenToWorldPoint(new Vector3(m.x, m.y, cam.nearClipPlane));
			Vector3 dir = (cam.ScreenToWorldPoint(new Vector3(m.x, m.y, cam.nearClipPlane + 1)) - from).normalized;
			GameObject best = null;
			float nearest = float.MaxValue;
			foreach (Collider c in Components<Collider>())
			{
				if (!c.enabled) continue;
				Vector3 center = Vector3.zero, size = Vector3.zero;
				// Every collider is tested as a box in its own space, a sphere as its enclosing
				// cube and a mesh as its bounds, whereas Unity's picking tests the true shapes.
				if (c is BoxCollider) { center = ((BoxCollider)c).center; size = ((BoxCollider)c).size; }
				else if (c is SphereCollider) { center = ((SphereCollider)c).center; size = Vector3.one * ((SphereCollider)c).radius * 2; }
				else if (c is MeshCollider && ((MeshCollider)c).sharedMesh != null)
				{
					((MeshCollider)c).sharedMesh.RecalculateBounds();
					center = ((MeshCollider)c).sharedMesh.bounds.center; size = ((MeshCollider)c).sharedMesh.bounds.size;
				}
				Matrix4x4 toLocal = c.transform.worldToLocalMatrix;
				float? hit = HitBox(toLocal.MultiplyPoint3x4(from), toLocal.MultiplyVector(dir), center - size / 2, center + size / 2);
				if (hit.HasValue)
				{
					float d = Vector3.Distance(from, c.transform.localToWorldMatrix.MultiplyPoint3x4(toLocal.MultiplyPoint3x4(from) + toLocal.MultiplyVector(dir) * hit.Value));
					if (d < nearest) { nearest = d; best = c.gameObject; }
				}
			}
			return best;
		}

		// Slab test of a ray against a box; the ray parameter of the entry, or null.
		static float? HitBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float enter = 0, exit = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) return null; continue; }
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(a, b));
				exit = Math.Min(exit, Math.Max(a, b));
			}
			return enter <= exit ? enter : (float?)null;
		}

		static void EndOfFrame()
		{
			foreach (Object o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			Input.before.Clear();
			Input.before.UnionWith(Input.held);
			if (Application.pendingLevel != null)
			{
				string name = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadScene(name);
			}
		}

		// ---- the scene's objects ----
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.isAsset; }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !IsAsset(g)).ToList(); }
		internal static IEnumerable<T> Components<T>() where T : Component
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();
		}
		static IEnumerable<MonoBehaviour> Live() { return Components<MonoBehaviour>().Where(m => m.enabled && m.awoken); }

		internal static void Added(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null) return;
			if (building > 0) awakeLater.Add(m); else TryAwake(m);
		}

		internal static void Activated(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
				foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (building > 0) awakeLater.Add(m); else TryAwake(m);
		}

		static void TryAwake(MonoBehaviour m)
		{
			if (m.awoken || m.destroyed || IsAsset(m.gameObject) || !m.gameObject.activeInHierarchy) return;
			m.awoken = true;
			// Only Awake runs here; Unity follows it with OnEnable, which this stub never calls.
			Call(m, "Awake", null, false);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour m in Live().Where(m => !m.started).ToList())
			{
				if (m.started || m.destroyed) continue;
				m.started = true;
				Call(m, "Start", null, false);
			}
		}

		static void CallAll(string method)
		{
			RunStarts();
			foreach (MonoBehaviour m in Live().ToList())
				if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, method, null, false);
		}

		static MethodInfo Method(Type type, string name, bool withArg)
		{
			string key = type.FullName + "." + name + (withArg ? "/1" : "/0");
			MethodInfo mi;
			if (!methods.TryGetValue(key, out mi))
			{
				for (Type t = type; t != null && mi == null; t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArg ? 1 : 0));
				if (mi == null && withArg) mi = Method(type, name, false);
				methods[key] = mi;
			}
			return mi;
		}

		static void Call(MonoBehaviour m, string name, object arg, bool withArg)
		{
			MethodInfo mi = Method(m.GetType(), name, withArg);
			if (mi == null) return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator) StartCoroutine(m, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Report(Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void Send(GameObject go, string method, object value, bool withArg)
		{
			if (!go) return;
			foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
				if (!m.destroyed && m.awoken) Call(m, method, value, withArg);
		}

		// ---- destroy ----
		internal static void DestroyLater(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				{
					// Scripts get only OnDestroy, not the OnDisable that Unity calls first.
					foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
						if (m.awoken) Call(m, "OnDestroy", null, false);
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				// Destroying a Transform is ignored silently, whereas Unity refuses it with an
				// error.
				if (c is Transform) return;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null, false);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			co.startFrame = frame;
			return co;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.startFrame == frame) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				object w = co.waitingFor;
				if (w is WaitForSeconds && Time.gameTime < co.resumeAt) continue;
				// The network answers within a frame: the loop runs faster than real time.
				if (w is WWW) ((WWW)w).Wait();
				if (w is Coroutine && !((Coroutine)w).done) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine co)
		{
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
				// Any value not handled above, null included, resumes at the next frame's
				// coroutine step after Update; Unity resumes some yield instructions, such as
				// those that wait for the fixed step or the end of the frame, at other points.
				co.waitingFor = cur;
				if (cur is WaitForSeconds) co.resumeAt = Time.gameTime + ((WaitForSeconds)cur).seconds;
				return;
			}
			co.done = true;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = (GameObject)Clone(c.gameObject, position, rotation);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			GameObject src = original as GameObject;
			if (src == null) return ((Asset)original).Copy();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			building++;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map, made);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			finally { building--; }
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject go in made)
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
				{
					awakeLater.Remove(m);
					if (building > 0) awakeLater.Add(m); else TryAwake(m);
				}
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			made.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
			go.transform.parentT = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.owner = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.Where(t => !t.destroyed)) CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Player).Assembly;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (t == typeof(MonoBehaviour) && !f.IsPublic)) continue;
					if (engine || t.Assembly == typeof(Player).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			System.Array a = value as System.Array;
			if (a != null && !a.GetType().GetElementType().IsPrimitive)
			{
				System.Array copy = (System.Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (a != null) return a.Clone();
			// Class fields other than engine objects and arrays, such as lists, are copied by
			// reference, so the clone shares them with the original; Unity's Instantiate gives the
			// clone its own copies of serialized lists and classes.
			return value;
		}
	}
}
