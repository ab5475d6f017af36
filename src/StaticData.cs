public static partial class StaticData {
	private static System.Collections.Generic.Dictionary<int, string> dict; 
	// The table of embedded player images is art that the project does not hold: it starts empty.
	private static void PopulateDictionary() {
		dict = new System.Collections.Generic.Dictionary<int, string> ();
	}
	public static string GetImageData(int id) {
		string ret = null;
		// The table is filled lazily on first lookup; ids not in it give null.
		if (dict == null) {
			PopulateDictionary ();
		}
		if (dict.ContainsKey (id)) {
			ret = dict [id];
		} 
		return ret;
	}
	public static UnityEngine.Sprite GetSprite(int id, int width, int height) {
		PlayerCardImageController cardImageController = UnityEngine.GameObject.Find ("MenuGlobals").GetComponent<PlayerCardImageController> ();
		if (!cardImageController.isPlayerCached (id)) {
			cardImageController.AddImageToPlayerAtlas (GetTexture (id, width, height), id);
		} 
		return cardImageController.GetImageFromPlayerAtlas (id);
	}
	/// <summary>
	/// Decodes every call, so callers call it only for an id not yet in the atlas; the width and
	/// height are only starting sizes, since LoadImage resizes the texture to the decoded image.
	/// </summary>
	public static UnityEngine.Texture2D GetTexture(int id, int width, int height) {
		byte[] bytes = System.Convert.FromBase64String (GetImageData(id));
		UnityEngine.Texture2D ret = new UnityEngine.Texture2D (width, height);
		ret.LoadImage (bytes);
		return ret;
	}
}
