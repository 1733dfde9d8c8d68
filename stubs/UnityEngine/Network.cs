// UnityEngine stand-in (not Unity): the network in one process. The master server is a list in
// this process, and the other machines are played by the host (Engine.ConnectPlayer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RPC : Attribute
	{
	}

	public struct NetworkPlayer
	{
		private int index;

		public NetworkPlayer(int index) { this.index = index; }

		public override string ToString() { return index.ToString(); }
	}

	public class HostData
	{
		public string gameType, gameName;
	}

	public enum MasterServerEvent { HostListReceived }

	public static class Network
	{
		public static bool isServer, isClient;

		public static bool HavePublicAddress() { return false; }

		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			Engine.Broadcast("OnServerInitialized");
		}

		public static void Connect(HostData host)
		{
			isClient = true;
			Engine.Broadcast("OnConnectedToServer");
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}

		/// <summary>
		/// A remote player's buffered calls and objects live on its own machine, not in this process.
		/// </summary>
		public static void RemoveRPCs(NetworkPlayer player) { }
		public static void DestroyPlayerObjects(NetworkPlayer player) { }
	}

	public static class MasterServer
	{
		internal static List<HostData> hosts = new List<HostData>();
		private static HostData[] received = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName)
		{
			hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName });
		}

		public static void RequestHostList(string gameTypeName)
		{
			received = hosts.Where(h => h.gameType == gameTypeName).ToArray();
			Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList() { return received; }
	}

	/// <summary>
	/// An RPC to a remote player runs on its machine, which the host plays, so it is printed here.
	/// </summary>
	public class NetworkView : Behaviour
	{
		public void RPC(string name, NetworkPlayer target, params object[] args) { Console.WriteLine("RPC " + name + "(" + string.Join(", ", args) + ") to player " + target); }
	}
}
