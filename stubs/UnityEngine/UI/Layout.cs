// Stand-in for Unity's UnityEngine.UI layout and canvas parts: LayoutElement, VerticalLayoutGroup,
// CanvasScaler, GraphicRaycaster, Shadow and Outline. Holders of the values set on them; no layout
// is computed, nothing is scaled, raycast or drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public virtual float preferredHeight { get; set; } = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset groupPadding = new RectOffset();

		public RectOffset padding { get { return groupPadding; } set { groupPadding = value; } }
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	/// <summary>Raycasts against the graphics of its canvas; finds nothing here.</summary>
	public class GraphicRaycaster : BaseRaycaster
	{
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
