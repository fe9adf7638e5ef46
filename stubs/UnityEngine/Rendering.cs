// Stand-in for UnityEngine.Renderer, MeshRenderer, TrailRenderer, Material, Texture, Texture2D, Shader,
// RenderSettings, FogMode, QualitySettings, LightProbes, LightmapSettings and TextMesh (see README).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public class Texture : Object { }

	/// <summary>Placeholder texture: no pixels.</summary>
	public class Texture2D : Texture { }

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_GlobalInts = new Dictionary<string, int>();

		public static void SetGlobalInt(string propertyName, int value) { s_GlobalInts[propertyName] = value; }

		internal static void ClearGlobals() { s_GlobalInts.Clear(); }
	}

	/// <summary>Holds named colours ("_Color" is <see cref="color"/>) and the main texture.</summary>
	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		// Replaced, never changed in place, so a copy made by Instantiate does not share edits.
		[SerializeField] string[] m_ColorNames = new string[0];
		[SerializeField] Color[] m_ColorValues = new Color[0];

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			m_ColorNames = source.m_ColorNames;
			m_ColorValues = source.m_ColorValues;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName)
		{
			int i = System.Array.IndexOf(m_ColorNames, propertyName);
			return i >= 0 ? m_ColorValues[i] : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			string[] names = m_ColorNames;
			Color[] values = (Color[])m_ColorValues.Clone();
			int i = System.Array.IndexOf(names, propertyName);
			if (i < 0) {
				i = names.Length;
				names = new string[i + 1];
				m_ColorNames.CopyTo(names, 0);
				names[i] = propertyName;
				System.Array.Resize(ref values, i + 1);
			}
			values[i] = color;
			m_ColorNames = names;
			m_ColorValues = values;
		}
	}

	/// <summary>
	/// Holds its materials. <see cref="material"/> gives this renderer its own copy of the shared
	/// material on first use, as Unity does; with no material it makes a blank one.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool[] m_Owned = new bool[0];

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>Nothing is culled: visible while enabled on an active object.</summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Owned = new bool[value.Length]; }
		}

		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) sharedMaterial = new Material();
				return Own(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Own(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			if (!m_Owned[i] && m_Materials[i] != null) {
				Material[] mats = (Material[])m_Materials.Clone();
				bool[] owned = (bool[])m_Owned.Clone();
				mats[i] = new Material(m_Materials[i]);
				mats[i].name = m_Materials[i].name + " (Instance)";
				owned[i] = true;
				m_Materials = mats;
				m_Owned = owned;
			}
			return m_Materials[i];
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	/// <summary>3D text; it holds its text.</summary>
	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.grey;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	public static class QualitySettings
	{
		static int s_Level;

		public static void SetQualityLevel(int index) { s_Level = index; }
	}

	public class LightProbes : Object { }

	public static class LightmapSettings
	{
		public static LightProbes lightProbes;
	}
}
