// Stand-in for the Unity engine (UnityEngine): the frame loop, the life cycle of scripts, levels, and the
// small host interface that example/ and the tests drive it with. Written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Where everything that stands for the screen, speaker and host page is written.</summary>
		public static TextWriter Out = Console.Out;

		internal sealed class Routine
		{
			public IEnumerator body;
			public object wait;
			public int frame;
			public float since;
		}

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<Object> sToDestroy = new List<Object>();
		static readonly Dictionary<int, (string name, Action build)> sLevels = new Dictionary<int, (string, Action)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
		static int? sLevelToLoad;
		static float sFixedTime;
		internal static int frameCount;

		// ----- host interface -----

		/// <summary>Registers a level under its build index and name; build creates its objects.</summary>
		public static void RegisterLevel(int index, string name, Action build) => sLevels[index] = (name, build);

		/// <summary>Loads level 0, as the engine does at launch.</summary>
		public static void Launch() => LoadNow(0);

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);

		public static void SetMouse(float x, float y, bool? buttonDown = null) => Input.SetMouse(new Vector3(x, y, 0), buttonDown);

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}

		/// <summary>Ends the program: saved data is written, as on quitting the player.</summary>
		public static void Quit() => PlayerPrefs.Save();

		/// <summary>Forgets every object, level, input and clock, as a fresh start of the player.</summary>
		public static void Reset()
		{
			sObjects.Clear();
			sToDestroy.Clear();
			sLevels.Clear();
			sLevelToLoad = null;
			sFixedTime = 0;
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Resources.Forget();
			WWW.Forget();
		}

		// ----- frame loop -----

		public static void RunFrame()
		{
			WWW.Pace();
			frameCount++;
			Time.BeginFrame();
			RunStarts();
			sFixedTime += Time.deltaTime;
			while (sFixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				sFixedTime -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Live<MonoBehaviour>()) Message(b, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) Message(b, "Update");
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) ResumeRoutines(b);
			foreach (Component c in Live<Component>()) if (IsLive(c)) c.Tick();
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) Message(b, "LateUpdate");
			FlushDestroys();
			if (sLevelToLoad.HasValue) LoadNow(sLevelToLoad.Value);
			Input.EndFrame();
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in Live<MonoBehaviour>())
				{
					if (b.started || !IsLive(b)) continue;
					b.started = true;
					again = true;
					Message(b, "Start");
				}
			}
		}

		/// <summary>A snapshot of the components that are active and enabled now.</summary>
		internal static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in sObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && IsLive(c)) list.Add(t);
			return list;
		}

		static bool IsLive(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		static void Message(MonoBehaviour b, string method)
		{
			if (!IsLive(b)) return;
			MethodInfo m = FindMethod(b.GetType(), method, 0);
			if (m != null) Call(b, m, null);
		}

		/// <summary>The named method of the most derived class that has one, private ones included.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
		{
			if (sMethods.TryGetValue((type, name, maxArgs), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= maxArgs);
			return sMethods[(type, name, maxArgs)] = found;
		}

		/// <summary>A script's exception is logged and the frame goes on, as in the player.</summary>
		internal static void Call(object target, MethodInfo method, object[] args)
		{
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		// ----- life cycle -----

		internal static void Register(GameObject go) => sObjects.Add(go);

		/// <summary>Sends Awake, OnEnable and OnDisable where a change of activity calls for them.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				bool live = IsLive(c);
				if (live && !c.awoken)
				{
					c.awoken = true;
					if (c is MonoBehaviour b) Message(b, "Awake");
				}
				if (live == c.enabledNow || c.destroyed || live != IsLive(c)) continue;
				if (!live) { Disable(c); continue; }
				c.enabledNow = true;
				c.OnEngineEnable();
				if (c is MonoBehaviour mb) Message(mb, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (now) DestroyNow(obj);
			else if (!sToDestroy.Contains(obj)) sToDestroy.Add(obj);
		}

		static void FlushDestroys()
		{
			Object[] list = sToDestroy.ToArray();
			sToDestroy.Clear();
			foreach (Object o in list) DestroyNow(o);
		}

		/// <summary>
		/// Sends only OnDisable: Unity also calls OnDestroy on each script of a destroyed object,
		/// which this stub never does.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			// A Transform given here takes its whole object down, while Unity refuses to destroy a
			// Transform and logs an error instead.
			if (obj is Component c && !(c is Transform))
			{
				Disable(c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component comp in go.components) { Disable(comp); comp.destroyed = true; }
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
			sObjects.Remove(go);
		}

		/// <summary>Sends OnDisable; coroutines stop when the object goes inactive, not when a script is disabled.</summary>
		static void Disable(Component c)
		{
			if (!c.enabledNow) return;
			c.enabledNow = false;
			if (!(c is MonoBehaviour b)) return;
			if (!b.gameObject.activeInHierarchy) b.routines.Clear();
			MethodInfo m = FindMethod(b.GetType(), "OnDisable", 0);
			if (m != null) Call(b, m, null);
		}

		internal static void Keep(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.kept = true;
		}

		static bool IsKept(GameObject go) => go.kept || (go.transform.parent != null && IsKept(go.transform.parent.gameObject));

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in sObjects)
				if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
			return null;
		}

		// ----- levels -----

		internal static bool HasLevel(int index) => sLevels.ContainsKey(index);

		internal static void RequestLevel(int index) => sLevelToLoad = index;

		internal static void RequestLevel(string name)
		{
			foreach (KeyValuePair<int, (string name, Action build)> level in sLevels)
				if (level.Value.name == name) { sLevelToLoad = level.Key; return; }
			Debug.LogError("Level '" + name + "' is not in the build");
		}

		static void LoadNow(int index)
		{
			sLevelToLoad = null;
			if (!sLevels.ContainsKey(index)) { Debug.LogError("Level " + index + " is not in the build"); return; }
			GameObject[] survivors = sObjects.Where(IsKept).ToArray();
			foreach (GameObject go in sObjects.ToArray())
				if (!IsKept(go) && go.transform.parent == null) DestroyNow(go);
			sLevels[index].build();
			foreach (GameObject go in survivors) go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
		}

		// ----- coroutines -----

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { body = body };
			owner.routines.Add(r);
			Step(owner, r);
		}

		static void Step(MonoBehaviour owner, Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more) { owner.routines.Remove(r); return; }
			r.wait = r.body.Current;
			r.frame = frameCount;
			r.since = Time.time;
		}

		static void ResumeRoutines(MonoBehaviour owner)
		{
			foreach (Routine r in owner.routines.ToArray())
			{
				if (!owner.routines.Contains(r) || r.frame >= frameCount) continue;
				// Any yielded value other than WaitForSeconds or WWW resumes the routine after the
				// next frame's Update. Unity runs some yield instructions, such as
				// WaitForEndOfFrame, at other points of the frame.
				bool ready = r.wait is WaitForSeconds w ? Time.time - r.since >= w.seconds - 1e-5f
					: r.wait is WWW www ? www.isDone
					: true;
				if (ready) Step(owner, r);
			}
		}

		// ----- Instantiate -----

		/// <summary>
		/// Clones the whole hierarchy with its components; a field that pointed inside the original points
		/// at the matching object of the clone. The clone has no parent.
		/// </summary>
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			Refresh(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name, where Unity adds "(Clone)" to it.
			GameObject go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			go.SetActiveRaw(source.activeSelf);
			go.transform.SetParentRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
			// Copies every instance field of the script's own classes, private and non-serialized
			// ones too. Unity copies only serialized fields and leaves the rest at the values the
			// new script starts with.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}

		/// <summary>
		/// Only engine objects, arrays and generic lists get new values here. Any other reference,
		/// a plain serializable class included, is shared with the original, where Unity gives the
		/// clone its own copy.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
