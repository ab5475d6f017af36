// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames, GooglePlayGames.BasicApi):
// a sign-in service, so a plain stand-in. The configuration builder keeps what is set on it,
// nobody is signed in, Authenticate answers false and there is no server auth code.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public IList<string> Scopes { get; private set; }
		public bool IsRequestingAuthCode { get; private set; }
		public bool IsForcingRefresh { get; private set; }

		public class Builder
		{
			private readonly List<string> scopes = new List<string>();
			private bool requestAuthCode;
			private bool forceRefresh;

			public Builder AddOauthScope(string scope)
			{
				scopes.Add(scope);
				return this;
			}

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				requestAuthCode = true;
				this.forceRefresh = forceRefresh;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration
				{
					Scopes = new List<string>(scopes),
					IsRequestingAuthCode = requestAuthCode,
					IsForcingRefresh = forceRefresh
				};
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	// The local player; never signed in.
	public class PlayGamesLocalUser
	{
		public bool authenticated { get { return false; } }
		public string id { get { return string.Empty; } }
		public string userName { get { return string.Empty; } }
	}

	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;
		private static PlayGamesClientConfiguration configuration;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

		// Sign-in fails.
		public void Authenticate(Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		// No one is signed in, so there is no code.
		public string GetServerAuthCode()
		{
			return null;
		}
	}
}
