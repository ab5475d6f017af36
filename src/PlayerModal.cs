/*
 * Fills a player card modal from the inherited PlayerData. FillPlayerModal is the entry point: it
 * records the modal type, then fills the card header and info bar, the progress bar, the
 * attributes panel and the abilities, and last adds a footer chosen by type. The steps share state
 * through fields. localPlayerModalType must be set before FillCardData reads it.
 * AddAttributesPanel sets upgradePlayerTransistion and AttributesPanel, and AddSquadFooter creates
 * the footer that AddFooterButtonsOnClick then wires.
 */
using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;
using BRITEVEX.Player.PlayerFunctions;

public class PlayerModal : Player {
	
	public GameObject goalkeeperAttributes;
	public GameObject outfieldAttributes;
	public GameObject abilityPrefab;
	public GameObject upgradePlayerFooter;
	public RuntimeAnimatorController greenBox;
	/// <summary>
	/// Instance of upgradePlayerFooter made by AddSquadFooter; AddFooterButtonsOnClick reads it, so
	/// it must already be set when that method runs.
	/// </summary>
	protected GameObject footer;
	/// <summary>
	/// Set by AddAttributesPanel to whether the player can be upgraded right now.
	/// </summary>
	public bool upgradePlayerTransistion = false;
	/// <summary>
	/// Holds the goalkeeper or outfield panel that AddAttributesPanel instantiated.
	/// </summary>
	public GameObject AttributesPanel;
	public bool showUpgradeAttributes = false;
	public bool showChangesAttributes = true;
	/// <summary>
	/// Scratch buffer for translated text, reused by FillCardData and by the disabled-upgrade click
	/// handler.
	/// </summary>
	private string transStr;
	/// <summary>
	/// Modal type given to FillPlayerModal; FillCardData uses it to decide whether to show the
	/// level.
	/// </summary>
	private PlayerModalType localPlayerModalType;
	float timeSinceLastTimerUpdate = 6;

	void Update() {
	}	
	
	/// <summary>
	/// Order matters: the footer comes after AddPlayerProgressBar because the squad footer looks up
	/// objects under CardTemplate-ProgressBar.
	/// </summary>
	public void FillPlayerModal(PlayerModalType type) {
		localPlayerModalType = type;
		FillCardData();
		AddPlayerProgressBar();
		AddAttributesPanel();
		AddPlayerAbilities();
		// Squad players get the upgrade/release footer, shop and market players go to
		// AddShopFooter, and any other type gets no footer.
		if(type == PlayerModalType.SquadPlayer) {
			AddSquadFooter();
		} else if(type == PlayerModalType.ShopPlayer || type == PlayerModalType.MarketPlayer) {
			AddShopFooter();
		} 
	}
	
	public void FillCardData() {
		// Card tier comes from rating plus the retired flag and picks the background image.
		int cardType = PlayerFunctions.GetPlayerCardType(PlayerData.rating,PlayerData.retired);
		transform.Find("CardTemplate-Background").GetComponent<CardImageController>().LoadCardTypeImage(cardType);
		
		Transform headerTrans = transform.Find("CardTemplate-Header");
		headerTrans.Find("CardTemplate-Name").GetComponent<Text>().text = GameObject.Find("GameManager").GetComponent<GameManager>().getPlayerName(PlayerData.playerDataID);
		headerTrans.Find("CardTemplate-Type").GetComponent<Text>().text = PlayerFunctions.GetPlayerCardName(PlayerData.rating,PlayerData.retired);
		GameObject.Find("MenuGlobals").GetComponent<CountryFlagImageController>().LoadFlagImage(PlayerData.countryDataID,headerTrans.Find("CardTemplate-Country"));
	
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		gameManager.getPlayerImage(PlayerData.playerDataID, gameObject.transform.Find("CardTemplate-Image").gameObject, true, true);

		Transform infoBar = transform.Find("CardTemplate-InfoBar");
		string playerInfoDesc = "";		
		// A positionDescription of 0 means no style is stored, so the default description for the
		// player's positionID is used for both the play-style name and the info text.
		if(PlayerData.positionDescription == 0) { 
			int currentDescription = PlayerAttributes.Instance().getPlayerDescriptionFromPosition(PlayerData.positionID);
			infoBar.Find("CardTemplate-PositionOutter").Find("CardTemplate-PlayStyle").GetComponent<Text>().text = PlayerFunctions.GetPlayerDescriptionName(currentDescription);
			playerInfoDesc = PlayerFunctions.GetPlayerDescriptionInfo(currentDescription);
		} else {
			infoBar.Find("CardTemplate-PositionOutter").Find("CardTemplate-PlayStyle").GetComponent<Text>().text = PlayerFunctions.GetPlayerDescriptionName(PlayerData.positionDescription);
			playerInfoDesc = PlayerFunctions.GetPlayerDescriptionInfo(PlayerData.positionDescription);
		}		
		infoBar.Find("CardTemplate-PosDesc").GetComponent<Text>().text = playerInfoDesc;
	
		// Market cards leave the level blank. Other cards put the level into the "{1}"
		// placeholder, so level 7 fills "{1}" with "7".
		if(localPlayerModalType == PlayerModalType.MarketPlayer) {
			infoBar.Find("CardTemplate-LevelOutter").Find("CardTemplate-Level").GetComponent<Text>().text = "";
		} else {
			transStr = Translation.GetText("card-level-num");
			transStr = transStr.Replace("{1}",PlayerData.level.ToString());
			infoBar.Find("CardTemplate-LevelOutter").Find("CardTemplate-Level").GetComponent<Text>().text = transStr;
		}			
	}
	
	protected void AddPlayerAbilities() {
		
		Transform parent = transform.Find("CardTemplate-Abilities");
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Passing "N" ignores the retired flag, so the ability count and energy-recovery text
		// depend only on the rating tier.
		int cardType = PlayerFunctions.GetPlayerCardType(PlayerData.rating,"N");
		
		int playerFitnessLevel = PlayerData.playerFitness;

		// In tournament mode the penalty maths uses fitness 5, the top of the five-pip scale. The
		// energy percentage text below still uses the stored fitness.
		if(gameManager.tournamentMode) {
			playerFitnessLevel = 5;
		}
		
		float fitnessConversation = Util.getFitnessConversation(playerFitnessLevel);
		int howManyAbilityUsesInMatches = Util.GetSpecialAbilitiesUses(cardType, gameManager.gameData.clubData.level);
		
		Transform fitnessParent = parent.Find("Cost");
		fitnessParent.Find("Text").gameObject.SetActive(false);
		fitnessParent.Find("Attack").gameObject.SetActive(false);
		
		// Pip i+1 is lit when fitness is above i, so fitness 3 lights FitnessLevel1 to
		// FitnessLevel3 and hides 4 and 5.
		for(int i=0; i<5; i++) {
			if(playerFitnessLevel > i) (fitnessParent.Find("CardTemplate-Fitness").Find("FitnessLevel" + (i+1)).GetComponent<SpriteRenderer>()).enabled = true;
			else (fitnessParent.Find("CardTemplate-Fitness").Find("FitnessLevel" + (i+1)).GetComponent<SpriteRenderer>()).enabled = false;
		}			
		
		// Each fitness point is worth 20%, so a fitness of 3 shows "60%".
		fitnessParent.Find("EnergyTitle").GetComponent<Text>().text = Translation.GetText("tactics-energy") + " " + (PlayerData.playerFitness*20) + "%";				
		// Tier 1 shows +40% recovery, tier 2 shows +20%, and any other tier shows +60%.
		switch(cardType) {
			case 1:
				fitnessParent.Find("EnergyRecovery").GetComponent<Text>().text = "+40% " + Translation.GetText("energy-recovery-rate");
				break;
			case 2:
				fitnessParent.Find("EnergyRecovery").GetComponent<Text>().text = "+20% " + Translation.GetText("energy-recovery-rate");
				break;
			default:
				fitnessParent.Find("EnergyRecovery").GetComponent<Text>().text = "+60% " + Translation.GetText("energy-recovery-rate");
				break;
		}
		
		// With a factor of 1 there is no deduction, so the line is hidden. A factor of 0.75 would
		// show "-25%".
		if(fitnessConversation == 1) {
			fitnessParent.Find("EnergyDeduction").gameObject.SetActive(false);
		} else {
			fitnessParent.Find("EnergyDeduction").GetComponent<Text>().text = "-" + ((1-fitnessConversation)*100) + "% " + Translation.GetText("squad-view-statistics");
		}
		
		string toolTipDescription = Translation.GetText("tactics-energy-info1");
		toolTipDescription += " " + Translation.GetText("tactics-energy-info2");
		toolTipDescription += " \n" + Translation.GetText("tactics-energy-info3");

		Transform infoEnergy = fitnessParent.Find("Energy-InfoButton").transform;
		// The tooltip is built once here, and the info button only shows that prebuilt object.
		GameObject energyInfoToolTip = ToolTipController.Instance().CreateToolTip(toolTipDescription,infoEnergy);
		infoEnergy.GetComponent<Button>().onClick.AddListener(() => ToolTipController.Instance().ShowToolTip(energyInfoToolTip,infoEnergy));		
		
		fitnessParent.Find("AttackStatBox").gameObject.SetActive(false);
				
		string clubToolTipDescription = Translation.GetText("special-abilities-info");

		Transform infoTrans = fitnessParent.Find("Club-InfoButton").transform;
		GameObject positionInfoToolTip = ToolTipController.Instance().CreateToolTip(clubToolTipDescription,infoTrans);
		infoTrans.GetComponent<Button>().onClick.AddListener(() => ToolTipController.Instance().ShowToolTip(positionInfoToolTip,infoTrans));
		
		int numOfAbilities = PlayerFunctions.GetNumberOfPlayerAbilities(PlayerFunctions.GetPlayerCardType(PlayerData.rating,"N"));
		
		// With a single ability, the panel moves to y -122 and its height shrinks to 118.8 to fit
		// one entry; the x values are kept.
		if(numOfAbilities == 1) {
			Vector2 oldAnchorValue = parent.GetComponent<RectTransform>().anchoredPosition;
			parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(oldAnchorValue.x,-122);

			Vector2 oldSizeValue = parent.GetComponent<RectTransform>().sizeDelta;
			parent.GetComponent<RectTransform>().sizeDelta = new Vector2(oldSizeValue.x,118.8f);
		}
	
		// Each ability prefab is placed at the panel origin and filled from abilities[i]. The
		// array needs at least numOfAbilities entries.
		for(int i=0; i<numOfAbilities; i++) {
			GameObject score = Instantiate(abilityPrefab,parent,false);
			score.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			score.GetComponent<PlayerAbilityController>().fillAbility(this.PlayerData.playerDataID, this.PlayerData.abilities[i], this.PlayerData.level, this.PlayerData.levelProgress, this.PlayerData.rating, this.PlayerData.positionID, this.PlayerData.retired);			
		}
		
		//show how often this card can be used in a match.
		parent.Find("PlayerAbility(Clone)/DesciptionText").GetComponent<Text>().text = parent.Find("PlayerAbility(Clone)/DesciptionText").GetComponent<Text>().text + " x" + howManyAbilityUsesInMatches;
	}
	
	protected void AddAttributesPanel() {
		
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

		GameObject newAttributesPanel;
		Transform parent = transform.Find("CardTemplate-Attributes").transform;
		
		bool upgradeAvailable = PlayerFunctions.IsUpgradeAvailable(PlayerData.level, PlayerData.rating, PlayerData.levelProgress,PlayerData.retired);
		upgradePlayerTransistion = upgradeAvailable;

		// Position ID 1 gets the goalkeeper prefab; every other position gets the outfield one.
		bool isGoalkeeper = PlayerData.positionID == 1;
				
		if(isGoalkeeper) {
			newAttributesPanel = Instantiate(goalkeeperAttributes, parent,false);
		}
		else {
			newAttributesPanel = Instantiate(outfieldAttributes, parent,false);  
		}			

		AttributesPanel = newAttributesPanel;		

		newAttributesPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		// The current grouped stats are drawn scaled by the fitness factor, and they are also the
		// "before" side of the upgrade comparison.
		var groupedStatsBefore1st = PlayerAttributes.Instance().getGroupedPlayerAttributes(this.PlayerData);

		int playerFitnessLevel = PlayerData.playerFitness;

		if(gameManager.tournamentMode) {
			playerFitnessLevel = 5;
		}
		
		float fitnessConverter = Util.getFitnessConversation(playerFitnessLevel);
		
		PlayerAttributeFunctions.drawAttributes(isGoalkeeper, groupedStatsBefore1st, newAttributesPanel, fitnessConverter, PlayerData);

		// The upgrade preview works on a clone with levelRating one higher, so the real PlayerData
		// is left unchanged while the before and after stats are compared.
		if(upgradeAvailable) {
			var copyPlayerData = (PlayerData)this.PlayerData.Clone();
			copyPlayerData.levelRating++;

			var groupedStatsAfter1st = PlayerAttributes.Instance().getGroupedPlayerAttributes(this.PlayerData, copyPlayerData);
			PlayerAttributeFunctions.drawAttributesUpgrade(isGoalkeeper, groupedStatsBefore1st, groupedStatsAfter1st, newAttributesPanel,greenBox);
		}
		
		// Penalty as a rounded whole percent: a factor of 0.6 gives 40.
		int penalty = (int)System.Math.Round((double)((1-fitnessConverter)*100));
		PlayerAttributeFunctions.drawAttributesFitness(isGoalkeeper, newAttributesPanel, greenBox,penalty);		
		
		// Rows alternate in colour: even children get translucent grey, odd children get
		// translucent white. Every child needs a SpriteRenderer.
		int count = 0;
		foreach (Transform child in newAttributesPanel.transform) {
			child.GetComponent<SpriteRenderer>().color = (count++ % 2 == 0) ? Util.HexToColour("66666666") : Util.HexToColour("FFFFFF33");
		}
	}

	protected void AddSquadFooter() {
		Transform parent = transform.Find("CardTemplate-Footer").transform;
		// A retired player with no upgrade available gets no footer at all, and no buttons are
		// wired.
		if(this.PlayerData.retired == "Y" && !PlayerFunctions.IsUpgradeAvailable(this.PlayerData.level, this.PlayerData.rating, this.PlayerData.levelProgress,this.PlayerData.retired)) {
			return;
		}

		footer = Instantiate(upgradePlayerFooter,parent,false);  		
		int upgradeXpGained = PlayerFunctions.GetLevelUpgradeXPGained(this.PlayerData.level, this.PlayerData.rating);
		int upgradeCost = PlayerFunctions.GetLevelUpgradeCost(this.PlayerData.level, this.PlayerData.rating);
			
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();		

		// Without an upgrade, the reward text and upgrade button are hidden. With one, the XP
		// reward and cost are filled in, and the level-progress and xp objects on the progress bar
		// are hidden.
		if(!PlayerFunctions.IsUpgradeAvailable(this.PlayerData.level, this.PlayerData.rating, this.PlayerData.levelProgress,this.PlayerData.retired)) {
			footer.transform.Find("ButtonPanel/UpgradeInfo").gameObject.SetActive(false);
			footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn").gameObject.SetActive(false);
		} else {
			footer.transform.Find("ButtonPanel/UpgradeInfo").Find("Text").GetComponent<Text>().text = Translation.GetText("upgrade-gives");
			footer.transform.Find("ButtonPanel/UpgradeInfo").Find("PlayerModal-UpgradeReward").GetComponent<Text>().text = "+" + upgradeXpGained.ToString();
			footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn").Find("Text").GetComponent<Text>().text = Translation.GetText("string-upgrade");
			footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn").Find("PlayerModal-UpgradeAmount").GetComponent<Text>().text = upgradeCost.ToString();
			transform.Find("CardTemplate-ProgressBar/CardTemplateProgressBarLarge(Clone)/CardTemplate-LevelProgress").gameObject.SetActive(false);
			transform.Find("CardTemplate-ProgressBar/CardTemplateProgressBarLarge(Clone)/xp").gameObject.SetActive(false);		

		}

		// Buttons are wired only after the footer has been instantiated and filled.
		AddFooterButtonsOnClick();
		
		footer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);	
		
	}
	
	protected void AddFooterButtonsOnClick() {
		// Any of these buttons may be missing from the footer prefab, so each one is null-checked
		// before use.
		Transform releaseBtn = footer.transform.Find("ButtonPanel").Find("PlayerModal-ReleaseBtn");
		Transform upgradeBtn = footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn");
		Transform disabledBtn = footer.transform.Find("ButtonPanel").Find("PlayerModal-DisabledUpgradeBtn");
		
		if(releaseBtn != null) {
			// Release is offered only when the club has more than 18 players; at exactly 18 the
			// button is hidden. RemoveAllListeners clears any earlier handler before adding the
			// new one.
			if(GameManager.Instance().gameData.clubData.numPlayers > 18) {
				releaseBtn.GetComponent<Button>().onClick.RemoveAllListeners();
				releaseBtn.GetComponent<Button>().onClick.AddListener(() => PlayerFunctions.ReleasePlayer(this.PlayerData));
			} else {
				releaseBtn.gameObject.SetActive(false);
			}
		}
		if(upgradeBtn != null) {
			upgradeBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			upgradeBtn.GetComponent<Button>().onClick.AddListener(() => PlayerFunctions.UpgradePlayer(this.PlayerData));
		}
		if(disabledBtn != null) {
			disabledBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			disabledBtn.GetComponent<Button>().onClick.AddListener(() => {
				// The disabled button explains why upgrading is blocked. It reads PlayerData at
				// click time and shows a max-level toast, or else a low-XP toast with the required
				// progress put into "{1}".
				if(this.PlayerData.level == PlayerFunctions.GetMaximumLevel(this.PlayerData.rating)) {
					GameManager.Instance().ShowToast(Translation.GetText("upgrade-maxlevel"), false);
				} else {						
					int levelProgressRequired = PlayerFunctions.GetLevelProgressTarget(this.PlayerData.level, this.PlayerData.rating);						
					transStr = Translation.GetText("upgrade-lowxp");
					transStr = transStr.Replace("{1}", levelProgressRequired.ToString());
					GameManager.Instance().ShowToast(transStr, false);
				}});
		}		
	}

	protected void AddShopFooter() {
	}		
}
