/*
 * Gives player-card objects shared, protected helpers: downloading a club image, rebuilding the
 * level progress bar from PlayerData, and wiring the card's Button to open a player modal or send
 * a clan request. Each helper reads the PlayerData property, so it must be set before they run.
 * The click lambdas read PlayerData when the click happens, not when they are wired.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerFunctions;

public class Player : MonoBehaviour {
    public GameObject progressBarPrefab;
    public bool verticalProgressBar;

    [HideInInspector]
    public bool packPlayer;

    public PlayerData PlayerData { get; set; }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine; it suspends at the yield until the
    /// download finishes. The url needs at least four characters for the prefix check.
    /// </summary>
    protected IEnumerator UpdateClubImage(string url, GameObject club) {
        if (url.Substring (0, 4) != "http") {
            url = "http:" + url;
        }

        WWW www = new WWW (url);
        yield return www;
       
        if (www.error == null) {
            
            // A zero-size texture is enough because LoadImageIntoTexture resizes it to the
            // downloaded image.
            Texture2D texture = new Texture2D (0, 0);
            www.LoadImageIntoTexture (texture);

            // The rectangle covers the whole texture and the pivot sits at its centre.
            Sprite clubSprite = Sprite.Create(texture, new Rect(new Vector2(0,0), new Vector2(texture.width, texture.height)),  new Vector2(0.5f, 0.5f));
        }
    }

    protected void AddPlayerProgressBar () {
        GameObject progressBar;
        Transform progressBarContainer = this.transform.Find ("CardTemplate-ProgressBar");

        // Clearing old children lets the method be called again without stacking bars; Destroy
        // takes effect at the end of the frame.
        if (progressBarContainer.childCount > 0) {
            foreach (Transform child in progressBarContainer) {
                Destroy (child.gameObject);
            }
        }
        
        // Passing false keeps local layout so the bar sits inside the container, and then its
        // anchored position is zeroed.
        progressBar = Instantiate (progressBarPrefab, progressBarContainer, false);
        progressBar.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

        int targetExp = PlayerFunctions.GetLevelProgressTarget (PlayerData.level, PlayerData.rating);
        int currentExp = PlayerData.levelProgress;

        // fillProgressBar draws the static state, then the transition runs over two seconds with
        // start and current both set to the current progress.
        progressBar.transform.Find ("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController> ().fillProgressBar (PlayerData.level, PlayerData.rating, PlayerData.levelProgress, PlayerData.retired, verticalProgressBar);
        progressBar.transform.Find ("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController> ().startProgressBarTransition (currentExp, currentExp, targetExp, 2.0f, false);

        // Pack cards move the bar's sprites to the OverlayNoTopBar sorting layer and hide the
        // level text.
        if (packPlayer == true) {  
            progressBar.transform.Find ("CardTemplate-LevelOutterImage").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
            progressBar.transform.Find ("CardTemplate-LevelOutterImage/ProgressBarInner").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
            progressBar.transform.Find ("CardTemplate-LevelOutterImage/ProgressBarInnerContainer").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
            progressBar.transform.Find ("CardTemplate-LevelProgress").GetComponent<Text> ().enabled = false;
            progressBar.transform.Find ("Image").GetComponent<SpriteRenderer> ().sortingLayerName = "OverlayNoTopBar";
        } 
    }

    protected void AddSquadPlayerOnClick () {
        // Appends without clearing, so each call adds one more listener.
        GetComponent<Button>().onClick.AddListener(() => {
            ModalController.Instance().showPlayerModal(PlayerData, PlayerModalType.SquadPlayer);
        });
    }

    protected void AddShopPlayerOnClick () {
        // Removing listeners first makes this listener the only one on the button.
        GetComponent<Button> ().onClick.RemoveAllListeners ();
        GetComponent<Button>().onClick.AddListener(() => {
            ModalController.Instance().showShopPlayerModal(PlayerData, PlayerModalType.ShopPlayer);
        });
    }

    protected void AddPlayerModalOnClick () {
        GetComponent<Button> ().onClick.AddListener(() => {
            ModalController.Instance().showPlayerModal(PlayerData, PlayerModalType.Normal);
        });
    }

    protected void AddRequestPlayerMessage(){
        // Requires an object named Clan; it is found once here, not on each click.
        Clan clanManager = GameObject.Find ("Clan").GetComponent<Clan> ();
        GetComponent<Button> ().onClick.RemoveAllListeners ();
        GetComponent<Button> ().onClick.AddListener (() => {
            clanManager.sendPlayerRequestMessage(PlayerData.playerDataID.ToString());
        });
    }
}
