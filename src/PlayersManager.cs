/*
 * Gives each new player a PlayerInfo entry, points a scroller at the players in the first two
 * slots, and frees an ID when its player leaves so that a later joiner can reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out PlayerInfo slots: each joiner gets the first entry whose ID no player holds.
/// </summary>
public class PlayersManager : MonoBehaviour
{
	public PlayersManager.PlayerInfo AddPlayer(PlayerController player)
	{
		// counter is 1-based; with IDs 1 and 2 and ID 1 taken, the loop stops at 2 and hands out
		// the second entry.
		this.counter = 1;
		while (this.counter <= this.playerInfos.Length && this.taken.Contains(this.playerInfos[this.counter - 1].ID))
		{
			this.counter++;
		}
		// The target goes by slot position, not by ID: the player in slot 1 goes to WG's scroller
		// and the one in slot 2 to BG's.
		if (this.counter == 1)
		{
			GameObject.Find("WG").GetComponent<ParalaxScroll>().setTarget(player.transform);
		}
		else if (this.counter == 2)
		{
			GameObject.Find("BG").GetComponent<ParalaxScroll>().setTarget(player.transform);
		}
		this.taken.Add(this.playerInfos[this.counter - 1].ID);
		return this.playerInfos[this.counter - 1];
	}

	public void RemovePlayer(int ID)
	{
		this.taken.Remove(ID);
	}

	[UnityEngine.SerializeField]
	private PlayersManager.PlayerInfo[] playerInfos;

	private int counter;

	private List<int> taken = new List<int>();

	[Serializable]
	public struct PlayerInfo
	{
		public int ID;

		public RuntimeAnimatorController animator;

		public Transform spawnPoint;
	}
}
