/*
 * Static helpers for player and club cards. Coroutines download images with WWW, turn them into
 * sprites, and then do one of three things: cache them in the static dictionaries, add them to the
 * atlases kept by the PlayerCardImageController on "MenuGlobals", or assign them straight to Image
 * or SpriteRenderer components. Rating-based lookups first turn a rating into a card type through
 * GetPlayerCardType, then read levels, costs, recharge times, names and colours for that type from
 * GameManager's config data. The buy, release and upgrade entry points combine those lookups with
 * the club's cash to open a screen, call GameManager or show a no-cash modal. Most methods look up
 * "GameManager" or "MenuGlobals" by name, so those objects must exist in the scene when they run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BRITEVEX.Player.PlayerFunctions
{
    public static class PlayerFunctions
    {
        /// <summary>
        /// Shared by UpdateDPTestImage and UpdateDPTestImageAction. Each successful download in
        /// either one replaces it, so it holds only the latest test image.
        /// </summary>
        public static Texture2D testTex;
		public static Texture2D testTexAction;
        /// <summary>
        /// These caches are filled only by UpdateDPImage, and only when its cache flag is true.
        /// They are keyed by the URL, plus "-big" for big images, and a later download with the
        /// same key overwrites the earlier entry.
        /// </summary>
        public static Dictionary<string, Texture2D> playerTextures = new Dictionary<string, Texture2D>();
        public static Dictionary<string, Sprite> playerSprites = new Dictionary<string, Sprite>();
        /// <summary>
        /// Keys 1 to 24 each map to a list of values from 0 to 11. Keys 1 to 12 hold a single value
        /// one less than the key, and keys 13 to 24 hold two or three values.
        /// </summary>
        public static Dictionary<int, List<int>> powerCardPowers = new Dictionary<int, List<int>>()
        {
            { 1, new List<int>() { 0 } },
            { 2, new List<int>() { 1 } },
            { 3, new List<int>() { 2 } },
            { 4, new List<int>() { 3 } },
            { 5, new List<int>() { 4 } },
            { 6, new List<int>() { 5 } },
            { 7, new List<int>() { 6 } },
            { 8, new List<int>() { 7 } },
            { 9, new List<int>() { 8 } },
            { 10, new List<int>() { 9 } },
            { 11, new List<int>() { 10 } },
            { 12, new List<int>() { 11 } },
            { 13, new List<int>() { 0, 3 } },
            { 14, new List<int>() { 2, 3 } },
            { 15, new List<int>() { 0, 5 } },
            { 16, new List<int>() { 3, 5 } },
            { 17, new List<int>() { 5, 7 } },
            { 18, new List<int>() { 1, 4 } },
            { 19, new List<int>() { 1, 3 } },
            { 20, new List<int>() { 1, 2 } },
            { 21, new List<int>() { 0, 3, 5 } },
            { 22, new List<int>() { 1, 4, 3 } },
            { 23, new List<int>() { 5, 7, 3 } },
            { 24, new List<int>() { 0, 3, 2 } }
        };

        /// <summary>
        /// The url, width and height parameters are not read here; the sprite comes from StaticData
        /// by playerDataID and replaces the Image's sprite at once.
        /// </summary>
        public static void UpdatePlayerImage(string url, GameObject playerImageObject, int playerDataID, int width = 256, int height = 256)
        {
            playerImageObject.GetComponent<Image>().sprite = StaticData.GetSprite(playerDataID, width, height);
            return;
        }

        /// <summary>
        /// The texture is loaded into the player atlas only on a cache miss, and the sprite is
        /// always read back from the atlas, so repeated calls for the same id reuse one atlas
        /// entry. A null playerImageObject still fills the atlas, so the call can also serve just
        /// to preload it.
        /// </summary>
        public static void UpdatePlayerImageDP(string url, GameObject playerImageObject, int playerDataID, int width = 256, int height = 256)
        {
            PlayerCardImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerCardImageController>();

            if (!imageController.isPlayerCached(playerDataID))
            {
                Texture2D playerTexture = StaticData.GetTexture(playerDataID, width, height);
                TextureFormat anyTextureFormat = playerTexture.format;
                imageController.AddImageToPlayerAtlas(playerTexture, playerDataID);
            }
            Sprite tempSprite = imageController.GetImageFromPlayerAtlas(playerDataID);

            if (playerImageObject != null)
            {
                playerImageObject.GetComponent<Image>().sprite = tempSprite;
            }
        }

        /// <summary>
        /// Coroutine: it must be started with StartCoroutine and resumes once the WWW request
        /// finishes. On a download error it does nothing and the current sprite stays. On success
        /// it builds a centre-pivoted sprite from the whole texture, caches the texture and sprite
        /// when cache is true, and sets the sprite on a SpriteRenderer, not a UI Image.
        /// </summary>
        public static IEnumerator UpdateDPImage(string url, GameObject ClubImageObject, int ClubID = 0, bool isBigImg = false, bool cache = true) {
            WWW www = new WWW(url);
            yield return www;
            // The "-big" suffix gives the big variant of the same URL its own cache entry, e.g.
            // "x.png" and "x.png-big".
            string imgKey = url;
            if (isBigImg) {
                imgKey += "-big";
            }
            if (www.error == null) {
                // The 256x256 size is only a starting point. LoadImageIntoTexture resizes the
                // texture to the downloaded image, so the sprite rect below uses the real width
                // and height.
                Texture2D playerTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
                www.LoadImageIntoTexture(playerTexture);
                TextureFormat anyTextureFormat = playerTexture.format;
                if (cache) {
                    playerTextures[imgKey] = playerTexture;
                }
                Sprite tempSprite = Sprite.Create(playerTexture, new Rect(new Vector2(0, 0), new Vector2(playerTexture.width, playerTexture.height)), new Vector2(0.5f, 0.5f));
                if (cache) {
                    playerSprites[imgKey] = tempSprite;
                }
                if (ClubImageObject != null) {
                    ClubImageObject.GetComponent<SpriteRenderer>().sprite = tempSprite;
                }
            }
        }

        /// <summary>
        /// Does nothing when tempTex is null. Otherwise each call creates a new sprite covering the
        /// whole texture with a centre pivot and sets it on the object's Image.
        /// </summary>
        public static void UpdateImageFromTexture(GameObject ClubImageObject, Texture2D tempTex)
        {
            if (tempTex != null)
            {
                Sprite tempSprite = Sprite.Create(tempTex, new Rect(new Vector2(0, 0), new Vector2(tempTex.width, tempTex.height)), new Vector2(0.5f, 0.5f));
                ClubImageObject.GetComponent<Image>().sprite = tempSprite;
            }
        }

        /// <summary>
        /// Preview download for a test image. On success the texture goes into the shared testTex
        /// and onto an Image. On failure a toast built from two translated strings is shown, but
        /// only if an object named "GameManager" is found.
        /// </summary>
        public static IEnumerator UpdateDPTestImage(string url, GameObject ClubImageObject, int clubID)
        {
            Debug.Log(url);
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null)
            {
                // A 1x1 start is enough because loading resizes the texture to the image.
                testTex = new Texture2D(1, 1, TextureFormat.RGB24, false);
                www.LoadImageIntoTexture(testTex);
                TextureFormat anyTextureFormat = testTex.format;
                Sprite tempSprite = Sprite.Create(testTex, new Rect(new Vector2(0, 0), new Vector2(testTex.width, testTex.height)), new Vector2(0.5f, 0.5f));
				ClubImageObject.GetComponent<Image>().sprite = tempSprite;
			} 
			else
			{
				GameObject gameManager = GameObject.Find("GameManager");
				if ((bool)gameManager)
				{
					GameManager gm = gameManager.GetComponent<GameManager>();
					gm.ShowToast(Translation.GetText("dpi-failed") + " " + Translation.GetText("dpi-failed2"), false);
				}
			}
        }

        /// <summary>
        /// Works like UpdateDPTestImage but also checks the image size. An image wider or taller
        /// than 400 pixels, e.g. 512x300, is rejected with a toast, and the modal's check and
        /// confirm buttons are disabled. An image within 400x400, including exactly 400x400, is
        /// shown on a SpriteRenderer and the buttons are enabled again. Its URL is also stored as
        /// ImageURLAction on the panel's dpc, so only accepted URLs reach that field.
        /// </summary>
        public static IEnumerator UpdateDPTestImageAction(string url, GameObject ClubImageObject, int clubID)
        {
            Debug.Log(url);
            WWW www = new WWW(url);
			yield return www;
			if (www.error == null)
            {
				testTex = new Texture2D(256, 256, TextureFormat.RGB24, false);
                www.LoadImageIntoTexture(testTex);
                TextureFormat anyTextureFormat = testTex.format;
				int width = testTex.width;
				int height = testTex.height;
				if (width > 400 || height > 400)
				{
					GameManager.instance.ShowToast(Translation.GetText("dpiu-size"), false);
					// The modal is found by its instance name with the "(Clone)" suffix, so it
					// must be open when the download finishes; the buttons and image panel are
					// looked up by name the same way.
					GameObject dpEdit = GameObject.Find("DatapackEditModal(Clone)");
					DataPackEditorController dataPackController = dpEdit.GetComponent<DataPackEditorController>();
					dataPackController.disableButton(GameObject.Find("DPEICheckBtnAction"));
					dataPackController.disableButton(GameObject.Find("DPEIConfBtn"));
				} 
				else
				{
					Sprite tempSprite = Sprite.Create(testTex, new Rect(new Vector2(0, 0), new Vector2(testTex.width, testTex.height)), new Vector2(0.5f, 0.5f));
					ClubImageObject.GetComponent<SpriteRenderer>().sprite = tempSprite;
					GameObject dpEdit = GameObject.Find("DatapackEditModal(Clone)");
					DataPackEditorController dataPackController = dpEdit.GetComponent<DataPackEditorController>();
					dataPackController.enableButton(GameObject.Find("DPEICheckBtnAction"));
					dataPackController.enableButton(GameObject.Find("DPEIConfBtn"));
					GameObject dpImgPanel = GameObject.Find("DataPackEditImgPanel");
					DataPackEditImgPanelController dpImgPanelController = dpImgPanel.GetComponent<DataPackEditImgPanelController>();
					dpImgPanelController.dpc.ImageURLAction = url;
				}
			} 
			else
			{
				GameObject gameManager = GameObject.Find("GameManager");
				if ((bool)gameManager)
				{
					GameManager gm = gameManager.GetComponent<GameManager>();
					gm.ShowToast(Translation.GetText("dpi-failed") + " "+ Translation.GetText("dpi-failed2"), false);
				}
			}
        }

        /// <summary>
        /// A cached club id is served straight from the logo atlas without yielding, so the
        /// coroutine ends on its first step. Otherwise the logo is downloaded, added to the atlas
        /// and read back from it. A failed download leaves the Image untouched.
        /// </summary>
        public static IEnumerator UpdateClubImage(string url, GameObject ClubImageObject, int clubID)
        {
            PlayerCardImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerCardImageController>();
            if (imageController.isClubCached(clubID))
            {
                Sprite tempSprite = imageController.GetImageFromLogoAtlas(clubID);
                ClubImageObject.GetComponent<Image>().sprite = tempSprite;
            } else {
                if (url.Substring(0, 4) != "http") {
                    url = "http:" + url;
                }
                WWW www = new WWW(url);
                yield return www;
                if (www.error == null)
                {
                    Texture2D clubTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(clubTexture);
                    TextureFormat anyTextureFormat = clubTexture.format;

                    // The cache is checked again after the yield because another coroutine may
                    // have added this id while the download was pending; this keeps the id from
                    // being added twice.
                    if (!imageController.isClubCached(clubID))
                    {
                        imageController.AddImageToLogoAtlas(clubTexture, clubID);
                    }
                    Sprite tempSprite = imageController.GetImageFromLogoAtlas(clubID);
                    ClubImageObject.GetComponent<Image>().sprite = tempSprite;
                }
            } 
        }

        /// <summary>
        /// Preloads a player image into the player atlas using the same scheme prefix and double
        /// cache check as UpdateClubImage. Nothing is assigned to UI, and a cache hit ends without
        /// downloading.
        /// </summary>
        public static IEnumerator AddPlayerImageToAtlas(string url, int playerID)
        {
            PlayerCardImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerCardImageController>();
            if (imageController.isPlayerCached(playerID))
            {
                Sprite tempSprite = imageController.GetImageFromPlayerAtlas(playerID);
            } else {
                if (url.Substring(0, 4) != "http") {
                    url = "http:" + url;
                }
                WWW www = new WWW(url);
                yield return www;
                if (www.error == null)
                {
                    Texture2D playerTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(playerTexture);
                    TextureFormat anyTextureFormat = playerTexture.format;

                    if (!imageController.isPlayerCached(playerID))
                    {
                        imageController.AddImageToPlayerAtlas(playerTexture, playerID);
                    }
                    Sprite tempSprite = imageController.GetImageFromPlayerAtlas(playerID);
                }
            } 
        }

        /// <summary>
        /// Club-logo counterpart of AddPlayerImageToAtlas; it fills the logo atlas by clubID.
        /// </summary>
        public static IEnumerator AddClubImageToAtlas(string url, int clubID)
        {
            PlayerCardImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerCardImageController>();
            if (imageController.isClubCached(clubID))
            {
                Sprite tempSprite = imageController.GetImageFromLogoAtlas(clubID);
            } else {
                if (url.Substring(0, 4) != "http") {
                    url = "http:" + url;
                }
                WWW www = new WWW(url);
                yield return www;
                if (www.error == null)
                {
                    Texture2D clubTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
                    www.LoadImageIntoTexture(clubTexture);
                    TextureFormat anyTextureFormat = clubTexture.format;

                    if (!imageController.isClubCached(clubID))
                    {
                        imageController.AddImageToLogoAtlas(clubTexture, clubID);
                    }
                    Sprite tempSprite = imageController.GetImageFromLogoAtlas(clubID);
                }
            } 
        }

        /// <summary>
        /// Returns 1 for every card type.
        /// </summary>
        public static int GetNumberOfPlayerAbilities(int cardType)
        {
            return 1;
        }

        /// <summary>
        /// Builds the display rows for power card abilityId at a 1-based level. abilityId indexes
        /// configPowerCards directly and level - 1 indexes the per-level arrays, so level 0, or a
        /// level beyond an array's length, throws. Of the three listed stat types only Duration is
        /// given a value here, so Radius and PlayerStats stay at 0 and are skipped. Every effect is
        /// then added as a percentage row, even when its amount is 0.
        /// </summary>
        public static List<AbilityStatData> GetAbilityStats(int abilityId, int level)
        {
            GameManager gameManager = GameManager.Instance();
            ConfigPowerCardData[] allCards = gameManager.configData.configPowerCards;
            ConfigPowerCardData card = allCards[abilityId];

            List<AbilityStatData> stats = new List<AbilityStatData>();
            int[] statTypes = { (int)AbilityStats.Duration, (int)AbilityStats.Radius, (int)AbilityStats.PlayerStats };
            foreach (int type in statTypes)
            {
                string fieldName = GetAbilityStatName(type);
                float fieldValue = 0.0f;
                int decimalPlaces = 0;
                string unit = "";
                string prefix = "";

                switch (type)
                {
                    case (int)AbilityStats.Duration:
                        // Example: powerCardDuration {4, 5, 6} at level 2 gives 5, shown with one
                        // decimal place and the translated seconds unit.
                        fieldValue = card.powerCardDuration[level - 1];
                        decimalPlaces = 1;
                        unit = Translation.GetText("string-time-sec");
                        break;
                    case (int)AbilityStats.AbilityAffected:
                        fieldValue = card.abilityAffected;
                        unit = "";
                        break;
                }

                // Zero-valued fixed stats are dropped, so a card whose duration at this level is 0
                // shows no duration row.
                if (fieldValue != 0f)
                {
                    AbilityStatData statData = new AbilityStatData();
                    statData.type = type;
                    statData.name = fieldName;
                    statData.value = fieldValue;
                    statData.numDP = decimalPlaces;
                    statData.unit = unit;
                    statData.prefix = prefix;
                    stats.Add(statData);
                }
            }

            // find and add effects
            for (int i = 0; i < card.effects.Length; i++) {
                AbilityStatData statData = new AbilityStatData();
                statData.type = 0;
                statData.name = AbilityCatalogue.GetAbilityEffectName(card.effects[i].id);
                statData.value = card.effects[i].amount[level - 1];
                statData.id = card.effects[i].id;
                statData.numDP = Util.GetNumDecimalPlaces(statData.value);
                statData.unit = "%";
                statData.prefix = "";
                // Only positive amounts get "+", e.g. an amount of 10 becomes a "+" row with unit
                // "%". Zero and negative amounts keep an empty prefix.
                if (statData.value > 0f) {
                    statData.prefix = "+";
                }
                stats.Add(statData);
            }

            return stats;
        }

        /// <summary>
        /// Any value without a case, including unknown ints, returns an empty string rather than a
        /// translation.
        /// </summary>
        public static string GetAbilityStatName(int abilityStat)
        {
            switch (abilityStat)
            {
                case (int)AbilityStats.DeployTime:
                    return Translation.GetText("ability-deploytime");
                case (int)AbilityStats.Duration:
                    return Translation.GetText("ability-duration");
                case (int)AbilityStats.Radius:
                    return Translation.GetText("ability-radius");
                case (int)AbilityStats.PlayerEffect:
                    return Translation.GetText("ability-effect");
                case (int)AbilityStats.AbilityAffected:
                    return Translation.GetText("ability-affects");
                case (int)AbilityStats.Cooldown:
                    return Translation.GetText("ability-cooldown");
                case (int)AbilityStats.PlayerStats:
                    return Translation.GetText("ability-plypwr");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Same pattern for AbilityAffected values: anything unmatched returns an empty string.
        /// </summary>
        public static string GetAbilityAffectedString(int affected)
        {
            switch (affected)
            {
                case (int)AbilityAffected.Yours:
                    return Translation.GetText("ability-thisply");
                case (int)AbilityAffected.Own:
                    return Translation.GetText("ability-yourply");
                case (int)AbilityAffected.Opponent:
                    return Translation.GetText("ability-theirply");
                default:
                    return "";
            }
        }

        /// <summary>
        /// The base recharge is 30, 60 or 90 seconds by card type, scaled by the abilityCooldown
        /// entry for the club's current level. Example: a Silver rating with a modifier of 0.5
        /// gives 60 * 0.5 = 30. The club level indexes the array directly, so it must lie within
        /// its length.
        /// </summary>
        public static float GetAbilityRechargeTime(int playerRating)
        {
            GameManager gameManager = GameManager.Instance();

            float rechargeTime = 0.0f;

            int clubLevel = gameManager.gameData.clubData.level;
            float recharge_mod = gameManager.configData.configManagerLevel.abilityCooldown[clubLevel];

            // The rating is classified without a retired flag, so rating 100 maps to LegendCard.
            // That type has no case here and falls into the default 30-second base, as does any
            // other unmatched type.
            switch (GetPlayerCardType(playerRating))
            {
                case (int)CardType.GoldCard:
                default:
                    rechargeTime = 30.0f;
                    break;
                case (int)CardType.SilverCard:
                    rechargeTime = 60.0f;
                    break;
                case (int)CardType.BronzeCard:
                    rechargeTime = 90.0f;
                    break;
            }
			
			rechargeTime *= recharge_mod;
			return rechargeTime;
        }

        /// <summary>
        /// The maximum level for a rating's card type is the number of entries in its requiredCards
        /// array; five entries give a maximum of 5.
        /// </summary>
        public static int GetMaximumLevel(int playerRating)
        {
            GameManager gameManager = GameManager.instance;
            ConfigData configData = gameManager.configData;

            int CardType = GetPlayerCardType(playerRating);

            return configData.configPlayerUpgrades[CardType].requiredCards.Length;
        }

        /// <summary>
        /// Returns the card count needed at the given level, or 0 once the level reaches the end of
        /// requiredCards. Example: with requiredCards of length 5, level 2 returns requiredCards[2]
        /// and level 5 returns 0. A negative level still indexes the array and throws.
        /// </summary>
        public static int GetLevelProgressTarget(int level, int playerRating)
        {
            ConfigData configData = GameObject.Find("GameManager").GetComponent<GameManager>().configData;
            int CardType = GetPlayerCardType(playerRating);

            if (level >= configData.configPlayerUpgrades[CardType].requiredCards.Length || level == GetMaximumLevel(playerRating))
            {
                return 0;
            }
            else
            {
                return configData.configPlayerUpgrades[CardType].requiredCards[level];
            }
        }

        /// <summary>
        /// Returns the gold needed to upgrade from the given level. The bound is checked against
        /// both requriedGold's length and the maximum level taken from requiredCards, since the two
        /// arrays can differ in length. Past either bound Int32.MaxValue is returned, so any
        /// smaller cash balance fails the comparison.
        /// </summary>
        public static int GetLevelUpgradeCost(int level, int playerRating)
        {
            ConfigData configData = GameObject.Find("GameManager").GetComponent<GameManager>().configData;
            int CardType = GetPlayerCardType(playerRating);

            if (level >= configData.configPlayerUpgrades[CardType].requriedGold.Length || level == GetMaximumLevel(playerRating))
            {
                return Int32.MaxValue;
            }
            else
            {
                return configData.configPlayerUpgrades[CardType].requriedGold[level];
            }
        }

        /// <summary>
        /// Same bounds rule as GetLevelUpgradeCost, but it reads xpGained and returns 0 when no
        /// further upgrade exists.
        /// </summary>
        public static int GetLevelUpgradeXPGained(int level, int playerRating)
        {
            ConfigData configData = GameObject.Find("GameManager").GetComponent<GameManager>().configData;
            int CardType = GetPlayerCardType(playerRating);

            if (level >= configData.configPlayerUpgrades[CardType].xpGained.Length || level == GetMaximumLevel(playerRating))
            {
                return 0;
            }
            else
            {
                return configData.configPlayerUpgrades[CardType].xpGained[level];
            }
        }

        /// <summary>
        /// Returns true when progress meets the target and the level is below the maximum. The
        /// level check is what blocks upgrades at the top: the target there is 0, so any progress
        /// would meet it. Example: target 10, progress 12, level 3 of 5 gives true.
        /// </summary>
        public static bool IsUpgradeAvailable(int level, int playerRating, int levelProgress, string retired = "N")
        {
            int levelUpTarget = GetLevelProgressTarget(level, playerRating);

            if (levelProgress >= levelUpTarget && level < GetMaximumLevel(playerRating))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Covers fewer description values than GetPlayerDescriptionName; all others fall back to
        /// the translated "unknown" text.
        /// </summary>
        public static string GetPlayerDescriptionInfo(int value)
        {
            switch (value)
            {
                case (int)PlayerDescriptions.GK:
                    return Translation.GetText("posdesc-k-info");
                case (int)PlayerDescriptions.D:
                    return Translation.GetText("posdesc-def-info");
                case (int)PlayerDescriptions.BPD:
                    return Translation.GetText("posdesc-bpd-info");
                case (int)PlayerDescriptions.W:
                    return Translation.GetText("posdesc-wing-info");
                case (int)PlayerDescriptions.DM:
                    return Translation.GetText("posdesc-dmid-info");
                case (int)PlayerDescriptions.AM:
                    return Translation.GetText("posdesc-amid-info");
                case (int)PlayerDescriptions.ST:
                    return Translation.GetText("posdesc-str-info");
                case (int)PlayerDescriptions.TM:
                    return Translation.GetText("posdesc-tm-info");
                case (int)PlayerDescriptions.F:
                    return Translation.GetText("posdesc-for-info");
                default:
                    return Translation.GetText("unknown");
            }
        }

        /// <summary>
        /// TM, F and ST all use the "posdesc-short-f" key, so those three show the same short
        /// label.
        /// </summary>
        public static string GetPlayerDescriptionNameShort(int value)
        {
            switch (value)
            {
                case (int)PlayerDescriptions.GK:
                    return Translation.GetText("posdesc-short-gk");
                case (int)PlayerDescriptions.D:
                    return Translation.GetText("posdesc-short-d");
                case (int)PlayerDescriptions.BPD:
                    return Translation.GetText("posdesc-short-bpd");
                case (int)PlayerDescriptions.DM:
                    return Translation.GetText("posdesc-short-dm");
                case (int)PlayerDescriptions.W:
                    return Translation.GetText("posdesc-short-w");
                case (int)PlayerDescriptions.AM:
                    return Translation.GetText("posdesc-short-am");
                case (int)PlayerDescriptions.TM:
                    return Translation.GetText("posdesc-short-f");
                case (int)PlayerDescriptions.F:
                    return Translation.GetText("posdesc-short-f");
                case (int)PlayerDescriptions.ST:
                    return Translation.GetText("posdesc-short-f");
                default:
                    return Translation.GetText("unknown");
            }
        }

        /*
		kk = 1, 	def = 10,		gdef = 11,		bpd = 12,		fb = 13,
		wb = 14,	bwm = 20,		dlp = 21,		btbm = 22,		dmid = 23,
		play = 24,	wm = 25,		wing = 27,		amid = 28,		tm = 40,
		fini = 41, 	wfwd = 42, 		for = 43,		str = 44
		*/
        public static string GetPlayerDescriptionName(int value)
        {
            // Each value gets its own translation key here, unlike the short names; anything
            // unmatched returns the "unknown" text.
            switch (value)
            {
                case (int)PlayerDescriptions.GK:
                    return Translation.GetText("posdesc-k");
                case (int)PlayerDescriptions.D:
                    return Translation.GetText("posdesc-def");
                case (int)PlayerDescriptions.GD:
                    return Translation.GetText("posdesc-gdef");
                case (int)PlayerDescriptions.BPD:
                    return Translation.GetText("posdesc-bpd");
                case (int)PlayerDescriptions.FB:
                    return Translation.GetText("posdesc-fb");
                case (int)PlayerDescriptions.WB:
                    return Translation.GetText("posdesc-wb");
                case (int)PlayerDescriptions.BWM:
                    return Translation.GetText("posdesc-bwm");
                case (int)PlayerDescriptions.DLP:
                    return Translation.GetText("posdesc-dlp");
                case (int)PlayerDescriptions.BTBM:
                    return Translation.GetText("posdesc-btbm");
                case (int)PlayerDescriptions.DM:
                    return Translation.GetText("posdesc-dmid");
                case (int)PlayerDescriptions.PLAY:
                    return Translation.GetText("posdesc-play");
                case (int)PlayerDescriptions.WM:
                    return Translation.GetText("posdesc-wm");
                case (int)PlayerDescriptions.W:
                    return Translation.GetText("posdesc-wing");
                case (int)PlayerDescriptions.AM:
                    return Translation.GetText("posdesc-amid");
                case (int)PlayerDescriptions.TM:
                    return Translation.GetText("posdesc-tm");
                case (int)PlayerDescriptions.FINI:
                    return Translation.GetText("posdesc-fini");
                case (int)PlayerDescriptions.WFWD:
                    return Translation.GetText("posdesc-wfwd");
                case (int)PlayerDescriptions.F:
                    return Translation.GetText("posdesc-for");
                case (int)PlayerDescriptions.ST:
                    return Translation.GetText("posdesc-str");
                default:
                    return Translation.GetText("unknown");
            }
        }

        /// <summary>
        /// The order of checks matters. Retired "Y" wins over everything, so a retired rating-100
        /// player is LegacyCard. Next, rating 100 or retired "U" gives LegendCard. Otherwise
        /// ratings below configCardBoundaries[0] are Gold, those below configCardBoundaries[1] are
        /// Silver, and the rest are Bronze. Example with boundaries {80, 90}: 75 is Gold, 85 is
        /// Silver and 95 is Bronze.
        /// </summary>
        public static int GetPlayerCardType(int playerRating, string retired = "N")
        {
            GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            ConfigData configData = GameObject.Find("GameManager").GetComponent<GameManager>().configData;

            if (retired == "Y") {
                return (int)CardType.LegacyCard;
            }
            if (playerRating == 100 || retired == "U") {
                return (int)CardType.LegendCard;
            }
            if (playerRating < configData.configCardBoundaries[0])
            {
                return (int)CardType.GoldCard;
            }
            if (playerRating < configData.configCardBoundaries[1])
            {
                return (int)CardType.SilverCard;
            }
            return (int)CardType.BronzeCard;
        }

        /// <summary>
        /// Takes a card type value directly. The parameter named CardType hides the enum, which is
        /// why the cases use global:: to reach it. Gold and any unknown value share the default
        /// label.
        /// </summary>
        public static string GetPlayerCardNameCardType(int CardType)
        {
            switch (CardType)
            {
                case (int)global::CardType.GoldCard:
                default:
                    return Translation.GetText("card-level-good");
                case (int)global::CardType.SilverCard:
                    return Translation.GetText("card-level-superb");
                case (int)global::CardType.BronzeCard:
                    return Translation.GetText("card-level-elite");
                case (int)global::CardType.LegendCard:
                    return Translation.GetText("card-level-legend");
                case (int)global::CardType.LegacyCard:
                    return Translation.GetText("card-upgrade-legacy");
            }
        }
        
        /// <summary>
        /// Same labels as GetPlayerCardNameCardType, but the type is derived from a rating and
        /// retired flag through GetPlayerCardType.
        /// </summary>
        public static string GetPlayerCardName(int playerRating, string retired = "N")
        {
            switch (GetPlayerCardType(playerRating, retired))
            {
                case (int)CardType.GoldCard:
                default:
                    return Translation.GetText("card-level-good");
                case (int)CardType.SilverCard:
                    return Translation.GetText("card-level-superb");
                case (int)CardType.BronzeCard:
                    return Translation.GetText("card-level-elite");
                case (int)CardType.LegendCard:
                    return Translation.GetText("card-level-legend");
                case (int)CardType.LegacyCard:
                    return Translation.GetText("card-upgrade-legacy");
            }
        }

        /// <summary>
        /// Returns a six-digit hexadecimal colour string with no leading '#' for each card type;
        /// Gold and unmatched types share the default.
        /// </summary>
        public static string GetPlayerCardColour(int playerRating, string retired = "N")
        {
            switch (GetPlayerCardType(playerRating, retired))
            {
                case (int)CardType.GoldCard:
                default:
                    return "317610";
                case (int)CardType.SilverCard:
                    return "0650A9";
                case (int)CardType.BronzeCard:
                    return "740092";
                case (int)CardType.LegendCard:
                    return "B18A26";
                case (int)CardType.LegacyCard:
                    return "D3B798";
            }
        }

        /// <summary>
        /// Shortens an amount with "bn", "m" or "k". It divides in float and rounds, to two
        /// decimals for the billion tier and one for the others, then formats with the current
        /// culture. Example: 1500 gives num 1.5 and "1.5k". 2000 gives num 2, whose string "2"
        /// differs from "2.0", so the else branch still returns "2k". Negative values are formatted
        /// from their absolute value and prefixed with "- ", so -2500 becomes "- 2.5k". Math.Abs
        /// throws OverflowException for Int32.MinValue.
        /// </summary>
        public static  string GetValueText(int value) {
            string ret = "";
            string neg = "";
            bool negative = value < 0;
            value = Math.Abs(value);
            double num;
            int result;
            if (value >= 1000000000) {
                num = Math.Round((double)(value / 1000000000f), 2);
                result = (int)Math.Round((double)(value / 1000000000f));
                if (num.ToString() == result.ToString() + ".0") {
                    ret = neg + result.ToString() + "bn";
                } else {
                    ret = neg + num.ToString() + "bn";
                }
            } else if (value >= 1000000) {
                num = Math.Round((double)(value / 1000000f), 1);
                result = (int)Math.Round((double)(value / 1000000f));
                if (num.ToString() == result.ToString() + ".0") {
                    ret = neg + result.ToString() + "m";
                } else {
                    ret = neg + num.ToString() + "m";
                }
            } else if (value >= 1000) {
                // Just below a tier the rounded value can reach the next tier: 999,999 gives
                // 999.999, which rounds to 1000 and produces "1000k".
                num = Math.Round((double)(value / 1000f), 1);
                result = (int)Math.Round((double)(value / 1000f));
                if (num.ToString() == result.ToString() + ".0") {
                    ret = neg + result.ToString() + "k";
                } else {
                    ret = neg + num.ToString() + "k";
                }
            } else {
                num = Math.Round((double)(value / 1f), 1);
                result = value;
                if (num.ToString() == result.ToString() + ".0") {
                    ret = neg + result.ToString();
                } else {
                        ret = neg + num.ToString();
                    }
                }

                if (negative) {
                    ret = "- " + ret;
                }

                return ret;
            }
            
        /// <summary>
        /// Opens the upgrade screen only when the player's id is in gameData.playerDataIDs, an
        /// upgrade is available and the club's cash covers GetLevelUpgradeCost. Cash is only
        /// compared here, not deducted. Too little cash shows the no-credits modal; the other
        /// failures only log.
        /// </summary>
        public static void UpgradePlayer(PlayerData playerData)
        {
            GameObject gameObject = GameObject.Find("GameManager");
            GameManager gameManager = gameObject.GetComponent<GameManager>();
            GameData gameData = gameManager.gameData;

            /* Start checks if we are in a deck, if we can upgrade and if we have enough gold */
            if ((Array.IndexOf(gameData.playerDataIDs, playerData.playerDataID) > -1) && IsUpgradeAvailable(playerData.level, playerData.rating, playerData.levelProgress, playerData.retired))
            {
                int requiredGold = GetLevelUpgradeCost(playerData.level, playerData.rating);
                if (gameData.clubData.cash >= requiredGold)
                {
                    ModalController.Instance().closeAllModals();
                    gameObject.GetComponent<UpgradePlayer>().DrawPlayerUpgradeScreen(playerData);
                }
                else
                {
                    string title = Translation.GetText("not-enough-cash");
                    string message = Translation.GetText("youre-out-of-cash-message");
                    string okTitle = Translation.GetText("go-to-shop");
                    ModalController.Instance().showNoCreditsModal(title, message, okTitle);
                }
            }
            else
            {
                Debug.Log("Error - Player not found");
            }
        }

        /// <summary>
        /// Closes all modals and passes the id to GameManager.ReleasePlayer, but only when the id
        /// is in playerDataIDs; otherwise it only logs.
        /// </summary>
        public static void ReleasePlayer(PlayerData playerData)
        {
            GameObject gameObject = GameObject.Find("GameManager");
            GameManager gameManager = gameObject.GetComponent<GameManager>();
            GameData gameData = gameManager.gameData;

            /* Checks if we are in a deck, and generates the modal if we are */
            if (Array.IndexOf(gameData.playerDataIDs, playerData.playerDataID) > -1)
            {
                ModalController.Instance().closeAllModals();
                gameManager.ReleasePlayer(playerData.playerDataID);
            }
            else
            {
                Debug.Log("Error - Player not found");
            }
        }

        /// <summary>
        /// The price checked against cash is coinValue. When multiBuy is set it is multiplied by 90
        /// for GoldCard or by 9 for any other type; coinValue 50 gives 4500 or 450. The type lookup
        /// omits the retired flag. GameManager.BuyPlayer receives only the id and the flag, so this
        /// price serves here only for the cash check. A player already at maximum level gets a
        /// toast instead.
        /// </summary>
        public static void BuyPlayer(PlayerData playerData, bool multiBuy)
        {
            GameObject gameObject = GameObject.Find("GameManager");
            GameManager gameManager = gameObject.GetComponent<GameManager>();
            GameData gameData = gameManager.gameData;

            int price = playerData.coinValue;
            if (multiBuy)
            {
                int cardType = GetPlayerCardType(playerData.rating);
                if (cardType == (int)CardType.GoldCard)
                {
                    price = price * 90;
                }
                else
                {
                    price = price * 9;
                }
            }

            /* Checks if there are enough credits for the transaction */
            if (playerData.level != GetMaximumLevel(playerData.rating)) {
                if (gameData.clubData.cash >= price)
                {
                    gameManager.PlayClip(gameManager.mac.PlayerBuy, false);
                    gameManager.BuyPlayer(playerData.playerDataID, multiBuy);
                }
                else
                {
                    string title = Translation.GetText("not-enough-cash");
                    string message = Translation.GetText("youre-out-of-cash-message");
                    string okTitle = Translation.GetText("go-to-shop");
                    ModalController.Instance().showNoCreditsModal(title, message, okTitle);
                }
            } else {
                gameManager.ShowToast(Translation.GetText("upgrade-maxlevel"), false);
            }
        }

        /// <summary>
        /// Every lookup uses a fixed rating of 80, so power-card limits and costs follow whichever
        /// card type that rating falls into. When the upgrade is available and affordable, it only
        /// closes all modals; powerCardDataID is not read. Too little cash shows the no-credits
        /// modal, and an unavailable upgrade only logs.
        /// </summary>
        public static void UpgradePowerCard(int powerCardDataID, int level, int levelProgress)
        {
            GameObject gameObject = GameObject.Find("GameManager");
            GameManager gameManager = gameObject.GetComponent<GameManager>();
            GameData gameData = gameManager.gameData;

            /* Start checks if we are in a deck, if we can upgrade and if we have enough gold */
            if (IsUpgradeAvailable(level, 80, levelProgress))
            {
                int requiredGold = GetLevelUpgradeCost(level, 80);
                if (gameData.clubData.cash >= requiredGold)
                {
                    ModalController.Instance().closeAllModals();
                }
                else
                {
                    string title = Translation.GetText("not-enough-cash");
                    string message = Translation.GetText("youre-out-of-cash-message");
                    string okTitle = Translation.GetText("go-to-shop");
                    ModalController.Instance().showNoCreditsModal(title, message, okTitle);
                }
            }
            else
            {
                Debug.Log("Error - Player not found");
            }
        }
    }
}
