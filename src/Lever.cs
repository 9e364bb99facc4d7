using System.Runtime.CompilerServices;
using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A toggle: the server flips state and clients raise onEnable or onDisable to match.
/// </summary>
public class Lever : NetworkBehaviour
{
	[SerializeField]
	private UnityEvent onDisable = new UnityEvent();

	[UnityEngine.SerializeField]
	private UnityEvent onEnable = new UnityEvent();

	/// <summary>
	/// Serialized, so the scene sets the starting value; the first interaction switches to its
	/// opposite.
	/// </summary>
	[SerializeField]
	private bool state;

	private bool canInteract;

	/// <summary>
	/// requiresAuthority is false so either player can flip the lever.
	/// </summary>
	[Command(requiresAuthority = false)]
	private void Interact()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		base.SendCommandInternal(typeof(global::Lever), "Interact", writer, 0, false);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	[ClientRpc]
	private void UpdateClients()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		SendRPCInternal(typeof(global::Lever), "UpdateClients", writer, 0, true);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	private void Update()
	{
		if (!this.canInteract)
		{
			return;
		}
		// Each press sends a command, so two quick presses flip state twice and end where they
		// began.
		if (Input.GetButtonDown("Fire1"))
		{
			this.Interact();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		this.canInteract = true;
	}

	/// <summary>
	/// Any collider leaving clears the flag, even while another is still inside.
	/// </summary>
	private void OnTriggerExit2D(Collider2D other)
	{
		this.canInteract = false;
	}

	private void MirrorProcessed()
	{
	}

	/// <summary>
	/// The flip happens only on the server; clients never get state itself, only the call that
	/// reads it.
	/// </summary>
	protected void UserCode_Interact()
	{
		this.state = !this.state;
		this.UpdateClients();
	}

	protected static void InvokeUserCode_Interact(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Interact called on client.");
			return;
		}
		((Lever)obj).UserCode_Interact();
	}

	/// <summary>
	/// Reads this instance's own state field, which is changed only in the server-side command.
	/// </summary>
	protected void UserCode_UpdateClients()
	{
		if (this.state)
		{
			this.onEnable.Invoke();
			return;
		}
		this.onDisable.Invoke();
	}

	protected static void InvokeUserCode_UpdateClients(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC UpdateClients called on server.");
			return;
		}
		((Lever)obj).UserCode_UpdateClients();
	}

	static Lever()
	{
		RemoteCallHelper.RegisterCommandDelegate(typeof(global::Lever), "Interact", new CmdDelegate(global::Lever.InvokeUserCode_Interact), false);
		RemoteCallHelper.RegisterRpcDelegate(typeof(global::Lever), "UpdateClients", new CmdDelegate(global::Lever.InvokeUserCode_UpdateClients));
	}
}
