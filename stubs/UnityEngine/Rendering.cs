// Stand-ins for the Unity engine's rendering: renderers, meshes, materials, shaders, textures and cameras.
// They keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public partial class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Only the enabled flag and the object's active state decide this here; Unity reports
		/// whether any camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		/// <summary>
		/// This is always a zero-size box at the transform's position in this stub, while Unity
		/// gives the world-space box around the rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
		/// <summary>The renderer's own copies of its materials, made on first use as the engine does.</summary>
		public Material material
		{
			get { var m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					m_Instanced = true;
					if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { name = "Default-Material" } };
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform[] m_Bones = new Transform[0];
		[SerializeField] Transform m_RootBone;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Transform[] bones { get { return m_Bones; } set { m_Bones = value; } }
		public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public partial class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[2];
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public partial class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
		/// <summary>The filter's own copy of its mesh, made on first use as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
				else if (!m_Instanced) { m_Mesh = (Mesh)Instantiate(m_Mesh); m_Instanced = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed partial class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		Vector2[] m_UV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_BindPoses = new Matrix4x4[0];

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
		/// <summary>
		/// Setting triangles leaves bounds untouched here, whereas Unity recalculates the bounding
		/// volume on assignment, so call RecalculateBounds after changing geometry.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = (BoneWeight[])value.Clone(); } }
		public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_BindPoses.Clone(); } set { m_BindPoses = (Matrix4x4[])value.Clone(); } }
		public int vertexCount { get { return m_Vertices.Length; } }
		/// <summary>
		/// Every mesh reports readable here; in Unity a mesh imported without read/write access
		/// reports false.
		/// </summary>
		public bool isReadable { get { return true; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0];
			m_Colors = new Color[0]; m_Triangles = new int[0]; m_BoneWeights = new BoneWeight[0];
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		/// <summary>
		/// mergeSubMeshes and each instance's subMeshIndex are ignored here, and normals, second
		/// UVs and bone weights keep their previous contents instead of being combined as Unity
		/// does.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>(); var cols = new List<Color>();
			foreach (var ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = verts.Count;
				foreach (var v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				uvs.AddRange(ci.mesh.m_UV);
				cols.AddRange(ci.mesh.m_Colors);
				foreach (var t in ci.mesh.m_Triangles) tris.Add(t + offset);
			}
			m_Vertices = verts.ToArray(); m_UV = uvs.ToArray(); m_Triangles = tris.ToArray(); m_Colors = cols.ToArray();
			RecalculateBounds();
		}
		public void MarkDynamic() { }
	}

	public partial struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public float weight0 { get; set; }
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		/// <summary>
		/// This always returns a new shader with the given name, even for a name no shader has;
		/// Unity returns null then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
				return id;
			}
		}
		internal static string NameOf(int id)
		{
			lock (s_Ids) foreach (var p in s_Ids) if (p.Value == id) return p.Key;
			return id.ToString();
		}
	}

	public partial class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		/// <summary>The blank material that stands in for a material asset of a missing scene or prefab.</summary>
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var p in source.m_Props) m_Props[p.Key] = p.Value;
		}
		public Material(string contents) { shader = new Shader { name = contents }; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T fallback) { return m_Props.TryGetValue(key, out var v) && v is T t ? t : fallback; }

		/// <summary>
		/// This is true for any property set on this material and always true for _Color and
		/// _MainTex, whatever the shader; Unity answers from the shader's declared properties.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public bool HasProperty(int id) { return HasProperty(Shader.NameOf(id)); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetColor(int id, Color value) { SetColor(Shader.NameOf(id), value); }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(Shader.NameOf(id), value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
		public void SetInt(string name, int value) { m_Props[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props[name] = value; }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public void SetTexture(int id, Texture value) { SetTexture(Shader.NameOf(id), value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }

		internal override Object CloneAsset() { return new Material(this); }
	}

	public partial class Texture : Object
	{
		[SerializeField] internal int m_Width = 2;
		[SerializeField] internal int m_Height = 2;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public partial class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public void SetPixel(int x, int y, Color color) { m_Pixels[y * m_Width + x] = color; }
		/// <summary>
		/// Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
		/// according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)]; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { m_Pixels = (Color[])colors.Clone(); }
		/// <summary>Copies pixels from the screen; nothing is drawn here, so the copied pixels are blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; return true; }
		/// <summary>
		/// This only checks that data is non-empty; unlike Unity, nothing is decoded, and the size
		/// and pixels stay as they were.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		/// <summary>A PNG file of the texture's pixels (8-bit RGBA, no compression).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new List<byte>();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.Add(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.Add(c.r); raw.Add(c.g); raw.Add(c.b); raw.Add(c.a);
				}
			}
			var png = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			var ihdr = new List<byte>();
			ihdr.AddRange(BigEndian(m_Width)); ihdr.AddRange(BigEndian(m_Height));
			ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			using (var ms = new System.IO.MemoryStream())
			{
				using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest, true)) z.Write(raw.ToArray(), 0, raw.Count);
				Chunk(png, "IDAT", ms.ToArray());
			}
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(List<byte> png, string type, byte[] data)
		{
			png.AddRange(BigEndian(data.Length));
			var body = new List<byte>(System.Text.Encoding.ASCII.GetBytes(type));
			body.AddRange(data);
			png.AddRange(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.AddRange(BigEndian((int)~crc));
		}
	}

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
	}

	public sealed partial class LightmapData { }

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var o in FrameLoop.FindObjects(typeof(Camera)))
					if (((Camera)o).isActiveAndEnabled && o is Camera c && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		/// <summary>
		/// This returns the main camera here; in Unity it is the camera currently rendering and is
		/// meant only for use during rendering.
		/// </summary>
		public static Camera current { get { return main; } }

		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Sizes come from Screen and rect even when targetTexture is set; Unity uses the target
		/// texture's size then.
		/// </summary>
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		public void Render() { }

		/// <summary>Camera-space coordinates of a world point (x right, y up, z forward).</summary>
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			if (orthographic)
				return new Vector3(0.5f + c.x / (2f * orthographicSize * aspect), 0.5f + c.y / (2f * orthographicSize), c.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Math.Abs(c.z) < 1E-06f ? 1E-06f : c.z;
			return new Vector3(0.5f + c.x / (2f * h * aspect * z), 0.5f + c.y / (2f * h * z), c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float x = position.x - 0.5f, y = position.y - 0.5f;
			if (orthographic)
				return FromCamera(new Vector3(x * 2f * orthographicSize * aspect, y * 2f * orthographicSize, position.z));
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return FromCamera(new Vector3(x * 2f * h * aspect * position.z, y * 2f * h * position.z, position.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(pixelRect.x + p.x * pixelWidth, pixelRect.y + p.y * pixelHeight, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3(pixelWidth == 0 ? 0f : (p.x - pixelRect.x) / pixelWidth, pixelHeight == 0 ? 0f : (p.y - pixelRect.y) / pixelHeight, p.z);
		}
		public Ray ViewportPointToRay(Vector3 p)
		{
			if (orthographic)
			{
				Vector3 origin = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
}
