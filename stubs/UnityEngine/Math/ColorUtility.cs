// Stand-in for Unity's UnityEngine.ColorUtility: parsing of HTML colour strings, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		// Accepts #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few colour names.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string s = htmlString.Trim();
			if (s[0] != '#')
			{
				switch (s.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "cyan": color = Color.cyan; return true;
					case "blue": color = Color.blue; return true;
					case "darkblue": color = new Color(0f, 0f, 160f / 255f); return true;
					case "lightblue": color = new Color(173f / 255f, 216f / 255f, 230f / 255f); return true;
					case "purple": color = new Color(128f / 255f, 0f, 128f / 255f); return true;
					case "yellow": color = new Color(1f, 1f, 0f); return true;
					case "lime": color = new Color(0f, 1f, 0f); return true;
					case "fuchsia": case "magenta": color = Color.magenta; return true;
					case "white": color = Color.white; return true;
					case "silver": color = new Color(192f / 255f, 192f / 255f, 192f / 255f); return true;
					case "grey": case "gray": color = new Color(128f / 255f, 128f / 255f, 128f / 255f); return true;
					case "black": color = Color.black; return true;
					case "orange": color = new Color(1f, 165f / 255f, 0f); return true;
					case "brown": color = new Color(165f / 255f, 42f / 255f, 42f / 255f); return true;
					case "maroon": color = new Color(128f / 255f, 0f, 0f); return true;
					case "green": color = new Color(0f, 128f / 255f, 0f); return true;
					case "olive": color = new Color(128f / 255f, 128f / 255f, 0f); return true;
					case "navy": color = new Color(0f, 0f, 128f / 255f); return true;
					case "teal": color = new Color(0f, 128f / 255f, 128f / 255f); return true;
					case "aqua": color = Color.cyan; return true;
					default: return false;
				}
			}
			string hex = s.Substring(1);
			for (int i = 0; i < hex.Length; i++)
				if (!Uri.IsHexDigit(hex[i])) return false;
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex) wide += new string(c, 2);
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			float r = Byte(hex, 0), g = Byte(hex, 2), b = Byte(hex, 4);
			float a = hex.Length == 8 ? Byte(hex, 6) : 1f;
			color = new Color(r, g, b, a);
			return true;
		}
		static float Byte(string hex, int at)
		{
			return int.Parse(hex.Substring(at, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;
		}
	}
}
