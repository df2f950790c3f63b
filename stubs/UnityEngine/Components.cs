// Stand-in for the Unity engine (UnityEngine): Camera (perspective and orthographic point
// conversions), legacy Animation, Animator triggers, ParticleSystem (emits, ages and moves its
// particles on frames), Mesh, MeshFilter, renderers, Material, InteractiveCloth and Texture.
// Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// Looks down its +Z; viewport and screen origin bottom-left; a point's z is its depth along the view.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f;
		public bool orthographic;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (2f * hh * aspect), 0.5f + l.y / (2f * hh), l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z);
			Vector3 l = new Vector3((position.x - 0.5f) * 2f * hh * aspect, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	// Legacy animation: states by name; a played state runs once over its clip's length on frames.
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, clip = clip }); }
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) s.enabled = s == state;
			return true;
		}

		internal override void Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += dt;
				if (s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
		}
	}

	public class Animator : Behaviour
	{
		internal List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	// Emits emissionRate particles a second from its position along its +Z from its first frame; each
	// lives startLifetime seconds, moving at its velocity.
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime;
		}

		public float startSize = 1f, startSpeed = 5f, startLifetime = 5f, emissionRate = 10f;
		float owed;
		List<Particle> live = new List<Particle>();

		public void Play() { }

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, live.Count);
			live.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size) { live = particles.Take(size).ToList(); }

		internal override void Tick(float dt)
		{
			for (int i = 0; i < live.Count; i++)
			{
				Particle p = live[i];
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				live[i] = p;
			}
			live.RemoveAll(p => p.lifetime <= 0f);
			owed += emissionRate * dt;
			Emit((int)owed);
			owed -= (int)owed;
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				live.Add(new Particle { position = transform.position, velocity = transform.rotation * Vector3.forward * startSpeed, lifetime = startLifetime });
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector3[] normals { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { return m ?? (m = new Mesh()); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		// Not carried by Instantiate: a clone's first read of material makes its own copy.
		[NonSerialized] bool own;

		public Material sharedMaterial { get { return mat; } set { mat = value; own = false; } }

		// The first read makes this renderer's own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				if (!own) { mat = mat != null ? new Material(mat) : new Material { name = "Default-Diffuse" }; own = true; }
				return mat;
			}
			set { mat = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ClothRenderer : Renderer { }

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public int renderQueue = 2000;

		public Material() { }
		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public class InteractiveCloth : Component
	{
		public Vector3 externalAcceleration, randomAcceleration;
		public Mesh mesh;
		internal List<Collider> attached = new List<Collider>();

		public void AttachToCollider(Collider collider, bool tearable = false, bool twoWayInteraction = false) { attached.Add(collider); }
	}

	public class Texture : Object { }
}
