using System;
using UnityEngine;

/// <summary>
/// Hands out PlayerInfo slots in join order; the first joiner gets entry 0, the second entry 1.
/// </summary>
public class PlayersManager : MonoBehaviour
{
	public PlayersManager.PlayerInfo AddPlayer(PlayerController player)
	{
		this.counter++;
		if (this.counter == 1)
		{
			GameObject.Find("WG").GetComponent<ParalaxScroll>().setTarget(player.transform);
		}
		else if (this.counter == 2)
		{
			GameObject.Find("BG").GetComponent<ParalaxScroll>().setTarget(player.transform);
		}
		// The counter is 1-based, so slot counter-1 is returned. A third join reads index 2 and
		// throws unless the array has three entries.
		return this.playerInfos[this.counter - 1];
	}

	public void RemovePlayer(int ID)
	{
		// ID is not used; only the count drops, so the next join takes whichever slot follows.
		this.counter--;
	}

	[UnityEngine.SerializeField]
	private PlayersManager.PlayerInfo[] playerInfos;

	private int counter;

	[Serializable]
	public struct PlayerInfo
	{
		public int ID;

		public RuntimeAnimatorController animator;

		public Transform spawnPoint;
	}
}
