// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer)
// and TextMesh: holders of the materials, sprites, colours and positions set on them. Nothing is drawn.
using System;

namespace UnityEngine
{
	public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
		// The first material; a renderer without one is given a blank material on first read.
		public Material material
		{
			// Unity gives the renderer its own copy of the material on first read. This stub
			// returns the existing material itself, so changes reach every renderer sharing it.
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null) sharedMaterial = new Material();
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material[] materials
		{
			// Unity returns per-renderer copies of each material; here the array is new but its
			// materials are the shared ones.
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		Sprite m_Sprite;
		Vector2 m_Size;
		bool m_SizeSet;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }
		// Until set, the size of the sprite in world units.
		public Vector2 size
		{
			get
			{
				if (m_SizeSet || m_Sprite == null) return m_Size;
				return new Vector2(m_Sprite.rect.width / m_Sprite.pixelsPerUnit, m_Sprite.rect.height / m_Sprite.pixelsPerUnit);
			}
			set { m_Size = value; m_SizeSet = true; }
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();

		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				var p = new Vector3[Math.Max(0, value)];
				Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length));
				m_Positions = p;
			}
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) return;
			m_Positions[index] = position;
		}
		public Vector3 GetPosition(int index)
		{
			if (index < 0 || index >= m_Positions.Length) return Vector3.zero;
			return m_Positions[index];
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}
}
