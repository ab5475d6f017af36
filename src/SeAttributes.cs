/*
 * Gives each player attribute an integer id and maps ids to camel-case name strings, grouped in
 * one nested dictionary under the keys "base", "outfield" and "keeper". A name is looked up in two
 * steps: first the group by its string key, then the id within that group. Ids are unique only
 * inside a group, so the group must be chosen before the id means anything.
 */
using System.Collections.Generic;

public class SeAttributes
{
	/// <summary>
	/// Each value is the key under which the attribute's name sits in the converter groups below.
	/// The number decides placement, not the order of declaration, so a new id must not repeat one
	/// already used in the same group.
	/// </summary>
	public const int CONST_ATTRIBUTE_AGGRESSION = 0;
	public const int CONST_ATTRIBUTE_COMPOSURE = 1;
	public const int CONST_ATTRIBUTE_CONCENTRATION = 2;
	public const int CONST_ATTRIBUTE_DETERMINATION = 3;
	public const int CONST_ATTRIBUTE_PACE = 4;
	public const int CONST_ATTRIBUTE_STRENGTH = 5;
	public const int CONST_ATTRIBUTE_AERIALABILITY = 6;
	public const int CONST_ATTRIBUTE_FLAIR = 7;
	public const int CONST_ATTRIBUTE_LEADERSHIP = 8;
	public const int CONST_ATTRIBUTE_LONGTHROWS = 9;
	/// <summary>
	/// Declared among the low ids but numbered 28, one past the highest outfield id, workrate at
	/// 27.
	/// </summary>
	public const int CONST_ATTRIBUTE_HIDDEN_FITNESS = 28;
	public const int CONST_ATTRIBUTE_MARKING = 10;
	public const int CONST_ATTRIBUTE_TACKLING = 11;
	public const int CONST_ATTRIBUTE_POSITIONING = 12;
	public const int CONST_ATTRIBUTE_CREATIVITY = 13;
	public const int CONST_ATTRIBUTE_MOVEMENT = 14;
	public const int CONST_ATTRIBUTE_FINISHING = 15;
	public const int CONST_ATTRIBUTE_DRIBBLING = 16;
	public const int CONST_ATTRIBUTE_LONGSHOTS = 17;
	public const int CONST_ATTRIBUTE_CROSSING = 18;
	public const int CONST_ATTRIBUTE_CONTROL = 19;
	public const int CONST_ATTRIBUTE_LONGPASSING = 20;
	public const int CONST_ATTRIBUTE_PASSING = 21;
	public const int CONST_ATTRIBUTE_CORNERS = 22;
	public const int CONST_ATTRIBUTE_FREEKICKS = 23;
	public const int CONST_ATTRIBUTE_PENALTIES = 24;
	public const int CONST_ATTRIBUTE_STAMINA = 25;
	public const int CONST_ATTRIBUTE_VOLLEYING = 26;
	public const int CONST_ATTRIBUTE_WORKRATE = 27;
	/// <summary>
	/// Keeper ids reuse the numbers 10 to 16 that marking through dribbling also use. For example,
	/// id 12 reads "positioning" in "outfield" and "handling" in "keeper", while the keeper's own
	/// "positioning" is id 15.
	/// </summary>
	public const int CONST_ATTRIBUTE_KEEPER_COMMANDOFAREA = 10;
	public const int CONST_ATTRIBUTE_KEEPER_DISTRIBUTION = 11;
	public const int CONST_ATTRIBUTE_KEEPER_HANDLING = 12;
	public const int CONST_ATTRIBUTE_KEEPER_ONEONONES = 13;
	public const int CONST_ATTRIBUTE_KEEPER_SHOTSTOPPING = 14;
	public const int CONST_ATTRIBUTE_KEEPER_POSITIONING = 15;
	public const int CONST_ATTRIBUTE_KEEPER_SAVINGPENALTIES = 16;
	/// <summary>
	/// These two values tell outfield players apart from keepers, and they are a numbering of their
	/// own, not attribute ids.
	/// </summary>
	public const int CONST_PLAYER_OUTFIELD_ATTRIBUTE = 0;
	public const int CONST_PLAYER_KEEPER_ATTRIBUTE = 1;
	/// <summary>
	/// These four category numbers, 0 to 3, are another separate numbering that shares values with
	/// the attribute ids without meaning them.
	/// </summary>
	public const int CONST_ATTRIBUTE_TYPE_TECHNICAL = 0;
	public const int CONST_ATTRIBUTE_TYPE_MENTAL = 1;
	public const int CONST_ATTRIBUTE_TYPE_PHYSICAL = 2;
	public const int CONST_ATTRIBUTE_TYPE_HIDDEN = 3;

	/// <summary>
	/// Each instance builds its own copy. Reading a missing group or id through the indexer throws
	/// KeyNotFoundException, while TryGetValue returns false instead.
	/// </summary>
	Dictionary<string, Dictionary<int, string>> attrConverter = new Dictionary<string, Dictionary<int, string>> {
		{"base", new Dictionary<int, string> {
				{CONST_ATTRIBUTE_AGGRESSION, "aggression"},
				{CONST_ATTRIBUTE_COMPOSURE, "composure"},
				{CONST_ATTRIBUTE_CONCENTRATION, "concentration"},
				{CONST_ATTRIBUTE_PACE, "pace"},
				{CONST_ATTRIBUTE_STRENGTH, "strength"},
				{CONST_ATTRIBUTE_AERIALABILITY, "aerialAbility"},
				{CONST_ATTRIBUTE_LEADERSHIP, "leadership"}
			}
		},
		{"outfield", new Dictionary<int, string> {
				{CONST_ATTRIBUTE_FLAIR, "flair"},
				{CONST_ATTRIBUTE_MARKING, "marking"},
				{CONST_ATTRIBUTE_TACKLING, "tackling"},
				{CONST_ATTRIBUTE_POSITIONING, "positioning"},
				{CONST_ATTRIBUTE_CREATIVITY, "creativity"},
				{CONST_ATTRIBUTE_MOVEMENT, "movement"},
				{CONST_ATTRIBUTE_FINISHING, "finishing"},
				{CONST_ATTRIBUTE_DRIBBLING, "dribbling"},
				{CONST_ATTRIBUTE_LONGSHOTS, "longshots"},
				{CONST_ATTRIBUTE_CROSSING, "crossing"},
				{CONST_ATTRIBUTE_CONTROL, "control"},
				{CONST_ATTRIBUTE_LONGPASSING, "longPassing"},
				{CONST_ATTRIBUTE_PASSING, "passing"},
				{CONST_ATTRIBUTE_CORNERS, "corners"},
				{CONST_ATTRIBUTE_FREEKICKS, "freekicks"},
				{CONST_ATTRIBUTE_PENALTIES, "penalties"},
				{CONST_ATTRIBUTE_STAMINA, "stamina"},
				{CONST_ATTRIBUTE_WORKRATE, "workrate"}
			}
		},
		{"keeper", new Dictionary<int, string> {
				{CONST_ATTRIBUTE_KEEPER_COMMANDOFAREA, "commandOfArea"},
				{CONST_ATTRIBUTE_KEEPER_DISTRIBUTION, "distribution"},
				{CONST_ATTRIBUTE_KEEPER_HANDLING, "handling"},
				{CONST_ATTRIBUTE_KEEPER_ONEONONES, "oneOnOnes"},
				{CONST_ATTRIBUTE_KEEPER_SHOTSTOPPING, "shotStopping"},
				{CONST_ATTRIBUTE_KEEPER_POSITIONING, "positioning"},
				{CONST_ATTRIBUTE_KEEPER_SAVINGPENALTIES, "savingPenalties"}
			}
		}
	};

	public SeAttributes ()
	{
	}

	public void attrsObjToObj ()
	{
		Dictionary<string, Dictionary<int, string>> attrConverter = new Dictionary<string, Dictionary<int, string>> { };
	}


}
