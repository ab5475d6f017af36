/*
 * Bridges the game and the Kongregate JavaScript API in the hosting web page by evaluating script
 * strings in the page and receiving replies through SendMessage calls to a GameObject named
 * PlatformManager. User info arrives as a pipe-delimited string, is parsed into static properties
 * and marks the manager ready, then either starts the game for a logged-in user or shows a
 * non-closeable login prompt to a guest. Stat submissions and purchases are one-way script calls;
 * a purchase reports back through a success or failure callback, and success re-fetches credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class KongregateManager : MonoBehaviour
{ 
    //setup the instance
    private static KongregateManager instance = null;

    /// <summary>
    /// Becomes true only after OnKongregateUserInfo has parsed a user-info string; being static,
    /// other code can poll it without a reference to the component.
    /// </summary>
    public static bool IsReady { get; private set; }

    public static int UserId {get; private set;}
    public static string Username {get; private set;}
    public static string GameAuthToken {get; private set;}

    public void Start()
    {
       
    }

    public static void SubmitInitializedStat()
    {
        Util.DebugLog("Kongregate - SubmitInitializedStat");
        Application.ExternalEval("kongregate.stats.submit('initialized', 1);");
    }

    public static void SubmitAllMatchStats(ClubData clubData)
    {
        Util.DebugLog("Kongregate - SubmitAllMatchStats");
        // Each value is concatenated into the script text as a number, so every call submits one
        // named stat.
        Application.ExternalEval("kongregate.stats.submit('gamesWon', "+clubData.wins+")");
        Application.ExternalEval("kongregate.stats.submit('fiveGoalWins', "+clubData.winsThreeGoal+")");
        Application.ExternalEval("kongregate.stats.submit('trophies', "+clubData.gamePoints+")");
        Application.ExternalEval("kongregate.stats.submit('legendaryTrophies', "+clubData.legendTrophies+")");
    }

    private void InitAPI()
    {
        // The typeof guard makes this a no-op when the support script is absent from the page;
        // otherwise the page is asked to call OnKongregateAPILoaded on PlatformManager once the
        // API is ready.
        Application.ExternalEval(
            @"if(typeof(kongregateUnitySupport) != 'undefined'){
            kongregateUnitySupport.initAPI('PlatformManager', 'OnKongregateAPILoaded');
            };");       
    }

    //called from the browser
    public void OnKongregateAPILoaded(string userInfoString){
        // The user info handed over by the page is processed first, then a login listener is
        // registered so that a later sign-in sends a fresh id|name|token string back through
        // OnKongregateUserInfo and re-runs the start-up flow.
        OnKongregateUserInfo(userInfoString);
        Debug.Log("OnKongregateAPILoaded");
        Application.ExternalEval(@"
              kongregate.services.addEventListener('login', function(){
                var unityObject = kongregateUnitySupport.getUnityObject();
                var services = kongregate.services;
                var params=[services.getUserId(), services.getUsername(), 
                            services.getGameAuthToken()].join('|');

                unityObject.SendMessage('PlatformManager', 'OnKongregateUserInfo', params);
            });");
        // Prompting guests only after the listener exists means a sign-in made from that box is
        // caught.
        DisplayLoginIfRequired();
    }

    private void DisplayLoginIfRequired(){
        // Show the sign-in box to guests
        Application.ExternalEval(@" 
           if(kongregate.services.isGuest()){
                kongregate.services.showSignInBox();
            }   
        ");
    }

    public void DisplayLoginBox() {
        // Show the sign-in box
        Application.ExternalEval(@" 
            kongregate.services.showSignInBox();
        ");
    }

    public void IsGuest()
    {
        Application.ExternalEval(" kongregate.services.isGuest();");
    }

    public void InitTransaction(string itemId) {
        Util.DebugLog("Init transaction called with itemId " + itemId);
        // Backslashes are doubled before quotes are escaped, so the backslash added in front of
        // each quote is not itself doubled; for example, it's becomes it\'s inside the
        // single-quoted script literal, and null becomes an empty id.
        string safeItemId = itemId == null ? "" : itemId.Replace("\\", "\\\\").Replace("'", "\\'");
        Application.ExternalEval(
            @"kongregate.mtx.purchaseItemsRemote('" + safeItemId + @"', function(result)
            {
                console.log('success: ' + result.success);

                var unityObject = kongregateUnitySupport.getUnityObject();
                var params = result.success;

                if (result.success) 
                {
                  unityObject.SendMessage('PlatformManager', 'OnPurchaseSuccess', '');
                } 
                else
                {
                  unityObject.SendMessage('PlatformManager', 'OnPurchaseFailure', '');
                }
            });");
    }

    /* '0|user|guesttoken'. we use that type of response file as 
     * its simple to work with on the server and unity using strings */
    public void OnKongregateUserInfo(string userInfoString){

        // Needs at least three fields and a numeric first field, or the indexing or conversion
        // throws; "0|user|guesttoken" gives UserId 0, which takes the guest branch.
        string[] userInfo = userInfoString.Split('|');
        UserId = System.Convert.ToInt32(userInfo[0]);
        Username = userInfo[1];
        GameAuthToken = userInfo[2];

        Debug.Log("OnKongregateUserInfo name: " + Username + ", userId: " + UserId);
        IsReady = true;

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        // A positive id closes the open info box, including any guest prompt, and starts the game;
        // zero or below leaves the game uninitialised behind a prompt with a single login button.
        if(UserId > 0) {
            InfoBox.Close(InfoBoxButton.ACTION_CLOSE);

            // Only initialise the game once we know our user ID
            gm.InitialiseGame();
        } else {
            // Show the user they are a guest
            InfoBoxButton[] infoBoxButtons = new InfoBoxButton[]{ new InfoBoxButton(Translation.GetText("string-login"), 8) };
            InfoBox.ShowNonCloseable("Welcome to SM Arena", "Please log in to Kongregate to play!", infoBoxButtons);
        }
    }

    //Method to be called from within the browser
    public void OnPurchaseSuccess(string ignore) {
        Util.DebugLog("OnPurchaseSuccess");
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // The callback carries only an empty string, so the balance is re-read rather than
        // adjusted locally.
        gm.GetCredits();
    }

    public void OnPurchaseFailure(string ignore) {
        Util.DebugLog("OnPurchaseFailure");
    }

}
