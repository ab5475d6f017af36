/// <summary>
/// A clan's type (ClanData.clanType, an index into Clan.clanTypes). Only type 0 can be joined
/// freely; types 1 and 2 are locked (Clan.CheckClanConditionsMet), and no one is invited to a
/// private clan.
/// </summary>
public enum ClanType
{
	Private = 2
}
