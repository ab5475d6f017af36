/*
 * Only holds two inspector-assigned audio clip arrays; it has no logic.
 */
using UnityEngine;

public class MatchMusicLoopController : MonoBehaviour
{
	public AudioClip[] ArenaMusic;
	public AudioClip[] ArenaFanfare;

}
