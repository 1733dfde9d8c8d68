using System;
using Holoville.HOTween;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Hosts register under this name and clients search for it, so both sides must use the same
	/// string.
	/// </summary>
	private const string typeName = "UniqueGameName";
	public static string username = String.Empty;
	public GameObject playerPrefab;
	private HostData[] hostList;
	public static int playerCount = 0;
	private int spawnCount = 0;

	[RPC] void SendPlayerCount(int playerCount)
	{
		NetworkManager.playerCount = playerCount;
	}


	private void JoinServer(HostData hostData)
	{
		Network.Connect(hostData);
	}

	
	private void RefreshHostList()
	{
		MasterServer.RequestHostList(typeName);
	}

	private void OnMasterServerEvent(MasterServerEvent msEvent)
	{
		if (msEvent == MasterServerEvent.HostListReceived)
		{
			hostList = MasterServer.PollHostList();
		}
	}
	

	private void StartServer()
	{
		// Allows up to 4 connections on port 25000 and uses NAT punchthrough when there is no
		// public address.
		Network.InitializeServer(4, 25000, !Network.HavePublicAddress());
		MasterServer.RegisterHost(typeName, username);
	}
	/// <summary>
	/// The connect controls only appear while this instance is neither a server nor a client.
	/// </summary>
	private void OnGUI()
	{
		if (!Network.isClient && !Network.isServer)
		{
			username = GUI.TextArea(new Rect(10, 10, 200, 50), username, 200);
			if (GUI.Button(new Rect(100, 100, 250, 100), "Start Server"))
			{
				StartServer();
			}
			
			if (GUI.Button(new Rect(100, 250, 250, 100), "Refresh Hosts"))
			{
				RefreshHostList();
			}
			
			if (hostList != null)
			{
				for (int i = 0; i < hostList.Length; i++)
				{
					if (GUI.Button(new Rect(400, 100 + (110*i), 300, 100), hostList[i].gameName))
					{
						JoinServer(hostList[i]);
					}
				}
			}
		}
	}
	
	private void OnServerInitialized()
	{
		SpawnPlayer();
	}
	
	private void OnConnectedToServer()
	{
		//congratulations you have connected to the server.
		SpawnPlayer();
	}

	/// <summary>
	/// Only the server receives this. The new client is sent a spawn slot that no player has had,
	/// so it spawns at x = that slot even after others have left.
	/// </summary>
	private void OnPlayerConnected(NetworkPlayer player)
	{
		playerCount++;
		spawnCount++;
		networkView.RPC("SendPlayerCount", player, spawnCount);
	}

	private void OnPlayerDisconnected(NetworkPlayer player)
	{
		playerCount--;
		
		Debug.Log("Clean up after player " + player);
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
	}
	
	private void SpawnPlayer()
	{
		// Players are spaced 1 unit apart along x by their count, so two spawns with the same
		// count overlap.
		Network.Instantiate(playerPrefab, new Vector3(1f * playerCount, 0.15f, 0), Quaternion.identity, 0);
	}
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
