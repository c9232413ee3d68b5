// Stand-in for Unity's built-in components and assets: Camera, AudioSource/AudioClip (a blank clip with a length;
// the source's time advances while it plays), colliders, Rigidbody, renderers, Material, textures, ParticleSystem,
// Animator. No rendering: each keeps the values the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Unlike Unity, where Camera.main is the first enabled camera tagged MainCamera,
				// this stub ignores the Camera's own enabled flag, so a disabled camera still
				// counts.
				var go = Runtime.objects.Find(o => o.tag == "MainCamera" && o.InScene && o.activeInHierarchy);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public float orthographicSize = 1f;
		public float fieldOfView = 60f;
		// orthographic mapping: the screen's height spans 2 * orthographicSize world units
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * unit / transform.lossyScale.x, (p.y - Screen.height / 2f) * unit / transform.lossyScale.y, p.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		bool playing;
		float position;
		public float time { get { return position; } set { position = clip == null ? 0 : Mathf.Clamp(value, 0, clip.length); } }
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; position = 0; }
		/// <summary>
		/// PlayOneShot plays nothing here, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		void Awake() { if (playOnAwake) Play(); }
		internal void Advance(float dt)
		{
			if (!playing || clip == null || !enabled) return;
			position += dt;
			if (position < clip.length) return;
			if (loop) position -= clip.length;
			else { position = 0; playing = false; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}

	public class Animator : Behaviour
	{
		public string state = "";
		public void Play(string stateName) { state = stateName; }
		/// <summary>
		/// Here a trigger becomes the state name at once, while Unity only sets a parameter for the
		/// controller's transitions.
		/// </summary>
		public void SetTrigger(string name) { state = name; }
	}
}
