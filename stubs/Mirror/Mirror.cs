// Stand-in for the Mirror networking library, host mode only: server and client are this one
// process, so a command runs on the server's copy of the object and an RPC on the client's,
// which are the same object. Nothing goes over a network.
using System;
using System.Collections.Generic;
using Mirror.RemoteCalls;
using UnityEngine;

namespace Mirror
{
	public class NetworkBehaviour : MonoBehaviour
	{
		/// <summary>Set by the host on the player object of each client.</summary>
		public bool isLocalPlayer;

		public virtual void OnStartClient()
		{
		}

		public virtual void OnStopClient()
		{
		}

		protected void SendCommandInternal(Type invokeClass, string cmdName, PooledNetworkWriter writer, int channelId, bool requiresAuthority = true)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Command " + cmdName + " sent with no active client.");
				return;
			}
			// Unlike Mirror, which serializes the command, sends it over the connection and checks
			// authority, this stub ignores channelId and requiresAuthority. It calls the
			// registered delegate at once, with a null sender connection.
			RemoteCallHelper.Invoke(invokeClass, cmdName, true, this, writer);
		}

		protected void SendRPCInternal(Type invokeClass, string rpcName, PooledNetworkWriter writer, int channelId, bool includeOwner)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC " + rpcName + " sent with no active server.");
				return;
			}
			// includeOwner and channelId are ignored. The delegate runs at once on this same
			// object.
			RemoteCallHelper.Invoke(invokeClass, rpcName, false, this, writer);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
		public bool requiresAuthority = true;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute
	{
	}

	public class PooledNetworkWriter
	{
		internal readonly List<byte> bytes = new List<byte>();

		public void WriteBool(bool value)
		{
			bytes.Add(value ? (byte)1 : (byte)0);
		}
	}

	public static class NetworkWriterPool
	{
		private static readonly Stack<PooledNetworkWriter> pool = new Stack<PooledNetworkWriter>();

		public static PooledNetworkWriter GetWriter()
		{
			return pool.Count > 0 ? pool.Pop() : new PooledNetworkWriter();
		}

		public static void Recycle(PooledNetworkWriter writer)
		{
			writer.bytes.Clear();
			pool.Push(writer);
		}
	}

	public class NetworkReader
	{
		private readonly Queue<byte> bytes;

		internal NetworkReader(IEnumerable<byte> bytes)
		{
			this.bytes = new Queue<byte>(bytes);
		}

		public bool ReadBool()
		{
			return bytes.Dequeue() != 0;
		}
	}

	public class NetworkConnectionToClient
	{
	}

	public static class NetworkServer
	{
		public static bool active;
	}

	public static class NetworkClient
	{
		public static bool active;
	}

	public class NetworkAnimator : NetworkBehaviour
	{
		public Animator animator;

		public void SetAnimator(Animator animator)
		{
			this.animator = animator;
		}
	}
}

namespace Mirror.RemoteCalls
{
	public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection);

	/// <summary>The delegates of commands and RPCs, kept by class and name.</summary>
	public static class RemoteCallHelper
	{
		private static readonly Dictionary<(Type, string, bool), CmdDelegate> delegates = new Dictionary<(Type, string, bool), CmdDelegate>();

		public static void RegisterCommandDelegate(Type invokeClass, string cmdName, CmdDelegate func, bool requiresAuthority)
		{
			delegates[(invokeClass, cmdName, true)] = func;
		}

		public static void RegisterRpcDelegate(Type invokeClass, string rpcName, CmdDelegate func)
		{
			delegates[(invokeClass, rpcName, false)] = func;
		}

		internal static void Invoke(Type invokeClass, string name, bool command, NetworkBehaviour target, PooledNetworkWriter writer)
		{
			delegates[(invokeClass, name, command)](target, new NetworkReader(writer.bytes), null);
		}
	}
}
