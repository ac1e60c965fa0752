// Stands in for the Unity engine: UnityEngine.Material as a property bag keyed by
// Shader.PropertyToID ids. With no shader to declare properties, a material has exactly the
// properties that were set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private static readonly int mainTexId = Shader.PropertyToID("_MainTex");

		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
		private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
		private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private readonly Dictionary<int, Vector2> textureOffsets = new Dictionary<int, Vector2>();
		private readonly Dictionary<int, Vector2> textureScales = new Dictionary<int, Vector2>();
		private int customRenderQueue = -1;

		internal Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			floats = new Dictionary<int, float>(source.floats);
			vectors = new Dictionary<int, Vector4>(source.vectors);
			colors = new Dictionary<int, Color>(source.colors);
			textures = new Dictionary<int, Texture>(source.textures);
			textureOffsets = new Dictionary<int, Vector2>(source.textureOffsets);
			textureScales = new Dictionary<int, Vector2>(source.textureScales);
			customRenderQueue = source.customRenderQueue;
		}

		// -1 (the default) uses the shader's queue: Geometry, 2000.
		public int renderQueue
		{
			get { return customRenderQueue >= 0 ? customRenderQueue : 2000; }
			set { customRenderQueue = value; }
		}

		public Texture mainTexture
		{
			get { return GetTexture(mainTexId); }
			set { SetTexture(mainTexId, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(mainTexId); }
			set { SetTextureOffset(mainTexId, value); }
		}

		public Vector2 mainTextureScale
		{
			get
			{
				Vector2 v;
				return textureScales.TryGetValue(mainTexId, out v) ? v : Vector2.one;
			}
			set { textureScales[mainTexId] = value; }
		}

		public bool HasProperty(int nameID)
		{
			return floats.ContainsKey(nameID) || vectors.ContainsKey(nameID) || colors.ContainsKey(nameID)
				|| textures.ContainsKey(nameID) || textureOffsets.ContainsKey(nameID) || textureScales.ContainsKey(nameID);
		}

		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { floats[nameID] = value; }

		public float GetFloat(int nameID)
		{
			float v;
			return floats.TryGetValue(nameID, out v) ? v : 0f;
		}

		public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }

		public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }

		public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }

		public Texture GetTexture(int nameID)
		{
			Texture t;
			return textures.TryGetValue(nameID, out t) ? t : null;
		}

		public void SetTextureOffset(int nameID, Vector2 value) { textureOffsets[nameID] = value; }

		private Vector2 GetTextureOffset(int nameID)
		{
			Vector2 v;
			return textureOffsets.TryGetValue(nameID, out v) ? v : Vector2.zero;
		}
	}
}
