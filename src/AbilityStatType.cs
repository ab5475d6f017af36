namespace BRITEVEX.Player
{
	/// <summary>
	/// AbilityStatData.type of an ability's effect rows. PlayerFunctions.GetAbilityStats gives
	/// every effect type 0 and its own id; such a row takes its image by effect id
	/// (LoadAbilityCustomStatImage), the other rows by AbilityStats type.
	/// </summary>
	public enum AbilityStatType
	{
		Custom = 0
	}
}
