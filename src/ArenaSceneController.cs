using UnityEngine;

namespace ArenaScene
{
	/// <summary>
	/// Controller of the Way of the Arena scene: its blocker over scene changes while a reward is
	/// claimed, the friend button prefab and the picture for friends without a Facebook photo.
	/// </summary>
	public class ArenaSceneController : MonoBehaviour
	{
		public static ArenaSceneController instance = null;

		public GameObject SceneChangerBlocker;
		public GameObject friendsButton;
		public Sprite noFaceBookPhoto;

		void Awake()
		{
			instance = this;
		}

		/// <summary>Hands the top bar back to the main menu before the menu is shown again.</summary>
		public void setTopBarMainMenu()
		{
			if (SceneChangerBlocker != null)
			{
				SceneChangerBlocker.SetActive(false);
			}
			if (ScreenController.instance != null)
			{
				ScreenController.instance.ChangeTopBarVisibility(true);
			}
		}
	}
}
