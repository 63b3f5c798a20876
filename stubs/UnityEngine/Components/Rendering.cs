// Stand-in for UnityEngine's Renderer family, Material, Shader, TextMesh and UnityEngine.Rendering enums
// (Unity engine, not available here): they keep their state only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Material keeps properties by name, Shader numbers property names from 1 so ids map back to
	/// names, and a Renderer holds one material that reading material copies into an instance.
	/// </summary>
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}

	public enum GraphicsDeviceType
	{
		Direct3D11 = 2,
		Null = 4,
		OpenGLES2 = 8,
		OpenGLES3 = 11,
		Metal = 16,
		OpenGLCore = 17,
		Vulkan = 21
	}
}

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		private static readonly List<string> s_Names = new List<string>();

		public Shader() { }

		/// <summary>
		/// Unity returns null for an unknown shader name; Find here always gives a new Shader.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				int id;
				if (!s_Ids.TryGetValue(name, out id))
				{
					s_Names.Add(name);
					id = s_Names.Count;
					s_Ids[name] = id;
				}
				return id;
			}
		}

		internal static string NameOf(int id)
		{
			lock (s_Ids)
			{
				return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : "#" + id;
			}
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public HideFlags hideFlags { get; set; }

		public Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				shader = source.shader;
				foreach (KeyValuePair<string, object> p in source.m_Props)
				{
					m_Props[p.Key] = p.Value;
				}
			}
		}

		private T Get<T>(string name, T fallback) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
	}

	public class Renderer : Component
	{
		private Material m_Material;
		private bool m_Instanced;

		public Renderer() { }

		public bool enabled { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get
			{
				// With no material assigned, a placeholder is made here; in Unity sharedMaterial
				// is then null.
				if (m_Material == null)
				{
					m_Material = new Material { name = "Default-Material" };
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = false; }
		}

		public Material material
		{
			get
			{
				if (!m_Instanced || m_Material == null)
				{
					m_Material = new Material(sharedMaterial);
					m_Material.name = sharedMaterial.name + " (Instance)";
					m_Instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}

		public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }
		public Material[] materials { get { return new[] { material }; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
	}

	public class MeshRenderer : Renderer
	{
		public MeshRenderer() { }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinnedMeshRenderer() { }
	}

	public class SpriteRenderer : Renderer
	{
		public SpriteRenderer() { }

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public TextMesh() { }

		public string text { get; set; } = string.Empty;
	}
}
