// Stand-in for the engine's built-in components and assets (renderers, materials, meshes, textures,
// cameras, colliders, bodies, the navigation agent, animation, audio and particles): they keep their
// settings; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Unity returns null for a shader name it cannot find; this stub makes a new shader for
		/// any name.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
	}

	public class Renderer : Component {
		Material own;
		Material[] many;
		public bool enabled = true;
		public Material material {
			// Unity's getter returns this renderer's own copy of the shared material; here one
			// Diffuse material is made on first use and reused.
			get { if (own == null) own = new Material(Shader.Find("Diffuse")); return own; }
			set { own = value; }
		}
		public Material[] materials {
			get { if (many == null) many = new Material[] { material }; return many; }
			set { many = value; if (value.Length > 0) own = value[0]; }
		}
		public Bounds bounds {
			get {
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				if (filter != null && filter.sharedMesh != null) {
					Bounds local = filter.sharedMesh.bounds;
					Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
					for (int i = 0; i < 8; i++)
						world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
					return world;
				}
				return new Bounds(transform.position, new Vector3(1, 1, 1));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object {
		public Bounds bounds;
	}

	public class MeshFilter : Component {
		Mesh shared;
		public Mesh sharedMesh { get { if (shared == null) shared = new Mesh(); return shared; } set { shared = value; } }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Texture : Object {
		public int width, height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
		public float mipMapBias;
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void Apply() { }
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Camera : Behaviour {
		public static Camera main {
			get {
				foreach (GameObject go in World.Live())
					if (go.tag == "MainCamera") { Camera c = go.camera; if (c && c.enabled) return c; }
				return null;
			}
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = transform.InverseTransformDirection(p - transform.position);
			// Unity uses the camera's projection; this stub treats the view as a flat window 20
			// units high at the screen's aspect.
			return new Vector3(0.5f + local.x / (20f * Screen.width / Screen.height), 0.5f + local.y / 20f, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public AudioClip lastPlayed;
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
	}

	public class Animation : Behaviour {
		public string playing;
		public bool Play(string animation) { playing = animation; return true; }
		public bool Play() { return true; }
	}

	public class ParticleEmitter : Component {
		public float minEnergy, maxEnergy;
		public Vector3 worldVelocity, rndVelocity;
	}
	public class MeshParticleEmitter : ParticleEmitter { }
	public class ParticleAnimator : Component {
		public bool doesAnimateColor = true;
		public Color[] colorAnimation = new Color[5];
	}
	public class ParticleRenderer : Renderer { }

	public class NavMeshAgent : Behaviour {
		Vector3 target;
		bool hasPath;
		public float speed = 3.5f, stoppingDistance;
		public bool updateRotation = true, isOnOffMeshLink;
		public Vector3 destination { get { return target; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0; } }
		public void Stop() { hasPath = false; }
		/// <summary>
		/// Goes straight toward the target, at most speed times dt per frame, without the path
		/// finding Unity's agent does on a navigation mesh.
		/// </summary>
		internal void Move(float dt) {
			if (!hasPath || !enabled) return;
			Vector3 d = target - transform.position;
			if (d.magnitude <= stoppingDistance) return;
			transform.position += Vector3.ClampMagnitude(d, speed * dt);
		}
	}
}
