using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A player's attributes, worked out from the player data the server sends. PlayerData.attrStr
/// holds the player's attributes on the 0 to 20 scale of the match engine, comma-separated in
/// SeAttributes numbering (slot 0 aggression ... slot 28 fitness; slots 10 to 16 are keeper skills
/// for a goalkeeper). Those values belong to the player's card rating (PlayerData.rating); a
/// player upgraded to a higher levelRating has every attribute raised in proportion, up to 20.
/// </summary>
public class PlayerAttributes
{
	private static PlayerAttributes instance;

	/// <summary>
	/// Highest value of a single attribute, as the engine's skillSkew reads it.
	/// </summary>
	private const double MAX_ATTRIBUTE = 20.0;

	/// <summary>
	/// A grouped skill is the mean of its attributes times this, so 0 to 20 shows as 0 to 100.
	/// </summary>
	private const double GROUPED_SCALE = 5.0;

	/// <summary>
	/// The attribute slots that make up each skill shown for an outfield player. No slot is in two
	/// groups: SeUtil adds each group's manager boost to its slots with Dictionary.Add.
	/// </summary>
	public Dictionary<GroupedOutfieldAttributes, int[]> outfieldGroupAttributes = new Dictionary<GroupedOutfieldAttributes, int[]> {
		{GroupedOutfieldAttributes.Tackling, new int[] {SeAttributes.CONST_ATTRIBUTE_MARKING, SeAttributes.CONST_ATTRIBUTE_TACKLING, SeAttributes.CONST_ATTRIBUTE_POSITIONING}},
		{GroupedOutfieldAttributes.Passing, new int[] {SeAttributes.CONST_ATTRIBUTE_CROSSING, SeAttributes.CONST_ATTRIBUTE_LONGPASSING, SeAttributes.CONST_ATTRIBUTE_PASSING}},
		{GroupedOutfieldAttributes.Dribbling, new int[] {SeAttributes.CONST_ATTRIBUTE_FLAIR, SeAttributes.CONST_ATTRIBUTE_CREATIVITY, SeAttributes.CONST_ATTRIBUTE_DRIBBLING, SeAttributes.CONST_ATTRIBUTE_CONTROL}},
		{GroupedOutfieldAttributes.Shooting, new int[] {SeAttributes.CONST_ATTRIBUTE_FINISHING, SeAttributes.CONST_ATTRIBUTE_LONGSHOTS, SeAttributes.CONST_ATTRIBUTE_VOLLEYING}},
		{GroupedOutfieldAttributes.Strength, new int[] {SeAttributes.CONST_ATTRIBUTE_STRENGTH, SeAttributes.CONST_ATTRIBUTE_AERIALABILITY}},
		{GroupedOutfieldAttributes.Pace, new int[] {SeAttributes.CONST_ATTRIBUTE_PACE}}
	};

	/// <summary>
	/// The same for a goalkeeper, whose slots 10 to 16 hold keeper skills.
	/// </summary>
	public Dictionary<GroupedGKAttributes, int[]> gkGroupAttributes = new Dictionary<GroupedGKAttributes, int[]> {
		{GroupedGKAttributes.Goalkeeping, new int[] {SeAttributes.CONST_ATTRIBUTE_KEEPER_COMMANDOFAREA, SeAttributes.CONST_ATTRIBUTE_KEEPER_HANDLING, SeAttributes.CONST_ATTRIBUTE_KEEPER_ONEONONES, SeAttributes.CONST_ATTRIBUTE_KEEPER_SHOTSTOPPING, SeAttributes.CONST_ATTRIBUTE_KEEPER_POSITIONING, SeAttributes.CONST_ATTRIBUTE_KEEPER_SAVINGPENALTIES}},
		{GroupedGKAttributes.Passing, new int[] {SeAttributes.CONST_ATTRIBUTE_KEEPER_DISTRIBUTION}},
		{GroupedGKAttributes.Strength, new int[] {SeAttributes.CONST_ATTRIBUTE_STRENGTH, SeAttributes.CONST_ATTRIBUTE_AERIALABILITY}},
		{GroupedGKAttributes.Pace, new int[] {SeAttributes.CONST_ATTRIBUTE_PACE}}
	};

	public static PlayerAttributes Instance()
	{
		if (instance == null) {
			instance = new PlayerAttributes();
		}
		return instance;
	}

	/// <summary>
	/// Every attribute of the player at his levelRating, one per SeAttributes slot (29 slots).
	/// </summary>
	public double[] getPlayerAttributes(PlayerData player)
	{
		return getPlayerAttributes(player, player.levelRating);
	}

	/// <summary>
	/// The shown skills of the player, 0 to 100, in an array indexed by the skill enums
	/// (AttributeGroup slots, 7 entries): a goalkeeper fills slots 0, 2, 5 and 6, an outfield
	/// player slots 1 to 6; the other slots stay 0. Each skill is the mean of its group's
	/// attributes times 5, rounded. With levelPlayer (a copy of the player with another
	/// levelRating) the skills are those at levelPlayer's levelRating.
	/// </summary>
	public int[] getGroupedPlayerAttributes(PlayerData player, PlayerData levelPlayer = null)
	{
		int levelRating = (levelPlayer != null) ? levelPlayer.levelRating : player.levelRating;
		double[] attributes = getPlayerAttributes(player, levelRating);
		int[] grouped = new int[(int)AttributeGroup.GroupCount];

		if (player.positionID == 1) {
			foreach (KeyValuePair<GroupedGKAttributes, int[]> group in gkGroupAttributes) {
				grouped[(int)group.Key] = groupValue(attributes, group.Value);
			}
		} else {
			foreach (KeyValuePair<GroupedOutfieldAttributes, int[]> group in outfieldGroupAttributes) {
				grouped[(int)group.Key] = groupValue(attributes, group.Value);
			}
		}
		return grouped;
	}

	/// <summary>
	/// The play style a player of this position has when none is stored: positions are 1
	/// goalkeeper, 2 defender, 3 midfielder, 4 forward; any other gives 0 (unknown).
	/// </summary>
	public int getPlayerDescriptionFromPosition(int positionID)
	{
		switch (positionID) {
		case 1:
			return (int)PlayerDescriptions.GK;
		case 2:
			return (int)PlayerDescriptions.D;
		case 3:
			return (int)PlayerDescriptions.DM;
		case 4:
			return (int)PlayerDescriptions.F;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Reads attrStr at the player's card rating and scales it to levelRating. A rating or
	/// levelRating of 0 leaves the values as sent.
	/// </summary>
	private double[] getPlayerAttributes(PlayerData player, int levelRating)
	{
		AttrPlayerStruct attrPlayer = readAttributes(player);
		double[] attributes = attrPlayer.allattributes;

		if (attrPlayer.rating > 0 && levelRating > 0 && levelRating != attrPlayer.rating) {
			double scale = (double)levelRating / attrPlayer.rating;
			for (int i = 0; i < attributes.Length; i++) {
				attributes[i] = Math.Min(MAX_ATTRIBUTE, attributes[i] * scale);
			}
		}
		return attributes;
	}

	/// <summary>
	/// The player's attribute record as sent: an empty or unreadable entry, and any slot past the
	/// end of attrStr, is 0; entries past the last slot are ignored.
	/// </summary>
	private AttrPlayerStruct readAttributes(PlayerData player)
	{
		AttrPlayerStruct attrPlayer = new AttrPlayerStruct();
		attrPlayer.pos = player.positionID;
		attrPlayer.desc = player.positionDescription;
		attrPlayer.rating = player.rating;
		attrPlayer.potential = player.potential;
		attrPlayer.age = player.attrAge;
		attrPlayer.numvotes = player.attrNumVotes;
		attrPlayer.attrsstr = player.attrStr;
		attrPlayer.allattributes = new double[SeAttributes.CONST_ATTRIBUTE_HIDDEN_FITNESS + 1];

		if (!string.IsNullOrEmpty(attrPlayer.attrsstr)) {
			string[] values = attrPlayer.attrsstr.Split(',');
			for (int i = 0; i < values.Length && i < attrPlayer.allattributes.Length; i++) {
				double value;
				if (double.TryParse(values[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
					attrPlayer.allattributes[i] = value;
				}
			}
		}
		return attrPlayer;
	}

	private int groupValue(double[] attributes, int[] slots)
	{
		double total = 0;
		for (int i = 0; i < slots.Length; i++) {
			total += attributes[slots[i]];
		}
		return (int)Math.Round(total / slots.Length * GROUPED_SCALE);
	}
}
