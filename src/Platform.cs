using UnityEngine;

/// <summary>
/// The store/platform build the game runs as. The number is what AjaxRequest posts as "platform"
/// (analytics send Android as 1).
/// </summary>
public enum PlatformType
{
	Android = 1,
	Amazon = 2,
	IOS = 3,
	Steam = 4
}

/// <summary>
/// The platform of the running player, read from Application.platform: Android devices are the
/// Android build, iPhones the iOS build, and the desktop players are the Steam build.
/// </summary>
public static class Platform
{
	public static PlatformType type {
		get {
			switch (Application.platform) {
			case RuntimePlatform.Android:
				return PlatformType.Android;
			case RuntimePlatform.IPhonePlayer:
				return PlatformType.IOS;
			default:
				return PlatformType.Steam;
			}
		}
	}
}
