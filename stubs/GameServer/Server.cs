// Stand-in for the game's server. The real server cannot be had here, so this small HttpListener
// server on 127.0.0.1 answers the client's form posts to sma-ajax.php by their "postaction",
// computing each reply from the posted values and its in-memory state, seeded from seed.json.
// Handlers are methods marked [Action("name")] in the partial files of this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ActionAttribute : Attribute
	{
		public string Name;
		// Whether the action may be sent without a valid session (sign-in).
		public bool NoSession;
		public ActionAttribute(string name) { Name = name; }
	}

	/// <summary>A reply the client reads as a failed request (HTTP 400 and a message).</summary>
	public class BadRequest : Exception
	{
		public BadRequest(string message) : base(message) { }
	}

	public class Account
	{
		public int CustomerID;
		public string PlatformID;
		public string PlatformUserName;
		public string Language = "English";
		public int Registered;
		public string SessionID;
		/// <summary>The club's state in the shape of the client's GameData.</summary>
		public JObject Game;
		public JObject Club { get { return (JObject)Game["clubData"]; } }
	}

	public class Request
	{
		public string Action;
		public Dictionary<string, string> Form;
		public Account Account;

		public bool Has(string key) { return Form.ContainsKey(key) && Form[key] != null; }

		public string Str(string key)
		{
			string v;
			if (!Form.TryGetValue(key, out v)) throw new BadRequest("missing field " + key);
			return v;
		}

		public string Str(string key, string fallback)
		{
			string v;
			return Form.TryGetValue(key, out v) ? v : fallback;
		}

		public int Int(string key)
		{
			int v;
			if (!int.TryParse(Str(key), out v)) throw new BadRequest("field " + key + " is not a number");
			return v;
		}

		public int Int(string key, int fallback)
		{
			int v;
			return Form.ContainsKey(key) && int.TryParse(Form[key], out v) ? v : fallback;
		}
	}

	public partial class Server : IDisposable
	{
		delegate JObject Handler(Request r);

		readonly object sync = new object();
		readonly Dictionary<string, (Handler handler, bool noSession)> handlers = new Dictionary<string, (Handler, bool)>();
		readonly Dictionary<int, Account> accounts = new Dictionary<int, Account>();
		readonly Dictionary<string, Account> byPlatformId = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> bySession = new Dictionary<string, Account>();
		HttpListener listener;
		Thread thread;
		int nextCustomerID = 1000;

		/// <summary>The seed data (seed.json): players, a data pack, config arrays, starting club.</summary>
		public readonly JObject Seed;
		public string Url { get; private set; }
		/// <summary>Every postaction received, in order (for the log and the tests).</summary>
		public readonly List<string> Received = new List<string>();

		public Server(string seedPath = null)
		{
			seedPath = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			Seed = JObject.Parse(File.ReadAllText(seedPath));
			foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				foreach (ActionAttribute a in m.GetCustomAttributes<ActionAttribute>()) {
					handlers[a.Name] = ((Handler)Delegate.CreateDelegate(typeof(Handler), this, m), a.NoSession);
				}
			}
		}

		public IEnumerable<string> Actions { get { return handlers.Keys; } }

		/// <summary>Starts listening on 127.0.0.1 at the port given, or a free one for 0; returns the base URL.</summary>
		public string Start(int port = 0)
		{
			if (port == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return Url;
		}

		public void Dispose()
		{
			try { listener?.Stop(); listener?.Close(); } catch (ObjectDisposedException) { }
		}

		void Loop()
		{
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			int status = 200;
			string body;
			try {
				var form = ReadForm(ctx.Request);
				if (!ctx.Request.Url.AbsolutePath.EndsWith("sma-ajax.php")) {
					// Other addresses: the error log, images, the ghost login (Club.cs).
					body = OtherAddress(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ref status);
				} else {
					lock (sync) {
						body = Handle(form).ToString(Formatting.None);
					}
				}
			} catch (BadRequest e) {
				status = 400;
				body = e.Message;
			} catch (Exception e) {
				status = 500;
				body = e.Message;
				Console.Error.WriteLine("GameServer: " + e);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			try {
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			} catch (Exception e) when (e is InvalidOperationException || e is HttpListenerException) {
				// Stopped (Dispose) while this post was being answered: the client gets no answer.
			}
		}

		/// <summary>Answers one post, given as its form fields.</summary>
		public JObject Handle(Dictionary<string, string> form)
		{
			string action;
			if (!form.TryGetValue("postaction", out action)) throw new BadRequest("missing field postaction");
			Received.Add(action);
			if (!handlers.TryGetValue(action, out var h)) throw new BadRequest("unknown postaction " + action);
			var r = new Request { Action = action, Form = form };
			string session;
			if (form.TryGetValue("sessionid", out session) && session != null) bySession.TryGetValue(session, out r.Account);
			if (r.Account == null && !h.noSession) {
				// No SessionID in the reply: the client drops its session and signs in again.
				return new JObject { ["success"] = 0, ["error"] = "unknown session" };
			}
			JObject reply = h.handler(r) ?? new JObject();
			if (r.Account != null && reply["SessionID"] == null) reply["SessionID"] = r.Account.SessionID;
			return reply;
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest req)
		{
			var form = new Dictionary<string, string>();
			string text;
			using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
			string type = req.ContentType ?? "";
			if (type.StartsWith("multipart/form-data")) {
				string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
				foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None)) {
					int nameAt = part.IndexOf("name=\"");
					int bodyAt = part.IndexOf("\r\n\r\n");
					if (nameAt < 0 || bodyAt < 0) continue;
					string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
					string value = part.Substring(bodyAt + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					form[name] = value;
				}
			} else {
				foreach (string pair in text.Split('&')) {
					if (pair.Length == 0) continue;
					int eq = pair.IndexOf('=');
					string k = eq < 0 ? pair : pair.Substring(0, eq);
					string v = eq < 0 ? "" : pair.Substring(eq + 1);
					form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
				}
			}
			return form;
		}

		// ---- accounts and sessions -------------------------------------------------------------

		static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		Account AccountFor(string platformId, string userName, string lang)
		{
			Account a;
			if (!byPlatformId.TryGetValue(platformId, out a)) {
				a = new Account {
					CustomerID = nextCustomerID++,
					PlatformID = platformId,
					PlatformUserName = userName ?? "",
					Registered = Now(),
				};
				if (!string.IsNullOrEmpty(lang)) a.Language = lang;
				a.Game = NewGame(a);
				accounts[a.CustomerID] = a;
				byPlatformId[platformId] = a;
			}
			if (a.SessionID != null) bySession.Remove(a.SessionID);
			a.SessionID = Guid.NewGuid().ToString("N");
			bySession[a.SessionID] = a;
			return a;
		}

		/// <summary>A new club from the seed's starting club, squad and tactics.</summary>
		JObject NewGame(Account a)
		{
			var game = (JObject)Seed["newClub"].DeepClone();
			var club = (JObject)game["clubData"];
			club["customerID"] = a.CustomerID;
			club["clubID"] = a.CustomerID;
			club["clubName"] = "Club " + a.CustomerID;
			// A new club's first free pack is ready.
			club["freePackDate"] = Now() - (int)Rules["freePackSeconds"];
			club["goalPackDate"] = Now();
			// The tournament types the client lists (gameData.tournamentList) are the server's own.
			game["tournamentList"] = Seed["tournamentList"].DeepClone();
			// A new club plays with the seed's first data pack, which names every player card.
			DataPackState names = DataPacks().Values.FirstOrDefault();
			if (names != null) {
				game["dataPackData"] = names.Pack.DeepClone();
				game["dataPackID"] = names.ID;
				game["dataPackName"] = names.Name;
			}
			FillNewClub(game);
			return game;
		}

		JObject SignInReply(Account a)
		{
			return new JObject {
				["SessionID"] = a.SessionID,
				["SocketAddress"] = (string)Seed["socketAddress"] ?? "",
				["CustomerData"] = new JObject {
					["CustomerID"] = a.CustomerID.ToString(),
					["PlatformUserID"] = a.PlatformID,
					["PlatformUserName"] = a.PlatformUserName,
					["Language"] = a.Language,
					["Registered"] = a.Registered.ToString(),
					// No Facebook account: the client stores this and reads 0 as not connected.
					["FacebookID"] = "0",
				},
				// The start's data (InitialDataDownload): the club and the game's settings.
				["gameData"] = StartGameData(a),
				["configData"] = Seed["configData"].DeepClone(),
				["success"] = 1,
			};
		}

		[Action("getguest", NoSession = true)]
		JObject GetGuest(Request r)
		{
			return SignInReply(AccountFor(r.Str("platformid"), "", r.Str("lang", null)));
		}

		[Action("getuser", NoSession = true)]
		JObject GetUser(Request r)
		{
			// A platform code (Google, Game Center, Steam, Facebook, Kongregate, Amazon) cannot be
			// checked here: only an account already known by its platform id signs in.
			string id = r.Str("platformid", "");
			if (id == "" || !byPlatformId.ContainsKey(id)) throw new BadRequest("platform sign-in is not available");
			return SignInReply(AccountFor(id, r.Str("platformuser", ""), r.Str("lang", null)));
		}

		[Action("authenticate", NoSession = true)]
		JObject Authenticate(Request r)
		{
			// The stored session signs the account in again; an unknown one gets no SessionID.
			if (r.Account == null) return new JObject { ["success"] = 0, ["error"] = "unknown session" };
			return SignInReply(AccountFor(r.Account.PlatformID, r.Account.PlatformUserName, null));
		}
	}
}
