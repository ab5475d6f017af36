// Stand-in for Unity's Canvas, CanvasGroup and CanvasRenderer (namespace UnityEngine), and RectOffset
// (the padding that LayoutGroup holds).
// Holders of the values set on them; nothing is drawn.
using System;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	/// <summary>Alpha and the raycast/interaction switches of a UI subtree, as set.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component
	{
	}

	public class RectOffset
	{
		public int top { get; set; }
		public int bottom { get; set; }
	}
}
