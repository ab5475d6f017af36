/*
 * Runs a computer-controlled away team that uses player abilities and makes substitutions. The
 * constructor builds one ability per non-null away player from the fixture data and the configured
 * power cards, and stores it under a sequential index. UseAbilityIfAvailable and DoSubstitutes
 * each count down their own timer by the deltaTime the caller passes in, so they only act once the
 * caller has called them repeatedly enough for that timer to run out. Substitution looks up the
 * live away team through the PitchHolder controller on every check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bot
{
    private const int ABILITY_COOLDOWN = 4;
    private const int SUB_COOLDOWN = 10;
    private const int SUB_AT_FITNESS = 25;
    private const int TEAM_ID = 1;

    // Internal Data
    private float botAbilityCooldown = 0f;
    private float botSubCooldown = 0f;
    private Dictionary<int, PlayerAbility[]> playerAbilities = new Dictionary<int, PlayerAbility[]>();

    public Bot()
    {
        GameManager gm = (GameObject.Find("GameManager")).GetComponent<GameManager>();

        // Get Bot Power Cards
        SeFixtureInfo.SePlayerInfo[] botPlayers = gm.g_fixInfo.fixtureInfo.away.players;
        ConfigPowerCardData[] allPowerCards = gm.configData.configPowerCards;

        // i counts only non-null players, so a null entry in the fixture list shifts every later
        // key down by one relative to its array slot.
        int i = 0;
        foreach(SeFixtureInfo.SePlayerInfo playerInfo in botPlayers)
        {
            if(playerInfo != null)
            {
                // Bots Player Powers
                PlayerAbility[] powers = new PlayerAbility[1];

                // Only the first ability id of each player is read, so every array stored in
                // playerAbilities has length 1.
                for (int j = 0; j < 1; j++)
                {
                    int abilityId = playerInfo.abilities[j];
                    // playerCache is read with i + 1, so player numbers in the cache start at 1
                    // while the dictionary keys start at 0.
                    powers[j] = new PlayerAbility(abilityId, allPowerCards[abilityId], i, TEAM_ID, (GameObject.Find("PitchHolder")).GetComponent<SeController>().sm.match.teams["away"].playerCache[i + 1], 1, 1);
                }

                // Add to Dictionary
                playerAbilities.Add(i, powers);
                i++;
            }
        }
    }

    public void DoSubstitutes(float deltaTime)
    {
        // The timer keeps falling while no substitution happens, so the fitness check runs again
        // on every later call until a substitution is requested.
        botSubCooldown -= deltaTime;
        if (botSubCooldown <= 0)
        {
            SeController seController = (GameObject.Find("PitchHolder")).GetComponent<SeController>();
            cTeam botTeam = seController.sm.match.teams["away"];
            Dictionary<int, cPlayer> players = botTeam.playerCache;
            cPlayer playerToReplace = null;
            foreach(KeyValuePair<int, cPlayer> keyValue in players)
            {
                int player = keyValue.Key;
                cPlayer p = keyValue.Value;
                float fitness = p.getFitness();
                // Only the first on-pitch player found with fitness under 25 is handled on each
                // check.
                if(p.onPitch && fitness < SUB_AT_FITNESS)
                {
                    playerToReplace = p;
                    break;
                }
            }

            if(playerToReplace != null)
            {
                // Find Sub
                cPlayer playerToSub = FindSub(botTeam, playerToReplace, true);
                if (playerToSub == null)
                {
                    // Try & Sub without Needing Same Position
                    playerToSub = FindSub(botTeam, playerToReplace, false);
                }

                if(playerToSub != null)
                {
                    seController.RequestSubstitution(playerToSub.playerNum, playerToReplace.playerNum, TEAM_ID);
                    // The cooldown is only reset after a request is sent, so a tired player with
                    // no available replacement is checked again on the next call.
                    botSubCooldown = SUB_COOLDOWN;
                }
            }
        }
    }

    public void UseAbilityIfAvailable(float deltaTime, float currentPower, int playerId)
    {
        botAbilityCooldown -= deltaTime;
        try
        {
            if (botAbilityCooldown <= 0)
            {
                PlayerAbility[] abilities = this.playerAbilities[playerId];
                int randomAbility = UnityEngine.Random.Range(0, abilities.Length);
                PlayerAbility playerAbility = abilities[randomAbility];
                // If the chosen ability costs more than currentPower it is skipped, but the
                // cooldown below still resets, so the next attempt waits another 4 seconds.
                if (playerAbility.GetCurrentState().abilityCost <= currentPower)
                {
                    playerAbility.UseAbility(null, true);
                }
                botAbilityCooldown = ABILITY_COOLDOWN;
            }
        }
        catch(Exception e)
        {
            // Any failure, such as a playerId with no entry in playerAbilities, is logged and also
            // resets the cooldown, so the error repeats at most once every 4 seconds.
            Debug.LogError(e.Message);
            botAbilityCooldown = ABILITY_COOLDOWN;
        }
    }

    private cPlayer FindSub(cTeam team, cPlayer playerOff, bool mustBeSamePos)
    {
        cPlayer playerOnTheBench = null;
        int targetPosition = playerOff.posType;

        foreach(KeyValuePair<int, cPlayer> keyValue in team.playerCache)
        {
            int playerNum = keyValue.Key;
            cPlayer p = keyValue.Value;

            if (!p.onPitch)
            {
                int pPos = p.posType;
                // With mustBeSamePos false, any off-pitch player qualifies, so the result is the
                // first bench player in the cache's enumeration order.
                if (!mustBeSamePos || (mustBeSamePos && pPos == targetPosition))
                {
                    playerOnTheBench = p;
                    break;
                }
            }
        }
        return playerOnTheBench;
    }
}
