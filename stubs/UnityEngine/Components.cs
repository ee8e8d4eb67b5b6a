// Stand-in for the Unity engine (UnityEngine): cameras, physics, renderers, particles, animation and audio,
// written for this project from what its scripts call. Not Unity's code: nothing is drawn or heard here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Live<Camera>())
					if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = PixelRect;
			Vector3 local = new Vector3(((position.x - p.x) / p.width * 2f - 1f) * orthographicSize * p.width / p.height,
				((position.y - p.y) / p.height * 2f - 1f) * orthographicSize, 0f);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * local, r * Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect p = PixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(p.x + (local.x / (orthographicSize * p.width / p.height) + 1f) / 2f * p.width,
				p.y + (local.y / orthographicSize + 1f) / 2f * p.height, local.z);
		}
	}

	public class Collider : Behaviour { }

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		/// <summary>Where the ray enters this box, in world units along the ray, or -1.</summary>
		internal float Hit(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float enter = 0f, exit = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (ds[i] == 0f) { if (Math.Abs(os[i]) > half[i]) return -1f; continue; }
				float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit ? enter : -1f;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box collider of an active object that the ray passes through.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			float best = float.MaxValue;
			foreach (BoxCollider box in Engine.Live<BoxCollider>())
			{
				float t = box.Hit(ray);
				if (t >= 0f && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = box };
				}
			}
			return best < float.MaxValue;
		}
	}

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D { }

	/// <summary>
	/// Moves by its velocity and turns by its angular velocity (degrees a second) in each fixed step; a
	/// dynamic body also falls under gravity and takes forces. There are no collisions.
	/// </summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		Vector2 mForce;

		public void AddForce(Vector2 force) => mForce = mForce + force;

		internal void Step(float dt)
		{
			if (!isKinematic) velocity = velocity + (new Vector2(0f, -9.81f) + mForce) * dt;
			mForce = new Vector2(0f, 0f);
			transform.position = transform.position + new Vector3(velocity.x, velocity.y, 0f) * dt;
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angularVelocity * dt)) * transform.rotation;
		}
	}

	internal static class Physics2D
	{
		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>()) body.Step(dt);
		}
	}

	public class Renderer : Behaviour
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class Sprite : Object { }

	public sealed class Texture : Object { }

	public enum ParticleSystemSimulationSpace { Local, World }

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate;
		public float startSpeed;
		public ParticleSystemSimulationSpace simulationSpace;
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();
	}

	/// <summary>Plays its clip once when enabled, sending each event by SendMessage as its time is reached.</summary>
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		bool mPlaying;
		float mTime;

		internal override void OnEngineEnable()
		{
			if (clip != null && !mPlaying) { mPlaying = true; mTime = 0f; }
		}

		public void Stop() => mPlaying = false;

		internal override void Tick()
		{
			if (!mPlaying) return;
			float before = mTime;
			mTime += Time.deltaTime;
			foreach (AnimationEvent e in clip.events.ToArray())
				if ((e.time > before || (before == 0f && e.time == 0f)) && e.time <= mTime && mPlaying)
					gameObject.SendMessage(e.functionName);
			if (mTime >= clip.length) mPlaying = false;
		}
	}

	public sealed class AudioClip : Object
	{
		internal readonly float length;

		/// <summary>The length is read from the WAV header: data size over bytes per second.</summary>
		internal AudioClip(byte[] wav)
		{
			if (wav.Length >= 44) length = BitConverter.ToInt32(wav, 40) / (float)Math.Max(1, BitConverter.ToInt32(wav, 28));
		}
	}

	public sealed class AudioListener : Behaviour { }

	/// <summary>No speaker here: starting and stopping a clip is written out, one line each.</summary>
	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f, pitch = 1f, time;
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		bool mPlaying;

		public bool isPlaying => mPlaying;

		public void Play()
		{
			if (clip == null) return;
			mPlaying = true;
			Engine.Out.WriteLine("Audio " + name + ": play " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			if (!mPlaying) return;
			mPlaying = false;
			Engine.Out.WriteLine("Audio " + name + ": stop " + clip.name);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null) Engine.Out.WriteLine("Audio " + name + ": play " + oneShot.name + " once");
		}

		internal override void OnEngineEnable()
		{
			if (playOnAwake) Play();
		}

		internal override void Tick()
		{
			if (!mPlaying) return;
			time += Time.unscaledDeltaTime;
			if (!loop && time >= clip.length) { mPlaying = false; time = 0f; }
		}
	}
}
