/*
 * Defines the achievement catalogue. Each Achievement holds credit and manager-point rewards, a
 * numeric type, a localised name and description, and achieved and claimed flags. Achievements
 * builds one fixed entry per type in a dictionary and lets callers set the two flags by type.
 * Entries form thirteen reward groups through parent, order and children: group 3, for example,
 * holds Arena2, Arena4 and Arena9 at orders 1 to 3, each with children 3. The text comes from
 * Translation keys built from the enum's numeric value.
 */
using System.Collections.Generic;

public class Achievement {
    /// <summary>
    /// Holds the enum's numeric value, which is also the suffix of both translation keys.
    /// </summary>
    private int achievementType = 0;
    private int creditsReward = 0;
    private int managerPointsReward = 0;
    private int parentReward = 0;
    private int parentOrder = 0;
    private int childrenNumber = 0;
    private string achievementName = string.Empty;
    private string description = string.Empty;
    private bool achieved = false;
    private bool claimed = false;

    /// <summary>
    /// These values are fixed ids, not positions. Some numbers are skipped and declaration order
    /// differs from numeric order, so changing a value changes which translation text an entry
    /// loads.
    /// </summary>
    public enum type
    {
        TeamPlayer = 1,
        Arena2 = 2,
        Arena4 = 3,
        Arena9 = 5,
        FriendInNeed = 6,
        GreatFriend = 7,
        SuperFriend = 8,
        CleanSheet = 12,
        Unbeatable = 13,
        Invincible = 14,
        UltimatePack = 15,
        NovicePlayer = 17,
        SupremePlayer = 19,
        VeteranPlayerGood = 22,
        ThreeGoalWin = 23,
        TightAtTheBack = 24,
        Attacker = 25,
        Hoarder = 26,
        Collector = 27,
        VeteranCollector = 33,
        SuperCollector = 28,
        WinningStreak = 29,
        SuperAttacker = 30,
        Saver = 31,
        SuperSaver = 32,
        TheWall = 34,
        SquadPlayerGood = 35,
        ProfessionalPlayerGood = 36,
        UltimatePlayer = 21,
        SquadPlayerSuperb = 37,
        ProfessionalPlayerSuperb = 38,
        VeteranPlayerSuperb = 39,
        SquadPlayerElite = 40,
        ProfessionalPlayerElite = 41,
        VeteranPlayerElite = 42
    }

    /// <summary>
    /// parent is the group number, order is the position inside the group starting at 1, and
    /// children is the group's size. Achieved and claimed always start false.
    /// </summary>
    public Achievement(int credits, int managerPoints, Achievement.type type, int parent, int order, int children) {
        this.creditsReward = credits;
        this.managerPointsReward = managerPoints;
        this.achievementType = (int)type;
        // Text is looked up once here and kept, so the instance properties return what Translation
        // gave at construction. For example, CleanSheet loads achievement-name-12.
        this.achievementName = Translation.GetText("achievement-name-" + achievementType);
        this.description = Translation.GetText("achievement-description-" + achievementType);
        this.achieved = false;
        this.claimed = false;
        this.parentReward = parent;
        this.parentOrder = order;
        this.childrenNumber = children;
    }

    /// <summary>
    /// Unlike AchievementName, this asks Translation again on every call and needs no Achievement
    /// instance.
    /// </summary>
    public static string GetAchievementName(Achievement.type achievementType) {
        UnityEngine.Debug.Log("Achievements.GetAchievementName type: " + (int)achievementType);

        return Translation.GetText("achievement-name-" + (int)achievementType);
    }

    public Achievement.type AchievementType
    {
        get
        {
            // Casts the stored int back to the enum. The constructor took it from an enum member,
            // so the cast yields that same member.
            return (Achievement.type)this.achievementType;
        }
    }

    public string AchievementName
    {
        get
        {
            return this.achievementName;
        }
    }

    public string AchievementDescription
    {
        get
        {
            return this.description;
        }
    }

    public int CreditsReward {
        get {
            return this.creditsReward;
        }
    }

    public int ManagerPointsReward {
        get {
            return this.managerPointsReward;
        }
    }

    /// <summary>
    /// The public setters let any holder of an entry change its flags directly, as well as through
    /// Achievements.SetAchieved and SetClaimed.
    /// </summary>
    public bool Achieved {
        get {
            return achieved;
        }
        set {
            achieved = value;
        }
    }

    public bool Claimed {
        get {
            return claimed;
        }
        set {
            claimed = value;
        }
    }

    public int ParentReward {
        get {
            return this.parentReward;
        }
    }

    public int ParentOrder {
        get {
            return this.parentOrder;
        }
    }

    public int ChildrenNumber {
        get {
            return this.childrenNumber;
        }
    }
}

public class Achievements {
    private Dictionary<Achievement.type, Achievement> achievements;

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each type can be registered only once, and every
    /// enum member appears exactly once here. Within a group the rewards rise with order: group 13,
    /// for example, pays 20, 50 and then 100 credits.
    /// </summary>
    public Achievements() {
        achievements = new Dictionary<Achievement.type, Achievement>();
        // TeamPlayer and UltimatePack each form a one-member group, with children set to 1.
        achievements.Add(Achievement.type.TeamPlayer, new Achievement(5, 5, Achievement.type.TeamPlayer, 1, 1, 1));
        achievements.Add(Achievement.type.UltimatePack, new Achievement(50, 10, Achievement.type.UltimatePack, 2, 1, 1));
        achievements.Add(Achievement.type.Arena2, new Achievement(5, 5, Achievement.type.Arena2, 3, 1, 3));
        achievements.Add(Achievement.type.Arena4, new Achievement(10, 10, Achievement.type.Arena4, 3, 2, 3));
        achievements.Add(Achievement.type.Arena9, new Achievement(50, 100, Achievement.type.Arena9, 3, 3, 3));
        achievements.Add(Achievement.type.FriendInNeed, new Achievement(5, 5, Achievement.type.FriendInNeed, 4, 1, 3));
        achievements.Add(Achievement.type.GreatFriend, new Achievement(10, 10, Achievement.type.GreatFriend, 4, 2, 3));
        achievements.Add(Achievement.type.SuperFriend, new Achievement(20, 20, Achievement.type.SuperFriend, 4, 3, 3));
        achievements.Add(Achievement.type.CleanSheet, new Achievement(5, 5, Achievement.type.CleanSheet, 5, 1, 3));
        achievements.Add(Achievement.type.TightAtTheBack, new Achievement(10, 10, Achievement.type.TightAtTheBack, 5, 2, 3));
        achievements.Add(Achievement.type.TheWall, new Achievement(20, 20, Achievement.type.TheWall, 5, 3, 3));
        achievements.Add(Achievement.type.WinningStreak, new Achievement(5, 5, Achievement.type.WinningStreak, 6, 1, 3));
        achievements.Add(Achievement.type.Unbeatable, new Achievement(10, 10, Achievement.type.Unbeatable, 6, 2, 3));
        achievements.Add(Achievement.type.Invincible, new Achievement(20, 20, Achievement.type.Invincible, 6, 3, 3));
        achievements.Add(Achievement.type.NovicePlayer, new Achievement(5, 5, Achievement.type.NovicePlayer, 7, 1, 3));
        achievements.Add(Achievement.type.SupremePlayer, new Achievement(10, 10, Achievement.type.SupremePlayer, 7, 2, 3));
        achievements.Add(Achievement.type.UltimatePlayer, new Achievement(20, 20, Achievement.type.UltimatePlayer, 7, 3, 3));
        achievements.Add(Achievement.type.ThreeGoalWin, new Achievement(5, 5, Achievement.type.ThreeGoalWin, 8, 1, 3));
        achievements.Add(Achievement.type.Attacker, new Achievement(10, 10, Achievement.type.Attacker, 8, 2, 3));
        achievements.Add(Achievement.type.SuperAttacker, new Achievement(20, 20, Achievement.type.SuperAttacker, 8, 3, 3));
        achievements.Add(Achievement.type.Saver, new Achievement(5, 5, Achievement.type.Saver, 9, 1, 3));
        achievements.Add(Achievement.type.SuperSaver, new Achievement(10, 10, Achievement.type.SuperSaver, 9, 2, 3));
        achievements.Add(Achievement.type.Hoarder, new Achievement(20, 20, Achievement.type.Hoarder, 9, 3, 3));
        achievements.Add(Achievement.type.Collector, new Achievement(5, 5, Achievement.type.Collector, 10, 1, 3));
        achievements.Add(Achievement.type.VeteranCollector, new Achievement(10, 10, Achievement.type.VeteranCollector, 10, 2, 3));
        achievements.Add(Achievement.type.SuperCollector, new Achievement(50, 100, Achievement.type.SuperCollector, 10, 3, 3));
        achievements.Add(Achievement.type.SquadPlayerGood, new Achievement(5, 5, Achievement.type.SquadPlayerGood, 11, 1, 3));
        achievements.Add(Achievement.type.ProfessionalPlayerGood, new Achievement(10, 10, Achievement.type.ProfessionalPlayerGood, 11, 2, 3));
        achievements.Add(Achievement.type.VeteranPlayerGood, new Achievement(20, 20, Achievement.type.VeteranPlayerGood, 11, 3, 3));
        achievements.Add(Achievement.type.SquadPlayerSuperb, new Achievement(10, 10, Achievement.type.SquadPlayerSuperb, 12, 1, 3));
        achievements.Add(Achievement.type.ProfessionalPlayerSuperb, new Achievement(20, 20, Achievement.type.ProfessionalPlayerSuperb, 12, 2, 3));
        achievements.Add(Achievement.type.VeteranPlayerSuperb, new Achievement(50, 50, Achievement.type.VeteranPlayerSuperb, 12, 3, 3));
        achievements.Add(Achievement.type.SquadPlayerElite, new Achievement(20, 20, Achievement.type.SquadPlayerElite, 13, 1, 3));
        achievements.Add(Achievement.type.ProfessionalPlayerElite, new Achievement(50, 50, Achievement.type.ProfessionalPlayerElite, 13, 2, 3));
        achievements.Add(Achievement.type.VeteranPlayerElite, new Achievement(100, 100, Achievement.type.VeteranPlayerElite, 13, 3, 3));
    }

    /// <summary>
    /// Returns the dictionary itself, so changes that callers make alter this catalogue.
    /// </summary>
    public Dictionary<Achievement.type, Achievement> List {
        get {
            return achievements;
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for a type with no entry. That can only come from an
    /// int cast to the enum outside its members.
    /// </summary>
    public void SetAchieved(Achievement.type type, bool achieved) {
        achievements[type].Achieved = achieved;
    }

    public void SetClaimed(Achievement.type type, bool claimed) {
        achievements[type].Claimed = claimed;
    }
}
