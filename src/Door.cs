using System;
using System.Runtime.CompilerServices;
using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;

/// <summary>
/// The exit door: when playersAtDoor reaches exactly 2, a command asks the server to finish the
/// level on all clients.
/// </summary>
public class Door : NetworkBehaviour
{
	[Command(requiresAuthority = false)]
	private void Interact()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		base.SendCommandInternal(typeof(global::Door), "Interact", writer, 0, false);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	/// <summary>
	/// Every collider entering counts, not only players, so any other body in the trigger also
	/// moves the count.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		levelManager.playersAtDoor++;
		// The test is for exactly 2, so a third entry, giving 3, does not send the command again.
		// Every client counts both players, so only the client whose own player gave the 2 sends it.
		PlayerController player = other.GetComponent<PlayerController>();
		if (levelManager.playersAtDoor == 2 && player != null && player.isLocalPlayer)
		{
			this.Interact();
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		// Decrements without a floor, so an exit with no matching enter leaves the count below
		// zero.
		levelManager.playersAtDoor--;
	}

	private void MirrorProcessed()
	{
	}

	protected void UserCode_Interact()
	{
		UnityEngine.Object.FindObjectOfType<LevelManager>().StartFinish();
	}

	protected static void InvokeUserCode_Interact(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Interact called on client.");
			return;
		}
		((Door)obj).UserCode_Interact();
	}

	static Door()
	{
		RemoteCallHelper.RegisterCommandDelegate(typeof(global::Door), "Interact", new CmdDelegate(global::Door.InvokeUserCode_Interact), false);
	}
}
