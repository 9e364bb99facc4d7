using System.Runtime.CompilerServices;
using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A breakable object: a player in its trigger can press Fire1 on its own client to ask the server
/// to break it, after which every client marks it used and stops reacting.
/// </summary>
public class Destructables : NetworkBehaviour
{
	[UnityEngine.SerializeField]
	private UnityEvent onEnter = new UnityEvent();

	[UnityEngine.SerializeField]
	private UnityEvent onExit = new UnityEvent();

	[UnityEngine.SerializeField]
	private UnityEvent onInteract = new UnityEvent();

	private bool hasBeenUsed;

	private bool canInteract;

	/// <summary>
	/// requiresAuthority is false so either player, not just the object's owner, can send this
	/// command.
	/// </summary>
	[Command(requiresAuthority = false)]
	private void Interact()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		base.SendCommandInternal(typeof(global::Destructables), "Interact", writer, 0, false);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	[ClientRpc]
	private void UpdateClients()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		SendRPCInternal(typeof(global::Destructables), "UpdateClients", writer, 0, true);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	private void MirrorProcessed()
	{
	}

	private void Update()
	{
		// Once used, input is ignored, so a second press can't send another command from this
		// client.
		if (this.hasBeenUsed || !this.canInteract)
		{
			return;
		}
		if (Input.GetButtonDown("Fire1"))
		{
			this.Interact();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (this.hasBeenUsed)
		{
			return;
		}
		// Only this client's own player sets the flag, so a remote player in the trigger lets no
		// press through here.
		PlayerController player = other.GetComponent<PlayerController>();
		if (player != null && player.isLocalPlayer)
		{
			this.canInteract = true;
		}
		this.onEnter.Invoke();
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (this.hasBeenUsed)
		{
			return;
		}
		PlayerController player = other.GetComponent<PlayerController>();
		if (player != null && player.isLocalPlayer)
		{
			this.canInteract = false;
		}
		this.onExit.Invoke();
	}

	/// <summary>
	/// Runs on the server. A second command, sent before the first one's call reached its client,
	/// finds the collider disabled and does nothing. It tells clients first, then disables the
	/// collider so no further trigger enter or exit events fire on the server.
	/// </summary>
	protected void UserCode_Interact()
	{
		Collider2D component = base.GetComponent<Collider2D>();
		if (!component.enabled)
		{
			return;
		}
		this.UpdateClients();
		component.enabled = false;
	}

	protected static void InvokeUserCode_Interact(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Interact called on client.");
			return;
		}
		((Destructables)obj).UserCode_Interact();
	}

	/// <summary>
	/// Runs on each client. hasBeenUsed is set here, not in the command, so every client's Update
	/// and trigger handlers stop together. onExit is raised by hand because the trigger handlers
	/// ignore the exit from now on, which would leave any enter-time feedback as it was.
	/// </summary>
	protected void UserCode_UpdateClients()
	{
		this.hasBeenUsed = true;
		this.onInteract.Invoke();
		this.onExit.Invoke();
	}

	protected static void InvokeUserCode_UpdateClients(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC UpdateClients called on server.");
			return;
		}
		((Destructables)obj).UserCode_UpdateClients();
	}

	static Destructables()
	{
		RemoteCallHelper.RegisterCommandDelegate(typeof(global::Destructables), "Interact", new CmdDelegate(global::Destructables.InvokeUserCode_Interact), false);
		RemoteCallHelper.RegisterRpcDelegate(typeof(global::Destructables), "UpdateClients", new CmdDelegate(global::Destructables.InvokeUserCode_UpdateClients));
	}
}
