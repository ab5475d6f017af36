/// <summary>
/// Serializable record for one tournament type: its name, ID, entry fee, rewards, creator, user
/// limits and arena-level bounds, and a set of rule values. Marked System.Serializable, so a
/// serializer such as Unity's can fill its public fields.
/// </summary>
[System.Serializable]
public class TournamentTypeData
{
    public string Name;
    public int TypeID;
    public int ArenaLevel;
    public int EntryFee;
    public int TrophyAmount;
    public string Description;
    public int CreatorID;
    public int MaxUsers;
    public int minUserArenaLevel;
    public int maxUserArenaLevel;
    public int Credits;
    public int Cash;
    public int GoodXP;
    public int SuperbXP;
    public int UltimateXP;
    public int NewPlayerChance;
    public int PlayerDataID;
    /// <summary>
    /// The rule-prefixed fields are only stored here; nothing in this class reads or checks them.
    /// </summary>
    public int ruleCardType;
    public int rulePosition;
    public string ruleCountry;
    public int ruleMaxLegend;
    public int ruleMaxElite;
    public int ruleMaxSuperb;
    public int ruleMaxStandard;
    public int rulePlayerLevels;
    public int ruleArenaLevel;
    public int ruleTime;
    public int ruleExtraTime;
    public int ruleGoals;
}
