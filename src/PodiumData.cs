/*
 * Sets up one arena-grid node when it starts. It finds the GameManager by name, looks up the
 * config entry whose ArenaLevelID equals dataID, and then sets the node's children under "Info".
 * The player's reached node comes from the club's game points, or from 50 points while fewer than
 * two tutorial wins are recorded. From that node the code decides the trophy label, the lock and
 * node number, a friend avatar for friends whose points map to this node, and at most one
 * unclaimed reward (cash, then coins, then a player card). Every lookup is by child name, so the
 * prefab hierarchy must match these paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using ArenaScene;
using UnityEngine.EventSystems;
using BRITEVEX.Player.PlayerFunctions;

public class PodiumData : MonoBehaviour
{

	[Header("Classes Holder")]
	public GameManager gm;

	[Header("Data Storage")]
	public int dataID;
	/// <summary>
	/// Holds the customer IDs of friends placed on this node. The first entry triggers the single
	/// avatar button, and a count above one shows the extra badge; setData only adds to this list.
	/// </summary>
	public List<int> currentFriendIds;

	// Use this for initialization
	void Start ()
	{
		// GameObject.Find returns only an active object with this exact name, and setData needs
		// gm, so setData must run after this assignment.
		gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		setData ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Get the trophy count at the current level/node.
	/// Set the amount text to that value
	/// </summary>
	public void setData ()
	{
		// This is a linear search over the config table. If no entry matches dataID, nothing is
		// changed; a duplicated ID would run the whole setup again.
		for (int i = 0; i < gm.configData.arenaLevelData.Length; i++)
		{
			if (dataID == gm.configData.arenaLevelData [i].ArenaLevelID)
			{
				GameObject info = transform.Find ("Info").gameObject;

				int unlockedLevel = 0;
				// While fewer than two tutorial wins are recorded, the reached node is taken as
				// the node for 50 points instead of the real total.
				if (gm.gameData.clubData.tutorialWins < 2)
				{
					unlockedLevel = Util.getArenaLevelNode (50);
				}
				else
				{
					unlockedLevel = Util.getArenaLevelNode (gm.gameData.clubData.gamePoints);
				}
				// The node after the reached one is the playable node. Example: gamePoints mapping
				// to node 3 gives currentLevel 4.
				int currentLevel = unlockedLevel + 1;

				//Hide all the reward items
				info.transform.Find ("PlayerCard").gameObject.SetActive (false);
				info.transform.Find ("Coins").gameObject.SetActive (false);
				info.transform.Find ("Cash").gameObject.SetActive (false);

				//Set up friends options
				for (int j = 0; j < gm.gameData.friendsList.Length; j++)
				{
					// Each friend is placed by mapping their own GamePoints to a node, and only
					// friends who land on this node are handled.
					int friendLevel = Util.getArenaLevelNode (gm.gameData.friendsList [j].GamePoints);
					if (friendLevel == dataID)
					{
						// Only the first matching friend gets an avatar button; later matches are
						// only counted.
						if (currentFriendIds.Count < 1)
						{
							// The button is made from the arena scene controller's friendsButton
							// prefab. It is parented without keeping its world position, so it
							// takes the holder's layout.
							GameObject friendObj = Instantiate (ArenaSceneController.instance.friendsButton);
							friendObj.transform.SetParent (transform.Find ("Info/FriendsHolder"), false);
							string facebookId = gm.gameData.friendsList [j].FacebookID;
							Image friendImg = friendObj.transform.Find ("FriendsMask/FriendsImage").GetComponent<Image> ();
							// An empty ID becomes "0", so the numeric test below sends it to the
							// placeholder sprite.
							if (facebookId != null && facebookId.Length == 0)
							{
								facebookId = "0";
							}
							//Try and get fb photo
							if (facebookId != null)
							{
								string customerNoString = facebookId;
								// A positive numeric ID requests the photo through Clan, passing
								// the ID as both identifiers; zero or a negative ID falls back to
								// the placeholder. Convert.ToInt64 throws for text that is not a
								// whole number.
								if (Convert.ToInt64 (facebookId) > 0)
								{
									Clan.instance.GetFacebookImage (customerNoString, facebookId, Clan.instance.GetFacebookImageName (facebookId, customerNoString), friendImg);
								}
								else
								{
									// Whatever the ClanBadgeID, the noFaceBookPhoto sprite is used
									// here and in the null-ID branch below.
									if (gm.gameData.friendsList [j].ClanBadgeID != 0)
									{
										friendImg.sprite = ArenaSceneController.instance.noFaceBookPhoto;
									}
									else
									{
										friendImg.sprite = ArenaSceneController.instance.noFaceBookPhoto;
									}
								}
							}
							else
							{
								if (gm.gameData.friendsList [j].ClanBadgeID != 0)
								{
									friendImg.sprite = ArenaSceneController.instance.noFaceBookPhoto;
								}
								else
								{
									friendImg.sprite = ArenaSceneController.instance.noFaceBookPhoto;
								}
							}
						}
						currentFriendIds.Add (gm.gameData.friendsList [j].CustomerID);
						// Example: with two friends on this node, Count reaches 2 after the second
						// Add and the extra indicator turns on; with one friend it stays off. The
						// path relies on Unity appending "(Clone)" to the instantiated button's
						// name, so the prefab must be named Friends.
						if (currentFriendIds.Count > 1)
						{
							transform.Find ("Info/FriendsHolder/Friends(Clone)/FriendsExtra").gameObject.SetActive (true);
						}
						else
						{
							transform.Find ("Info/FriendsHolder/Friends(Clone)/FriendsExtra").gameObject.SetActive (false);
						}
					}
				}

				// With no friend on this node, the whole friends holder is hidden.
				if (currentFriendIds.Count <= 0)
				{

					transform.Find ("Info/FriendsHolder").gameObject.SetActive (false);
				}

				// Trophy counts appear only on the playable node and its two neighbours. Example:
				// currentLevel 4 shows them on nodes 3, 4 and 5 and hides them everywhere else.
				if (dataID == currentLevel || dataID == currentLevel + 1 || dataID == currentLevel - 1)
				{
					info.transform.Find ("Trophies/Amount").GetComponent<Text> ().text = Util.getArenaNodeTrophies (dataID).ToString ();
				}
				else
				{
					info.transform.Find ("Trophies").gameObject.SetActive (false);
				}
				bool locked = false;
				bool claimed = false;
				// The node counts as claimed if any customer record for this ArenaLevelID has
				// claimed equal to 1.
				for (int j = 0; j < gm.gameData.arenaLevelCustomerData.Length; j++)
				{
					if (gm.gameData.arenaLevelCustomerData [j].ArenaLevelID == dataID
						&& gm.gameData.arenaLevelCustomerData [j].claimed == 1)
					{
						claimed = true;
					}
				}
				// locked is true when the reached node is at or past this one; for example,
				// unlockedLevel 3 sets it for nodes 1 to 3. In the reward branches, false disables
				// the reward's collider and true starts its wobble animation.
				if (unlockedLevel >= dataID)
				{
					locked = true;
				}
				// Only one reward kind is shown, checked in the order Cash, Coins, PlayerDataID,
				// and a claimed reward stays hidden.
				if (gm.configData.arenaLevelData [i].Cash > 0)
				{
					if (claimed)
					{
						info.transform.Find ("Cash").gameObject.SetActive (false);
					}
					else
					{
						info.transform.Find ("Cash").gameObject.SetActive (true);
						if (!locked)
						{
							info.transform.Find ("Cash").GetComponent<BoxCollider> ().enabled = false;
						}
						else
						{
							// A random wobbleoffset is set before the Animator is enabled, giving
							// each node's reward its own offset.
							info.transform.Find ("Cash").GetComponent<Animator> ().SetFloat ("wobbleoffset", UnityEngine.Random.value);
							info.transform.Find ("Cash").GetComponent<Animator> ().enabled = true;
						}
						info.transform.Find ("Cash/CashAmount").GetComponent<Text> ().text = "+" + gm.configData.arenaLevelData [i].Cash.ToString ();
					}
				}
				else if (gm.configData.arenaLevelData [i].Coins > 0)
				{
					if (claimed)
					{
						info.transform.Find ("Coins").gameObject.SetActive (false);
					}
					else
					{
						info.transform.Find ("Coins").gameObject.SetActive (true);
						if (!locked)
						{
							info.transform.Find ("Coins").GetComponent<BoxCollider> ().enabled = false;
						}
						else
						{
							info.transform.Find ("Coins").GetComponent<Animator> ().SetFloat ("wobbleoffset", UnityEngine.Random.value);
							info.transform.Find ("Coins").GetComponent<Animator> ().enabled = true;
						}
						info.transform.Find ("Coins/CoinAmount").GetComponent<Text> ().text = "+" + gm.configData.arenaLevelData [i].Coins.ToString ();
					}
				}
				else if (gm.configData.arenaLevelData [i].PlayerDataID > 0)
				{
					int playerDataIDTemp = gm.configData.arenaLevelData [i].PlayerDataID;

					if (claimed)
					{
						info.transform.Find ("PlayerCard").gameObject.SetActive (false);
					}
					else
					{
						info.transform.Find ("PlayerCard").gameObject.SetActive (true);
						if (!locked)
						{
							info.transform.Find ("PlayerCard").GetComponent<BoxCollider> ().enabled = false;
						}
						else
						{
							info.transform.Find ("PlayerCard").GetComponent<Animator> ().SetFloat ("wobbleoffset", UnityEngine.Random.value);
							info.transform.Find ("PlayerCard").GetComponent<Animator> ().enabled = true;
						}
						// Both the card background and its shadow load the image for PlayerDataID
						// minus one. All three card sprites are then moved to the "default"
						// sorting layer.
						info.transform.Find ("PlayerCard/DonationCardOringal/CardTemplate-Background").GetComponent<CardImageController> ().LoadCardTypeImage (playerDataIDTemp - 1);
						info.transform.Find ("PlayerCard/DonationCardOringal/CardTemplate-Background/Shadow").GetComponent<CardImageController> ().LoadCardTypeImage (playerDataIDTemp - 1);
						info.transform.Find ("PlayerCard/DonationCardOringal/CardTemplate-Background").GetComponent<SpriteRenderer> ().sortingLayerName = "default";
						info.transform.Find ("PlayerCard/DonationCardOringal/CardTemplate-Background/Shadow").GetComponent<SpriteRenderer> ().sortingLayerName = "default";
						info.transform.Find ("PlayerCard/DonationCardOringal/CardTemplate-Image").GetComponent<SpriteRenderer> ().sortingLayerName = "default";
					}
				}

				// Nodes up to the playable one show their number without the lock, and the
				// playable node's number also wobbles. Example: currentLevel 4 shows numbers on
				// nodes 1 to 4 and animates node 4.
				if (currentLevel >= dataID)
				{
					info.transform.Find ("Lock").gameObject.SetActive (false);
					info.transform.Find ("NodeNumber").GetComponent<Text> ().text = dataID.ToString ();
					if (currentLevel == dataID)
					{
						info.transform.Find ("NodeNumber").GetComponent<Animator> ().SetFloat ("wobbleoffset", UnityEngine.Random.value);
						info.transform.Find ("NodeNumber").GetComponent<Animator> ().enabled = true;
					}
				}
				else
				{
					// Later nodes lose the podium's own BoxCollider and their node number; the
					// Lock child keeps its prefab state.
					GetComponent<BoxCollider> ().enabled = false;
					info.transform.Find ("NodeNumber").gameObject.SetActive (false);
				}
				//Code to show TUTORIAL ON ARENA GRID - ONE TIME ONLY
				if (gm.gameData.clubData.tutorialWins < 2 && dataID == 2)
				{
					// The tutorial hand is shown on node 2 only, and only while fewer than two
					// tutorial wins are recorded.
					info.transform.Find ("TutorialHand-PlayMatch-Node").gameObject.SetActive (true);
					info.transform.Find ("TutorialHand-PlayMatch-Node").GetComponent<Animator> ().enabled = true;
				}
			}
		}
	}
}
