using System.Runtime.CompilerServices;
using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A toggle: the server flips state and sends it to clients, which raise onEnable or onDisable to
/// match.
/// </summary>
public class Lever : NetworkBehaviour
{
	[SerializeField]
	private UnityEvent onDisable = new UnityEvent();

	[SerializeField]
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
	private void UpdateClients(bool state)
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		writer.WriteBool(state);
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

	/// <summary>
	/// Only this client's own player sets the flag, so a remote player in the trigger lets no
	/// press through here.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		PlayerController player = other.GetComponent<PlayerController>();
		if (player != null && player.isLocalPlayer)
		{
			this.canInteract = true;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		PlayerController player = other.GetComponent<PlayerController>();
		if (player != null && player.isLocalPlayer)
		{
			this.canInteract = false;
		}
	}

	private void MirrorProcessed()
	{
	}

	/// <summary>
	/// The flip happens only on the server, which sends the new state with the call.
	/// </summary>
	protected void UserCode_Interact()
	{
		this.state = !this.state;
		this.UpdateClients(this.state);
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
	/// Reads the state the server sent, as this client's own state field is never flipped.
	/// </summary>
	protected void UserCode_UpdateClients(bool state)
	{
		if (state)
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
		((Lever)obj).UserCode_UpdateClients(reader.ReadBool());
	}

	static Lever()
	{
		RemoteCallHelper.RegisterCommandDelegate(typeof(global::Lever), "Interact", new CmdDelegate(global::Lever.InvokeUserCode_Interact), false);
		RemoteCallHelper.RegisterRpcDelegate(typeof(global::Lever), "UpdateClients", new CmdDelegate(global::Lever.InvokeUserCode_UpdateClients));
	}
}
