/*
 * Holds the door count that Door's trigger handlers raise and lower, and once the server calls
 * StartFinish, freezes time on every client and raises OnFinish.
 */
using System.Runtime.CompilerServices;
using Mirror;
using Mirror.RemoteCalls;
using UnityEngine;
using UnityEngine.Events;

public class LevelManager : NetworkBehaviour
{
	[UnityEngine.SerializeField]
	private UnityEvent OnFinish = new UnityEvent();

	public int playersAtDoor;

	private void Awake()
	{
		// Time.timeScale survives scene loads, so this undoes a freeze left by an earlier finish.
		Time.timeScale = 1f;
	}

	[ClientRpc]
	public void StartFinish()
	{
		global::Mirror.PooledNetworkWriter writer = global::Mirror.NetworkWriterPool.GetWriter();
		// The call has no arguments, so the pooled writer carries an empty payload and goes back
		// to the pool once sent.
		SendRPCInternal(typeof(global::LevelManager), "StartFinish", writer, 0, true);
		global::Mirror.NetworkWriterPool.Recycle(writer);
	}

	private void MirrorProcessed()
	{
	}

	protected void UserCode_StartFinish()
	{
		// Runs on each client when the call arrives; a time scale of zero stops FixedUpdate and
		// scaled time.
		Time.timeScale = 0f;
		this.OnFinish.Invoke();
	}

	protected static void InvokeUserCode_StartFinish(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC StartFinish called on server.");
			return;
		}
		((LevelManager)obj).UserCode_StartFinish();
	}

	static LevelManager()
	{
		RemoteCallHelper.RegisterRpcDelegate(typeof(global::LevelManager), "StartFinish", new CmdDelegate(global::LevelManager.InvokeUserCode_StartFinish));
	}
}
