/*
 * Slides the menu's tabs sideways to bring the chosen screen into view, and for the match screen
 * also builds fixture data and loads the Match scene. ChangeScreen stores each MenuTab child's
 * start and target position, resets t and sets slideMoving. Update then calls UpdateScreensSlide
 * each frame, which lerps every tab until t reaches 1. Tabs are matched to array slots by their
 * order among the children, so both loops must see the same tabs in the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement ;

public class MenuController : MonoBehaviour
{
    public const int SHOP_SCREEN_ID = 0;
    public const int SQUAD_SCREEN_ID = 1;
    public const int MAIN_SCREEN_ID = 2;
    public const int TV_SCREEN_ID = 3;
    public const int CLUBS_SCREEN_ID = 4;

	private int previousScreen = 2;

    /// <summary>
    /// One slot per MenuTab child; a sixth tagged child would run past these arrays.
    /// </summary>
    private Vector3[] startPos = new Vector3[5];
    private Vector3[] endPos = new Vector3[5];
    public GameObject pack;

    private GameObject spawnedCard;

    private float currentPos;
    private float animateTime = 0.5f;
    private bool slideMoving;
    private float t = 0;

    private int screenID = 2;

    private int i=0 ;

    // Update is called once per frame
    void Update()
    {
        if (slideMoving) {
            UpdateScreensSlide();
        }
    }

    public void ChangeScreen(int passedscreenID) {
        Destroy(spawnedCard);
        screenID = passedscreenID;
        // Shift of 375 per screen step: main (2) to clubs (4) gives 750, moving the tabs left,
        // while main to shop (0) gives -750, moving them right.
        float amt = (screenID-previousScreen)*375.0f ;

        i=0 ;
        foreach( Transform tab in transform ) {
          if( tab.tag == "MenuTab" ) {
            startPos[i] = tab.gameObject.GetComponent<RectTransform>().localPosition ;
            // Mid-slide, the target builds on the old target rather than the current spot, so the
            // tabs still end on whole screen steps.
            endPos[i] = ( slideMoving ? endPos[i] : tab.gameObject.GetComponent<RectTransform>().localPosition ) - new Vector3(amt,0,0) ;
            ++i ;
          }
        }

        switch (passedscreenID) {
            case SHOP_SCREEN_ID:
                break;
            case SQUAD_SCREEN_ID:
                break;
            case MAIN_SCREEN_ID:
                break;
            case TV_SCREEN_ID: // Match

              GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>() ;

              GameData gameData = gameManager.gameData ;

              SeUtil seUtil = new SeUtil();
              gameManager.g_fixInfo = seUtil.GAME_loadToSE( gameData, 0, 0, 0);

              this.changeScene("Match");
                break;
            case CLUBS_SCREEN_ID:
                break;
        }

        previousScreen = screenID;
        t = 0;
        slideMoving = true;
    }

    private void changeScene(string sceneName) {
      SceneManager.LoadScene(sceneName);
    }

    private void UpdateScreensSlide() {
        i=0 ;
        foreach( Transform tab in transform ) {
          if( tab.tag == "MenuTab" ) {
            RectTransform rt = tab.gameObject.GetComponent<RectTransform>() ;
            rt.localPosition = Vector3.Lerp(startPos[i], endPos[i], t);
            ++i ;
          }
        }

        // The lerp runs before t grows, and Vector3.Lerp clamps t, so the frame after t passes 1
        // sets every tab exactly on endPos before the slide stops. With animateTime 0.5 this takes
        // about half a second.
        if (t<1) {
            t += Time.deltaTime / animateTime;
        } else {
            slideMoving = false;
            switch (screenID) {
                case SHOP_SCREEN_ID:
                    break;
                case SQUAD_SCREEN_ID:
                    break;
                case MAIN_SCREEN_ID:
                    break;
                case TV_SCREEN_ID:
                    break;
                case CLUBS_SCREEN_ID:
                    break;
            }
        }
    }
}
