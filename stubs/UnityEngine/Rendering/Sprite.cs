// Stand-in for Unity's UnityEngine.Sprite: a holder of the texture, rectangle and pivot it was created with.
namespace UnityEngine
{
	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit = 100f;

		// A blank sprite (the placeholder for art that is not here).
		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			var s = new Sprite();
			s.m_Texture = texture;
			s.m_Rect = rect;
			// Unity keeps the pivot in pixels; Create takes it as a fraction of the rectangle.
			s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.m_PixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		internal float pixelsPerUnit { get { return m_PixelsPerUnit; } }
	}
}
