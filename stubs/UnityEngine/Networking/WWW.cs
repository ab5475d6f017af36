// Stand-in for Unity's WWW and WWWForm (namespace UnityEngine): WWW sends at once on construction, a GET or
// a POST of the form, through the same HTTP exchange as UnityWebRequest (GAME_SERVER applies the same way);
// a coroutine that yields it waits until the answer or the failure is in. WWWForm keeps the fields added.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly WebExchange exchange;

		public WWW(string url)
		{
			exchange = new WebExchange(url, null);
			exchange.Start();
		}

		public WWW(string url, WWWForm form)
		{
			exchange = new WebExchange(url, form);
			exchange.Start();
		}

		public override bool keepWaiting { get { return !exchange.done; } }

		// null until done and on success; the failure's message, or "<code> <reason>" for a status outside 2xx.
		public string error
		{
			get
			{
				if (!exchange.done) return null;
				if (exchange.networkError) return exchange.error;
				if (exchange.httpError) return exchange.statusCode + " " + exchange.reason;
				return null;
			}
		}

		public string text
		{
			get
			{
				byte[] body = exchange.done ? exchange.body : null;
				return body == null ? "" : Encoding.UTF8.GetString(body);
			}
		}

		// A new texture holding the downloaded image.
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] body = exchange.done ? exchange.body : null;
			if (tex != null && body != null) tex.LoadImage(body);
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}
}
