/*
 * Shows and dismisses two modal panels found under the GeneralCanvas object: a general message box
 * whose buttons carry integer action codes, and a tournament rules box. Callers use the static
 * Show, ShowNonCloseable or ShowTournmentRulesFail, which look up the InfoBox component on the
 * panel and fill in its title, text, buttons and close handlers. Every close path of the message
 * box goes to the static Close, which hides the panel and then runs the side effect picked by the
 * code, such as reloading the scene, quitting or reauthenticating. CloseIfOpen hides whichever
 * panels are active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Pairs a label with an action code for one message box button. The code is handed to
/// InfoBox.Close when the button is pressed and defaults to ACTION_CLOSE. A code that matches no
/// case in Close only hides the box.
/// </summary>
public class InfoBoxButton
{
    /// <summary>
    /// Close dialog
    /// </summary>
    public const int ACTION_CLOSE = 0;
    /// <summary>
    /// Reload game scene
    /// </summary>
    public const int ACTION_RELOAD_SCENE = 1;
    /// <summary>
    /// Exit game
    /// </summary>
    public const int ACTION_EXIT_GAME = 2;
    /// <summary>
    /// Show appstore listing
    /// </summary>
    public const int ACTION_SHOW_APP_STORE = 3;
    /// <summary>
    /// Connect to match and start match state
    /// </summary>
    public const int ACTION_RECONNECT_MATCH = 4;
    /// <summary>
    /// Connect to match and start match state - Bots only
    /// </summary>
    public const int ACTION_RECONNECT_BOT_MATCH = 5;

    /// <summary>
    /// Starts a tutorial game. While the club's forceTutorial flag is 1, this is the only code
    /// Close acts on.
    /// </summary>
    public const int ACTION_FORCE_TUTORIAL = 6;

    /// <summary>
    /// Hides the box and asks GameManager to authenticate the user again.
    /// </summary>
    public const int ACTION_REATTEMPT_AUTHENTICATION = 7;

    /// <summary>
    /// This is the one code that leaves the box visible, while the login box from GameManager's
    /// Kongregate manager is shown.
    /// </summary>
    public const int ACTION_KONGREGATE_LOGIN = 8;

    private string buttonText;
    private int buttonAction = ACTION_CLOSE;

    public InfoBoxButton(string buttonText, int buttonAction = ACTION_CLOSE)
    {
        this.buttonText = buttonText;
        this.buttonAction = buttonAction;
    }

    public string Text
    {
        get { return this.buttonText; }
    }

    public int Action
    {
        get { return this.buttonAction; }
    }
}

public class InfoBox : MonoBehaviour {

	/// <summary>
	/// Shows the TournamnetInfo panel. Of the options, only closeableOnOutsideTouch changes the
	/// panel; its action buttons are always hidden.
	/// </summary>
	public static void ShowTournmentRulesFail (string title, string message, InfoBoxButton[] buttons = null, bool closeableOnOutsideTouch = true, bool showCloseButton = true){
		InfoBox INFO_BOX = (InfoBox)GameObject.Find("GeneralCanvas").transform.Find("TournamnetInfo").gameObject.GetComponent(typeof(InfoBox));
		INFO_BOX.ShowMessageTournmentRulesFail(title,message, buttons, closeableOnOutsideTouch, showCloseButton, false);
	}

    /// <summary>
    /// Turns off outside-touch closing and the close X. hideButtons is true here, but it only
    /// matters when buttons is null, and in that case it hides the left button as well.
    /// </summary>
    public static void ShowNonCloseable(string title, string message, InfoBoxButton[] buttons = null)
    {
        InfoBox INFO_BOX = (InfoBox)GameObject.Find("GeneralCanvas").transform.Find("InfoBox").gameObject.GetComponent(typeof(InfoBox));
        INFO_BOX.ShowMessage(title, message, buttons, false, false, true);
    }

    /// <summary>
    /// Both flags default to true. A plain call with no buttons therefore gets a localized close
    /// button, a close X and outside-touch closing.
    /// </summary>
    public static void Show(string title, string message, InfoBoxButton[] buttons = null, bool closeableOnOutsideTouch = true, bool showCloseButton = true)
    {
        // Transform.Find is used under GeneralCanvas because it also reaches inactive children,
        // and the box is inactive while hidden. GameObject.Find would not return it.
        InfoBox INFO_BOX = (InfoBox)GameObject.Find("GeneralCanvas").transform.Find("InfoBox").gameObject.GetComponent(typeof(InfoBox));
        INFO_BOX.ShowMessage(title, message, buttons, closeableOnOutsideTouch, showCloseButton);
    }


	/// <summary>
	/// Sets the panel's title and text and hides both action buttons. The background image and
	/// close X are wired to CloseTournamentBox. Tournaments then draws the rules for GameManager's
	/// current tournament type into the container.
	/// </summary>
	void ShowMessageTournmentRulesFail(string title, string message, InfoBoxButton[] buttons, bool closeableOnOutsideTouch, bool showCloseButton, bool hideButtons){
		var BOX = GameObject.Find ("GeneralCanvas").transform.Find ("TournamnetInfo").gameObject;
		var BOX_CONTAINER = BOX.transform.Find ("Container").gameObject;
		var BOX_IMAGE = BOX.transform.Find ("Image").gameObject;

		BOX_CONTAINER.transform.Find ("Title").gameObject.GetComponent<Text>().text = title;
		BOX_CONTAINER.transform.Find ("Info").gameObject.GetComponent<Text>().text = message;

		// initialize buttons

		BOX_CONTAINER.transform.Find ("ButtonLeft").gameObject.SetActive (false);
		BOX_CONTAINER.transform.Find ("ButtonRight").gameObject.SetActive (false);

		BOX_IMAGE.GetComponent<Button>().onClick.AddListener (() => {
			CloseTournamentBox ();
		});

		BOX_CONTAINER.transform.Find ("ButtonCloseX").gameObject.GetComponent<Button>().onClick.AddListener (() => {
			CloseTournamentBox ();
		});

		BOX.SetActive (true);

		var eventTrigger = BOX.transform.Find("Image").gameObject;

		// Object.Destroy takes effect after the current frame's update. This removes the trigger
		// from an earlier show, so a show without outside-touch closing keeps no old close
		// handler.
		Destroy(eventTrigger.GetComponent<EventTrigger>());

		if (closeableOnOutsideTouch) {
			var EventTrigger = eventTrigger.AddComponent<EventTrigger>();
			var closeEvent = new EventTrigger.Entry();
			closeEvent.eventID = EventTriggerType.PointerDown;
			closeEvent.callback.AddListener((eventData) => { CloseTournamentBox(); });
			EventTrigger.triggers.Add(closeEvent);
		}

		var gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		var tinfo = Tournaments.GetTournamentTypeData (gm.tournamentModeTypeID);

		Tournaments.instance.DrawTournamentRules (tinfo, BOX_CONTAINER);
	}

	/// <summary>
	/// Wires up to two caller buttons in array order: index 0 goes to the left button and index 1
	/// to the right. When buttons is null it wires a localized close button instead. It then sets
	/// up the close X and the outside-touch trigger before activating the box.
	/// </summary>
	void ShowMessage(string title, string message, InfoBoxButton[] buttons, bool closeableOnOutsideTouch, bool showCloseButton, bool hideButtons = false){
		var BOX = GameObject.Find ("GeneralCanvas").transform.Find ("InfoBox").gameObject;
		var BOX_CONTAINER = BOX.transform.Find ("Container").gameObject;
		var BOX_IMAGE = BOX.transform.Find ("Image").gameObject;

		BOX_CONTAINER.transform.Find ("Title").gameObject.GetComponent<Text>().text = title;
		BOX_CONTAINER.transform.Find ("Info").gameObject.GetComponent<Text>().text = message;

		// These listeners accumulate across shows because none are removed.
		BOX_IMAGE.GetComponent<Button> ().onClick.AddListener (() => {
			Close(InfoBoxButton.ACTION_CLOSE);
		});

		// An empty, non-null array sets up neither button here. The left button keeps whatever
		// text, state and listener an earlier show left on it.
		if (buttons != null) {
			if (buttons.Length > 0) {
				InfoBoxButton button = buttons [0];
				var leftButton = BOX_CONTAINER.transform.Find ("ButtonLeft").gameObject;
				leftButton.transform.Find ("ButtonLeftText").gameObject.GetComponent<Text>().text = button.Text;
				leftButton.SetActive(true);
				// Clearing first makes the button run only the action from this show, not the
				// actions from earlier shows.
				leftButton.GetComponent<Button>().onClick.RemoveAllListeners();
				leftButton.GetComponent<Button>().onClick.AddListener(() => {
					// Each block has its own local button variable, so the left and right lambdas
					// each close with their own action.
					Close(button.Action);
				});

			}
			if (buttons.Length > 1) {
				InfoBoxButton button = buttons [1];
				var rightButton = BOX_CONTAINER.transform.Find ("ButtonRight").gameObject;
				rightButton.transform.Find ("ButtonRightText").gameObject.GetComponent<Text>().text = button.Text;
				rightButton.GetComponent<Button>().onClick.RemoveAllListeners();
				rightButton.GetComponent<Button>().onClick.AddListener(() => {
					Close(button.Action);
				});
			}
		} else {

			// Only in this null-buttons branch does hideButtons apply.
			if (hideButtons)
            {
                BOX_CONTAINER.transform.Find("ButtonLeft").gameObject.SetActive(false);

            } else {
                var leftButton = BOX_CONTAINER.transform.Find ("ButtonLeft").gameObject;
				leftButton.transform.Find ("ButtonLeftText").gameObject.GetComponent<Text>().text = Translation.GetText ("close");
				leftButton.SetActive(true);
				leftButton.GetComponent<Button>().onClick.RemoveAllListeners();
				leftButton.GetComponent<Button>().onClick.AddListener(() => {
					Close(InfoBoxButton.ACTION_CLOSE);
				});
			}

		}

		if (showCloseButton){
			BOX_CONTAINER.transform.Find("ButtonCloseX").gameObject.SetActive(true);
			BOX_CONTAINER.transform.Find("ButtonCloseX").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
			// With exactly one caller button, the X repeats that button's action. For example, a
			// single reload button makes the X reload too. Otherwise the X only closes.
			if (buttons != null && buttons.Length == 1){
				BOX_CONTAINER.transform.Find("ButtonCloseX").gameObject.GetComponent<Button>().onClick.AddListener(() => {
					Close(buttons[0].Action);
				});
			} else {
				BOX_CONTAINER.transform.Find("ButtonCloseX").gameObject.GetComponent<Button>().onClick.AddListener(() => {
					Close(InfoBoxButton.ACTION_CLOSE);
				});
			}
		} else {
			BOX_CONTAINER.transform.Find("ButtonCloseX").gameObject.SetActive(false);
		}

		// The right button ends up visible only when exactly two buttons were passed.
		BOX_CONTAINER.transform.Find ("ButtonRight").gameObject.SetActive(buttons != null && buttons.Length == 2);

		BOX.SetActive (true);

		var eventTrigger = BOX.transform.Find("Image").gameObject;

		// This is the same trigger reset as in the tournament panel. The outside-touch listener
		// added below is the only one kept for the next frame.
		Destroy(eventTrigger.GetComponent<EventTrigger>());

		if (closeableOnOutsideTouch) {
			var EventTrigger = eventTrigger.AddComponent<EventTrigger>();
			var closeEvent = new EventTrigger.Entry();
			closeEvent.eventID = EventTriggerType.PointerDown;
			// Outside touch uses ACTION_CLOSE.
			closeEvent.callback.AddListener((eventData) => { Close(InfoBoxButton.ACTION_CLOSE); });
			EventTrigger.triggers.Add(closeEvent);
		}
	}

	/// <summary>
	/// Returns true if either panel was active, and closes both if both are open. It still returns
	/// true when Close leaves the message box open because of the tutorial lock.
	/// </summary>
	public static bool CloseIfOpen(){
		var toClose = false;

		if (GameObject.Find ("GeneralCanvas").transform.Find ("InfoBox").gameObject.activeSelf) {
			Close (InfoBoxButton.ACTION_CLOSE);
			toClose = true;
		}
		if (GameObject.Find ("GeneralCanvas").transform.Find ("TournamnetInfo").gameObject.activeSelf) {
			CloseTournamentBox();
			toClose = true;
		}
		return toClose;
	}

	public static void CloseTournamentBox(){
		var TOURNAMENT_BOX = GameObject.Find ("GeneralCanvas").transform.Find ("TournamnetInfo").gameObject;
		TOURNAMENT_BOX.gameObject.SetActive (false);
	}

	public static void Close(int closeAction) {
		GameObject INFO_BOX = GameObject.Find("GeneralCanvas").transform.Find("InfoBox").gameObject;
		if (INFO_BOX != null) {
			
			GameManager GM = GameObject.Find ("GameManager").GetComponent<GameManager> ();

			// While forceTutorial is 1, every other code returns here, so the box stays visible
			// and no action runs.
			if (GM.gameData.clubData.forceTutorial == 1 && closeAction != InfoBoxButton.ACTION_FORCE_TUTORIAL) {
				// no closing tutorial!
				return;
			}
			if (closeAction != InfoBoxButton.ACTION_KONGREGATE_LOGIN) {
				INFO_BOX.gameObject.SetActive (false);
			}
			
			switch (closeAction) {
				case InfoBoxButton.ACTION_CLOSE: 
					Debug.Log ("###InfoBox.Close - no action");
					break;
				case InfoBoxButton.ACTION_RELOAD_SCENE:
					Debug.Log ("###InfoBox.Close - reload scene.");
				
					// The multiplayer screen clone under PersistantCanvas and the GameManager
					// object are queued for destruction before the active scene is loaded again by
					// name.
					Destroy(GameObject.Find("PersistantCanvas/MultiplayerScreen(Clone)"));
					Destroy(GameObject.Find("GameManager"));
					SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
					break;
				case InfoBoxButton.ACTION_EXIT_GAME:
					Debug.Log ("###InfoBox.Close - exit game.");
					Application.Quit ();
					break;
				case InfoBoxButton.ACTION_SHOW_APP_STORE:
					Debug.Log ("###InfoBox.Close - show app store.");

					if (PlatformType.Android.Equals (PlatformType.Android)) {
						// Builds the store page address from this application's identifier. The
						// application then quits below.
						Application.OpenURL ("market://details?id=" + Application.identifier);
					} else if (PlatformType.Android.Equals (PlatformType.Amazon)) {
						Application.OpenURL ("amzn://apps/android?p=" + Application.identifier);
					}
					Application.Quit ();
					break;
				case InfoBoxButton.ACTION_RECONNECT_MATCH:

					Debug.Log ("###InfoBox.Close - reconnectmatch.");
					// Rejoins the match through GameManager after the box is hidden.
					GM.RejoinMatchAfterDisconnect ();

					break;
				case InfoBoxButton.ACTION_RECONNECT_BOT_MATCH:

					Debug.Log ("###InfoBox.Close - reconnectbotmatch.");
					// For bot matches, this case ends the match abruptly through GameManager
					// instead of rejoining.
					GM.EndMatchAbrupt ();
					break;

				case InfoBoxButton.ACTION_FORCE_TUTORIAL:

					PhotonMultiplayer PMUL = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

					int tutorialStageGenerate = GM.gameData.clubData.tutorialStage;
					if (tutorialStageGenerate >= 2) {
						tutorialStageGenerate = 0;
					}
					// Starts the tutorial game with both arguments set to 0.
					PMUL.StartTutorialGame (0, 0);

					break;
				
				case InfoBoxButton.ACTION_REATTEMPT_AUTHENTICATION:
					Debug.Log ("###REATTEMPT AUTHENTICATION###");
					GM.AuthenticateUser ();
					break;

				case InfoBoxButton.ACTION_KONGREGATE_LOGIN:
					Debug.Log ("###InfoBox - ACTION_KONGREGATE_LOGIN.");
					GM.GetKongregateManager().DisplayLoginBox();
					break;
			}
		}
	}
}
