// Stand-in for Unity's UnityEngine.UI graphics: Graphic (the base that ClickableUIElement overrides),
// VertexHelper, Image and Text. Holders of the values set on them; nothing is drawn, so the dirty
// marks and OnPopulateMesh are never acted on.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;

		public virtual Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; SetVerticesDirty(); }
		}

		/// <summary>A UI graphic always sits on a RectTransform (Unity requires one): made on first use if missing.</summary>
		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : (RectTransform)gameObject.AddComponent(typeof(RectTransform));
			}
		}

		/// <summary>Marks the material for a rebuild; nothing is rebuilt here.</summary>
		public virtual void SetMaterialDirty() { }

		/// <summary>Marks the mesh for a rebuild; nothing is rebuilt here.</summary>
		public virtual void SetVerticesDirty() { }

		/// <summary>Fills the mesh of this graphic; called by nothing here.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	/// <summary>The vertices and triangles that a graphic's mesh is built from.</summary>
	public class VertexHelper
	{
		/// <summary>Empties the mesh being built; nothing is kept here.</summary>
		public void Clear() { }
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }

		/// <summary>Kept between 0 and 1, as Unity does.</summary>
		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		string value = "";

		public virtual string text
		{
			get { return value; }
			set { this.value = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
	}
}
