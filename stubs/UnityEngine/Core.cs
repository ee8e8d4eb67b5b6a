// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms, written
// for this project from what its scripts call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public class Object
	{
		string mName = "";
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.Destroy(obj, false);
		/// <summary>
		/// allowDestroyingAssets is ignored, so an asset is destroyed like any other object, while
		/// Unity refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.Destroy(obj, true);
		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);
		public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool mActive = true;
		internal bool isAsset, kept;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name = "New Game Object") : this(name, false)
		{
			Engine.Register(this);
		}

		/// <summary>An asset is never in the scene: it never wakes and no level load destroys it.</summary>
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
		}

		public bool activeSelf => mActive;
		public bool activeInHierarchy => !destroyed && !isAsset && mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal void SetActiveRaw(bool value) => mActive = value;

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			return null;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}

		/// <summary>
		/// Calls the named method, private ones too, on every script of an active object; the value is
		/// passed where the method takes one argument.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					if (c.destroyed || !(c is MonoBehaviour)) continue;
					System.Reflection.MethodInfo m = Engine.FindMethod(c.GetType(), methodName, 1);
					if (m == null) continue;
					received = true;
					Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started, enabledNow;

		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();

		/// <summary>Per-frame work of the engine's own components, after the scripts' Update.</summary>
		internal virtual void Tick() { }
		internal virtual void OnEngineEnable() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField != value) { enabledField = value; Engine.Refresh(gameObject); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

		/// <summary>Runs up to the first yield at once; the engine resumes it after each Update.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
	}

	public sealed class Transform : Component
	{
		Vector3 mLocalPosition = Vector3.zero, mLocalScale = Vector3.one;
		Quaternion mLocalRotation = Quaternion.identity;
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		internal Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);

		/// <summary>A new parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				mParent?.children.Remove(this);
				mParent = value;
				mParent?.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}

		static float Div(float a, float b) => b == 0 ? a : a / b;

		internal void SetParentRaw(Transform parent)
		{
			mParent = parent;
			parent?.children.Add(this);
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent == null ? q : mParent.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 q = (mParent == null ? world : mParent.InverseTransformPoint(world)) - mLocalPosition;
			q = Quaternion.Inverse(mLocalRotation) * q;
			return new Vector3(Div(q.x, mLocalScale.x), Div(q.y, mLocalScale.y), Div(q.z, mLocalScale.z));
		}
	}
}
