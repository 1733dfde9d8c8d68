/*
 * Checks the Network scene: a server started from its GUI counts clients as they join and leave,
 * and a client joins a host that Refresh Hosts lists.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void ServerCountsPlayersAndClientJoinsListedHost()
	{
		Play.Boot("Network");
		// playerCount is static, so it is set to zero after each boot.
		NetworkManager.playerCount = 0;
		Assert.Contains("gui: text:  [Start Server] [Refresh Hosts]\n", Example.Show());
		Play.Run("type Bob\\bb");
		Assert.Contains("gui: \nsprites: player (0.0, 0.2, 0.0)\n", Play.Run("click Start Server"));
		Assert.Equal("Bob", NetworkManager.username);
		Play.Run("connect", "connect");
		Assert.Equal(2, NetworkManager.playerCount);
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Play.Run("disconnect");
		Assert.Equal(1, NetworkManager.playerCount);
		Assert.Contains("Clean up after player 2", log.ToString());
		// The count drops on each disconnect, yet the RPC goes to player 4, so player ids keep
		// rising.
		Play.Run("connect", "disconnect 1", "connect");
		Assert.Contains("RPC SendPlayerCount(4) to player 4", log.ToString());

		Play.Boot("Network");
		NetworkManager.playerCount = 0;
		Assert.Contains("[Refresh Hosts] [Alice]", Play.Run("host Alice", "click Refresh Hosts"));
		Assert.Contains("gui: \nsprites: player (0.0, 0.2, 0.0)\n", Play.Run("click Alice"));
		Assert.True(Network.isClient);
	}
}
