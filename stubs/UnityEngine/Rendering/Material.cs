// Stand-in for Unity's UnityEngine.Material: a holder of the colour, texture and texture offsets/scales set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		// A blank material (the placeholder for art that is not here).
		internal Material() { }
		public Material(Material source)
		{
			if (source == null) throw new System.ArgumentNullException("source");
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
			foreach (var kv in source.scales) scales[kv.Key] = kv.Value;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get { return Offset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		Vector2 Offset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
	}
}
