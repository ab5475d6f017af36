/// <summary>
/// How a friendly match was hosted: through a clan message, open to the clan, or as a direct
/// request to one club. PhotonMultiplayer.HostFriendlyGame takes it and keeps it in its
/// FriendlyGameType; ModalController and Clan name it unqualified, so it stands at the top level.
/// </summary>
public enum FriendlyGameType
{
	Clan,
	Direct
}
