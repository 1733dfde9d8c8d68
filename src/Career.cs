using System.Collections.Generic;

/// <summary>
/// A career's standings: each racer's name with its points, and the races played of maxPlays.
/// </summary>
public class Career
{
	public Dictionary<string, int> players = new Dictionary<string, int>();
	public int currentPlays;
	public int maxPlays;
}
