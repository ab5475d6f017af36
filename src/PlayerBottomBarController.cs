using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player card in the match's bottom bar (one for the local side, one for the opposition):
/// it is filled with each player of the fixture and shows one of them at a time, by shirt number,
/// with whether that player has the ball.
/// </summary>
public class PlayerBottomBarController : MonoBehaviour
{
    private Dictionary<int, SeFixtureInfo.SePlayerInfo> playerInfos = new Dictionary<int, SeFixtureInfo.SePlayerInfo>();
    private Dictionary<int, cPlayer> players = new Dictionary<int, cPlayer>();
    private int shownPlayer;
    private bool inPossession;

    public void AddPlayer(SeFixtureInfo.SePlayerInfo info, cPlayer player, int playerShirtID)
    {
        playerInfos[playerShirtID] = info;
        players[playerShirtID] = player;
    }

    /// <summary>
    /// Shows the card of the given shirt number; an unknown number leaves the card as it was.
    /// </summary>
    public void ShowPlayer(int playerShirtID)
    {
        if (!playerInfos.ContainsKey(playerShirtID))
        {
            return;
        }
        shownPlayer = playerShirtID;

        Text nameText = GetComponentInChildren<Text>();
        if (nameText != null)
        {
            nameText.text = playerInfos[playerShirtID].surname;
        }
    }

    public void ShowInPossession()
    {
        inPossession = true;
    }

    public void HideInPossession()
    {
        inPossession = false;
    }

    public int GetShownPlayer()
    {
        return shownPlayer;
    }

    public cPlayer GetShowncPlayer()
    {
        cPlayer p;
        players.TryGetValue(shownPlayer, out p);
        return p;
    }

    public bool IsInPossession()
    {
        return inPossession;
    }
}
