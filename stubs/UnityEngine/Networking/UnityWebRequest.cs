// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, its async operation and download handler):
// real HTTP through one shared HttpClient, waited on by coroutines. The setting GAME_SERVER (an environment
// variable such as http://127.0.0.1:5080) replaces the scheme, host and port of every request URL, keeping
// its path and query; unset, the URL goes out as written. A failure to reach the server sets isNetworkError
// and error, a status outside 2xx sets isHttpError and responseCode; no exception escapes to the caller.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
		readonly WebExchange exchange;
		UnityWebRequestAsyncOperation operation;

		UnityWebRequest(WebExchange exchange)
		{
			this.exchange = exchange;
			downloadHandler = new DownloadHandler(exchange);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(new WebExchange(uri, formData));
		}

		public DownloadHandler downloadHandler { get; private set; }

		// Each outcome reads as "none yet" (false, null, 0) until the exchange is done.
		public bool isNetworkError { get { return exchange.done && exchange.networkError; } }
		public bool isHttpError { get { return exchange.done && exchange.httpError; } }
		public string error { get { return exchange.done ? exchange.error : null; } }
		public long responseCode { get { return exchange.done ? exchange.statusCode : 0; } }

		public string GetResponseHeader(string name)
		{
			return exchange.GetHeader(name);
		}

		// Starts the request once; a second call hands back the same operation.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation == null) {
				exchange.Start();
				operation = new UnityWebRequestAsyncOperation(exchange);
			}
			return operation;
		}

		public UnityWebRequestAsyncOperation Send()
		{
			return SendWebRequest();
		}
	}

	// Done once the HTTP exchange has finished (answered or failed); the frame loop raises completed.
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly WebExchange exchange;

		internal UnityWebRequestAsyncOperation(WebExchange exchange)
		{
			this.exchange = exchange;
		}

		public override bool isDone { get { return exchange.done; } }
	}

	public class DownloadHandler
	{
		readonly WebExchange exchange;

		internal DownloadHandler(WebExchange exchange)
		{
			this.exchange = exchange;
		}

		// The body received so far, as UTF-8; empty before the answer and after a network error.
		public string text
		{
			get
			{
				byte[] body = exchange.done ? exchange.body : null;
				return body == null ? "" : Encoding.UTF8.GetString(body);
			}
		}
	}

	// One HTTP exchange shared by UnityWebRequest and WWW: sends once, then holds the outcome. Every result
	// field is written before 'done' turns true, so a reader that sees done sees the whole outcome.
	internal sealed class WebExchange
	{
		static readonly HttpClient client = new HttpClient();

		readonly string url;
		readonly WWWForm form;
		Task task;
		volatile bool finished;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal byte[] body;
		internal long statusCode;
		internal string reason;
		internal bool networkError;
		internal bool httpError;
		internal string error;

		// form null: a GET; otherwise a POST of the form's fields (application/x-www-form-urlencoded).
		internal WebExchange(string url, WWWForm form)
		{
			this.url = url;
			this.form = form;
		}

		internal bool done { get { return finished; } }

		internal void Start()
		{
			if (task == null) task = Task.Run(Run);
		}

		internal string GetHeader(string name)
		{
			if (!finished || name == null) return null;
			string value;
			return headers.TryGetValue(name, out value) ? value : null;
		}

		// GAME_SERVER replaces scheme, host and port; the path and query stay as written.
		internal static Uri Target(string url)
		{
			Uri uri = new Uri(url, UriKind.Absolute);
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return uri;
			Uri serverUri = new Uri(server, UriKind.Absolute);
			return new Uri(serverUri.GetLeftPart(UriPartial.Authority) + uri.PathAndQuery);
		}

		async Task Run()
		{
			try {
				Uri target = Target(url);
				HttpRequestMessage message;
				if (form == null) {
					message = new HttpRequestMessage(HttpMethod.Get, target);
				} else {
					message = new HttpRequestMessage(HttpMethod.Post, target);
					message.Content = new FormUrlEncodedContent(form.fields);
				}
				using (message)
				using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false)) {
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) {
						headers[h.Key] = string.Join(", ", h.Value);
					}
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					statusCode = (long)response.StatusCode;
					reason = response.ReasonPhrase;
					if (!response.IsSuccessStatusCode) {
						httpError = true;
						error = "HTTP/" + response.Version.ToString(2) + " " + statusCode + " " + reason;
					}
				}
			} catch (Exception e) {
				networkError = true;
				httpError = false;
				statusCode = 0;
				body = null;
				headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				error = e.GetBaseException().Message;
			}
			finished = true;
		}
	}
}
