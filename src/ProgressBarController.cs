using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws and animates a card's level progress bar, including the upgrade-ready, max-level and
/// retired states.
/// </summary>
public class ProgressBarController : MonoBehaviour
{
	public Color inProgressColour;
	public Color fullColour;
	public Sprite greenArrow;
	public Sprite greenStar;
	public Sprite blueArrow;
	public Sprite blueStar;
	private int playerRating;
	private int playerLevel;
	private int playerLevelProgress;
	private bool isUpgrade = false;
	private bool changeColour;
	private bool transitionInProgress = false;
	private RectTransform barInner;
	private RectTransform barInnerContainer;
	private RectTransform barOuter;
	private SpriteRenderer barImage;
	private RectTransform barLevelOutterImage;
	private Text barText;
	private float fullWidth;
	private float t = 0.0f;
	private float animateTime;
	private int barStart;//Bar upgrades & animate
	private int barEnd;//Bar upgrades & animate
	private int barTextStart;//Bar text change on upgrade, animate
	private int barTextEnd;//Bar text change on upgrade, animate
	private int barTextTotal;
	private string barTextAppend;
	private float progressChunkWidth;
	private bool recalcBarChunkSize = false;
	private int barTotal;
	public bool keepImages;

    void Awake()
    {
		SetupProgressBarReferences();
    }

	private void SetupProgressBarReferences(){

		// The xp label is optional, and only set when a sibling with that name exists.
		if( transform.parent.Find("xp") )
		{
			transform.parent.Find("xp").GetComponent<Text>().text = Translation.GetText("string-xp");
		}

		barLevelOutterImage = transform.GetComponent<RectTransform>();
		barInner = transform.Find("ProgressBarInner").GetComponent<RectTransform>();
		barInnerContainer = transform.Find("ProgressBarInnerContainer").GetComponent<RectTransform>();
		barOuter= transform.GetComponent<RectTransform>();
		barImage = barInner.GetComponent<SpriteRenderer>();
		barText = transform.parent.Find ("CardTemplate-LevelProgress").GetComponent<Text>();
	}
		
	void Update(){
		if(transitionInProgress == true){
			// Chunk width means the bar width per progress point, and it is worked out again for
			// each new transition in case the total has changed.
			if(progressChunkWidth == 0f || recalcBarChunkSize == true){
				progressChunkWidth = fullWidth / barTotal;
				recalcBarChunkSize = false;
			}
			moveProgressBar();
		}
	}
		
	//Fill bar upon opening player card modal
	public void fillProgressBar(int level, int rating, int levelProgress,  string Retired, bool vertical = false){

		// The references are set again when this is called before Awake has run.
		if (barInnerContainer == null){
			SetupProgressBarReferences();
		}

		//change bar image
		if (keepImages == false) {

			Sprite barImg;

			int PlayerCardType = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType (rating, Retired);

			string verticalStr = string.Empty;
			if (vertical) {
				verticalStr = "-vertical";
			}
			switch (PlayerCardType) {
			case 0:
				barImg = Resources.Load<Sprite> ("standard-progress-overlayback"+verticalStr);
				break;
			case 1:
				barImg = Resources.Load<Sprite> ("superb-progress-overlayback"+verticalStr);
				break;
			case 2:
				barImg = Resources.Load<Sprite> ("elite-progress-overlayback"+verticalStr);
				break;
			case 3:
				barImg = Resources.Load<Sprite> ("legend-progress-overlayback"+verticalStr);
				break;
			case 4:
				barImg = Resources.Load<Sprite> ("legacy-progress-overlayback"+verticalStr);
				break;
			default:
				barImg = Resources.Load<Sprite> ("standard-progress-overlayback"+verticalStr);
				break;
			}

			barLevelOutterImage.GetComponent<SpriteRenderer> ().sprite = barImg;

			switch (PlayerCardType) {
			case 0:
				barImg = Resources.Load<Sprite> ("standard-progress-overlayfront"+verticalStr);
				break;
			case 1:
				barImg = Resources.Load<Sprite> ("superb-progress-overlayfront"+verticalStr);
				break;
			case 2:
				barImg = Resources.Load<Sprite> ("elite-progress-overlayfront"+verticalStr);
				break;
			case 3:
				barImg = Resources.Load<Sprite> ("legend-progress-overlayfront"+verticalStr);
				break;
			case 4:
				barImg = Resources.Load<Sprite> ("legacy-progress-overlayfront"+verticalStr);
				break;
			default:
				barImg = Resources.Load<Sprite> ("standard-progress-overlayfront"+verticalStr);
				break;
			}

			barInnerContainer.GetComponent<SpriteRenderer> ().sprite = barImg;

		}

		// The bar runs along the rect's height, which also covers the vertical layout.
		fullWidth = barLevelOutterImage.GetComponent<RectTransform>().rect.height;

		//Save cards current stats
		playerRating = rating;
		playerLevel = level;
		playerLevelProgress = levelProgress;

		//Is the card at its maximum level?
		bool isMaxLevel = (level == BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetMaximumLevel(rating) ? true : false);

		//What is the target to reach this level
		int levelProgressTarget = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetLevelProgressTarget(level, rating);

		//Bar text shows what progress has been made against the level target
		string barTextVal = levelProgress.ToString() + " / " + levelProgressTarget.ToString();
		barText.text = barTextVal;

		//What percentage of the bar is to be filled
		float barFill = 1f;

		// Retired cards without an upgrade remain at a fill of 1 to show they are at their
		// maximum.
		if (Retired == "Y" && ! BRITEVEX.Player.PlayerFunctions.PlayerFunctions.IsUpgradeAvailable (level, playerRating, levelProgress, "N")) {
			//Has this card been retired or not, if Yes then fill bar 100% to indicate its max,
		}else if(isMaxLevel != true){
			//What progress have they made to their next level as a percentage
			barFill = (float)(levelProgress) / levelProgressTarget;

			//In case a percentage calcualtion is higher than 100%
			barFill = barFill > 1.0f ? 1.0f : barFill;
		}

		//Fill the bar actual progress
		barInner.sizeDelta = new Vector2(fullWidth * barFill, barInner.sizeDelta.y);

		//Fill the bar image visible progress
		barImage.size = new Vector2(fullWidth * barFill, barInner.sizeDelta.y);

		//Change bar state and colour
		if (Retired == "Y" && ! BRITEVEX.Player.PlayerFunctions.PlayerFunctions.IsUpgradeAvailable (level, playerRating, levelProgress, "N")) {
			if( transform.parent.Find("xp") )
			{
				transform.parent.Find("xp").GetComponent<Text>().text = string.Empty;
			}
			setLegacyLevel (rating);
		}else if(BRITEVEX.Player.PlayerFunctions.PlayerFunctions.IsUpgradeAvailable(level, playerRating, levelProgress, "N") == true){
			setUpgradeAvailable();
		}else if(isMaxLevel == true){
			setMaxLevel();
		}else{
			setInProgress();
		}
	}

	/// <summary>
	/// Animates the bar from startVal to endVal out of totalVals over the given seconds; a second
	/// call is ignored unless overwrite is set.
	/// </summary>
	public void startProgressBarTransition(int startVal, int endVal, int totalVals, float time, bool overwrite = false){

		//Do nothing if start and end values are the same, no change expected
		if(startVal == endVal){
			return;
		}else{

		//Only allow one instance of this to run
		if(transitionInProgress == false || overwrite == true){

				transitionInProgress = true;
				recalcBarChunkSize = true;

				//Set animation time
				animateTime = time;

				//Reset animator
				t = 0.0f;

				//Set bar values
				barTextStart = startVal;
				barTextEnd = endVal;
				barTextTotal = totalVals;
				// Bar ends are capped at the total so the fill never passes 100%, while the text
				// can still show values beyond it.
				barStart = startVal > totalVals ? totalVals : startVal;
				barEnd = endVal > totalVals ? totalVals : endVal;
				barTotal = totalVals;

				//Set text bar extension
				barTextAppend = " / " + totalVals.ToString();

				//Is this an upgrade
				if(barStart >= barTotal && barEnd == 0){
					isUpgrade = true;
				}else{
					isUpgrade = false;
				}

		}else{
			print("A transition is already in progress for this bar");
		}
		}
	}


	private void moveProgressBar(){
		//Fill bar visible
		float barMovement = (Mathf.Lerp(barStart, barTextEnd, t));
		barMovement = barMovement < barTotal ? barMovement : barTotal;
		barInner.sizeDelta = new Vector2((barMovement * progressChunkWidth), barInner.sizeDelta.y);

		//Fill bar
		barImage.size = new Vector2(barMovement * progressChunkWidth, barImage.size.y);

		//Change bar text
		float barValMovement = Mathf.Round(Mathf.Lerp(barTextStart, barTextEnd, t));
		barText.text = barValMovement.ToString() + barTextAppend;

		//Change image after completing 100% when actually it should have gone to 104% but that would have looked odd on the progress bar
		if(isUpgrade == false && barStart < barTotal && barValMovement >= barTextTotal){
			setUpgradeAvailable();
		}

		// t goes from 0 to 1 over animateTime seconds, with one last frame drawn at t of 1 or more
		// before completing.
		if(t < 1.0f){
			t += Time.deltaTime/animateTime;
		}else{
			transitionInProgress = false;
			completeProgressBarTransition();
		}

	}

	private void completeProgressBarTransition(){

		//Post bar animation
		//Fix bar and set img to bar with upgrade or max level bar
		if(barStart >= barTotal && barEnd == 0){
			barImage.color = inProgressColour;

			//New bar values after the upgrade with check for max level
			int newPlayerLevel = playerLevel + 1;
			bool newIsMaxLevel = (newPlayerLevel == BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetMaximumLevel(playerRating) ? true : false);

			if(newIsMaxLevel){
				setMaxLevel();
			}else{
				setInProgress();
				barText.text = "0 / " + BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetLevelProgressTarget(playerLevel+1, playerRating).ToString();
			}

		}else if(barEnd >= barTotal){
			//Set upgrade bar & star as 104% would have been an upgrade and we just came in short of bar but not level
			setUpgradeAvailable();
		}
	}

	private void setInProgress(){
		barImage.color = inProgressColour;
	}

	private void setUpgradeAvailable(){
		barImage.color = fullColour;
	}

	private void setLegacyLevel(int rating){

		string retiredCardColour = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardColour(rating, "N");
		barImage.color = Util.HexToColour(retiredCardColour);
		barText.text = Translation.GetText("card-upgrade-legacy").ToUpper();
	}

	private void setMaxLevel(){
		barImage.color = inProgressColour;

		barText.text = getMaxLevelText();
	}
			
	private string getMaxLevelText(){
		return Translation.GetText("card-upgrade-max");
	}

}
