// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service, so a plain stand-in.
// Init completes at once (its callback runs, IsInitialized becomes true), nobody is ever logged in
// (AccessToken.CurrentAccessToken is null), a login answers cancelled, and graph requests, app
// requests and Canvas payments answer with an error. Callbacks run at once, inside the call.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IPayResult : IResult
	{
	}

	public class AccessToken
	{
		// Nobody is logged in.
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }

		public string UserId { get; private set; }
	}

	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public string RawResult { get; set; } = string.Empty;
		public bool Cancelled { get; set; }
		public Texture2D Texture { get { return null; } }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(new Result { Cancelled = true });
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null) callback(new Result { Error = "Not logged in to Facebook" });
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null) callback(new Result { Error = "Not logged in to Facebook" });
		}

		// Records nothing.
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		public static class Canvas
		{
			// The payment is never made: the answer carries an error and the status "failed".
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				if (callback != null)
				{
					Result result = new Result { Error = "Payments are not available" };
					result.ResultDictionary["status"] = "failed";
					callback(result);
				}
			}
		}
	}
}
