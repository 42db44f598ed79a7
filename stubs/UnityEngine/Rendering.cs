// Stand-in for the Unity engine (not Unity's code): cameras, lights, renderers, meshes, materials,
// textures, colliders and particles. Nothing is drawn: these keep state and do the maths.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		internal float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public RenderTexture targetTexture;
		internal Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.active && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		internal float aspect { get { Rect r = pixelRect; return r.height == 0f ? 1f : r.width / r.height; } }

		/// <summary>Nothing is drawn.</summary>
		public void Render() { }

		float HalfHeightAt(float depth)
		{
			return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeightAt(local.z);
			float hw = hh * aspect;
			if (hh == 0f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * hw), 0.5f + local.y / (2f * hh), local.z);
		}

		internal Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeightAt(v.z);
			float hw = hh * aspect;
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}

	public partial class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public partial class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;
		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new Material[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = false; }
		}

		/// <summary>The renderer's own copies of its materials, made on first use, as Unity does.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
			set
			{
				if (shared.Length == 0)
					shared = new Material[1];
				shared[0] = value;
				instanced = true;
			}
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Collider.WorldBounds(transform, local);
			}
		}

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			instanced = false;
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class LineRenderer : Renderer
	{
		/// <summary>
		/// These three calls keep nothing in this stub: the vertex count, the positions and the
		/// widths are dropped, so nothing can be read back. Unity's LineRenderer stores them and
		/// draws the line from them.
		/// </summary>
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
	}

	public partial class MeshFilter : Component
	{
		Mesh shared_mesh;
		bool instanced;

		public Mesh sharedMesh
		{
			get { return shared_mesh; }
			set { shared_mesh = value; instanced = false; }
		}

		public Mesh mesh
		{
			get
			{
				if (!instanced && shared_mesh != null)
				{
					shared_mesh = shared_mesh.Copy();
					instanced = true;
				}
				if (shared_mesh == null)
				{
					shared_mesh = new Mesh();
					instanced = true;
				}
				return shared_mesh;
			}
			set { shared_mesh = value; instanced = true; }
		}

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			instanced = false;
		}
	}

	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed partial class Mesh : Object
	{
		Vector3[] mesh_vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		Bounds mesh_bounds;

		public Mesh() { name = ""; }

		public Vector3[] vertices
		{
			get { return (Vector3[])mesh_vertices.Clone(); }
			set { mesh_vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		internal Bounds bounds { get { return mesh_bounds; } }

		internal Mesh Copy()
		{
			Mesh m = new Mesh { name = name };
			m.mesh_vertices = (Vector3[])mesh_vertices.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.triangles = (int[])triangles.Clone();
			m.mesh_bounds = mesh_bounds;
			return m;
		}

		internal void RecalculateBounds()
		{
			if (mesh_vertices.Length == 0)
			{
				mesh_bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(mesh_vertices[0], Vector3.zero);
			foreach (Vector3 v in mesh_vertices)
				b.Encapsulate(v);
			mesh_bounds = b;
		}

		/// <summary>Appends every instance's vertices, moved by its matrix, with their UVs and triangles.</summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
					continue;
				int offset = verts.Count;
				foreach (Vector3 v in ci.mesh.mesh_vertices)
					verts.Add(ci.transform.MultiplyPoint(v));
				for (int i = 0; i < ci.mesh.mesh_vertices.Length; i++)
					uvs.Add(i < ci.mesh.uv.Length ? ci.mesh.uv[i] : Vector2.zero);
				foreach (int t in ci.mesh.triangles)
					tris.Add(t + offset);
			}
			vertices = verts.ToArray();
			uv = uvs.ToArray();
			triangles = tris.ToArray();
		}
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// This stub always returns a new Shader that carries the requested name, even for a name
		/// that does not exist. Unity's Shader.Find returns null when no shader of that name is
		/// found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
			shader = source.shader;
		}

		public void CopyPropertiesFromMaterial(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			CopyPropertiesFromMaterial((Material)original);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.clear;
		}

		public void SetColor(string name, Color c) { colors[name] = c; }

		internal Texture GetTexture(string name)
		{
			Texture t;
			return textures.TryGetValue(name, out t) ? t : null;
		}

		internal void SetTexture(string name, Texture t) { textures[name] = t; }

		internal Vector2 GetTextureOffset(string name)
		{
			Vector2 v;
			return offsets.TryGetValue(name, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }

		public void SetTextureScale(string name, Vector2 scale) { scales[name] = scale; }
	}

	public partial class Texture : Object
	{
		public virtual int width { get; internal set; }
		public virtual int height { get; internal set; }
	}

	public partial class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height)
					pixels = new Color[width * height];
				return pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0)
				return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				Pixels[y * width + x] = c;
		}

		/// <summary>
		/// Nothing is uploaded here, because the stub draws nothing. SetPixel already writes
		/// straight into the array that GetPixel and EncodeToPNG read. Unity's Apply copies the
		/// pending pixel changes to the graphics card.
		/// </summary>
		public void Apply() { }

		/// <summary>Reads the screen into the texture: nothing is drawn here, so the screen reads as black.</summary>
		public void ReadPixels(Rect source, int dest_x, int dest_y)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(dest_x + x, dest_y + y, Color.black);
		}

		/// <summary>Takes the width and height from the PNG header; the pixels stay blank.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted here, tested on the signature's letters. Anything else,
			// JPG included, gives false. Unity's LoadImage also reads JPG data.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = null;
			return true;
		}

		/// <summary>A real PNG (8-bit RGBA) of the texture's pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			Color[] px = Pixels;
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = px[y * width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			byte[] data = raw.ToArray();
			MemoryStream z = new MemoryStream();
			z.WriteByte(0x78);
			z.WriteByte(0x9C);
			using (DeflateStream d = new DeflateStream(z, CompressionMode.Compress, true))
				d.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (byte x in data)
			{
				a = (a + x) % 65521;
				b = (b + a) % 65521;
			}
			WriteInt(z, (b << 16) | a);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			WriteInt(ihdr, (uint)width);
			WriteInt(ihdr, (uint)height);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }

		static void WriteInt(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static uint[] crc_table;

		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crc_table == null)
			{
				crc_table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crc_table[n] = c;
				}
			}
			WriteInt(s, (uint)data.Length);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			foreach (byte x in t.Concat(data))
				crc = crc_table[(crc ^ x) & 0xFF] ^ (crc >> 8);
			WriteInt(s, crc ^ 0xFFFFFFFFu);
		}
	}

	public partial class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
	}

	public partial class Font : Object { }

	public partial class Collider : Component
	{
		/// <summary>The collider's box in its own space.</summary>
		internal virtual Bounds LocalBounds()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
		}

		public Bounds bounds { get { return WorldBounds(transform, LocalBounds()); } }

		/// <summary>The axis-aligned box around a local box moved into the world.</summary>
		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 mn = local.min, mx = local.max;
			Bounds b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
			return b;
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			// The ray is tested against the collider's world-space axis-aligned box only. A
			// sphere, or a box turned on its axes, is therefore hit at its bounding box and can
			// report hits outside the real shape. Unity tests the collider's actual shape.
			if (!bounds.IntersectRay(ray, out d) || d > distance)
				return false;
			hit.collider = this;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			return true;
		}
	}

	public partial class BoxCollider : Collider
	{
		internal Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		/// <summary>
		/// The sphere is kept as its enclosing cube in local space, which is where the box-shaped
		/// hits in Raycast come from.
		/// </summary>
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}

	/// <summary>Legacy particles: each emitted particle lives for a time between minEnergy and maxEnergy.</summary>
	public partial class ParticleEmitter : Component
	{
		internal bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		internal float minEnergy = 3f, maxEnergy = 3f;
		internal float minEmission = 50f, maxEmission = 50f;
		public bool useWorldSpace = true;
		List<float> lives = new List<float>();
		float emission_carry;

		public int particleCount { get { return lives.Count; } }

		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }

		internal void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				lives.Add(Random.Range(minEnergy, maxEnergy));
		}

		public void Simulate(float t) { Advance(t); }

		internal override void Tick(float dt)
		{
			if (enabled)
				Advance(dt);
		}

		void Advance(float dt)
		{
			for (int i = lives.Count - 1; i >= 0; i--)
			{
				lives[i] -= dt;
				if (lives[i] <= 0f)
					lives.RemoveAt(i);
			}
			if (emit)
			{
				emission_carry += Random.Range(minEmission, maxEmission) * dt;
				int n = (int)emission_carry;
				emission_carry -= n;
				if (n > 0)
					Emit(n);
			}
		}

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			lives = new List<float>();
		}
	}

	public partial class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public bool autodestruct;
		bool had_particles;

		internal override void Tick(float dt)
		{
			ParticleEmitter e = GetComponent<ParticleEmitter>();
			if (e == null)
				return;
			if (e.particleCount > 0)
				had_particles = true;
			else if (autodestruct && had_particles)
				Destroy(gameObject);
		}
	}

	public partial class GUIText : Behaviour
	{
		public string text = "";
	}
}
