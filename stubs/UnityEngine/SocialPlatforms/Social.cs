// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms and .GameCenter): there is
// no platform to sign in to, so the local user is never authenticated and every Authenticate call answers
// false at once.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	// The local user when no platform is active: nobody, never signed in.
	internal sealed class NobodyLocalUser : ILocalUser
	{
		public string userName { get { return ""; } }
		public string id { get { return ""; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null) callback(false);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// Named by a using in the game's code only; nothing of it is called.
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly SocialPlatforms.ILocalUser nobody = new SocialPlatforms.NobodyLocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return nobody; } }
	}
}
