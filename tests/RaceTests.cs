/*
 * Checks races started from the menu: the grid and the start, pausing, item and crystal pickups,
 * lap and checkpoint rules, positions, eliminations, results and career points. Most tests begin
 * with Play.FreeplayRace, which boots the menu and starts City A past its pregame. They then
 * either hold keys while Example.Frames or Play.Until steps time, or move racers and set their
 * fields directly before stepping a few frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Holding W together with A is expected to take the human round laps faster than the
	/// opponents.
	/// </summary>
	private static readonly KeyCode[] lapKeys = { KeyCode.W, KeyCode.A };

	[Fact]
	public void StartRacePutsRacersOnTheGridThenStartsTheRace()
	{
		Play.Boot();
		// Choosing Freeplay and then Start Race loads City A, with the racers on the grid in the
		// pregame.
		string pregame = Play.Run("wait 0.2", "S", "Space", "S", "Space");
		Assert.Contains("== City A ==", pregame);
		Assert.Contains("sprites: crystal (-1.8, 0.0, 4.4), Curtis (4.8, 0.0, -0.4), Cyrus", pregame);
		Assert.Contains("Grant (4.1, 0.0, -2.4), Jared (3.9, 0.0, -2.7), Player (3.7, 0.0, -3.1)\nmusic: none", pregame);
		Assert.Equal(GameController.GameState.PREGAME, GameController.state);

		// After 3.5 s the pregame is over, the clock starts and four items are on the track.
		string race = Play.Run("wait 3.5");
		Assert.Equal(GameController.GameState.GAME, GameController.state);
		Assert.Contains("text: Time 00'00''", race);
		Assert.Contains("| Lap 1/7 | Pos 8/8\n", race);
		Assert.Contains("music: city at", race);
		Assert.DoesNotContain("Curtis (4.8, 0.0, -0.4)", race);
		Assert.Equal(4, Engine.objects.Count(o => o.GetComponent<Item>() != null));
	}

	[Fact]
	public void EscapePausesClockAndRacersAndResumes()
	{
		Play.FreeplayRace();
		string paused = Play.Run("hold W 1", "Escape");
		// While paused, another second of frames leaves the screen unchanged.
		Assert.Equal(paused, Play.Run("wait 1"));
		Assert.NotEqual(paused, Play.Run("Escape"));
	}

	[Fact]
	public void DrivingIntoAnItemShowsItsIconAndItFloatsAway()
	{
		Play.FreeplayRace();
		Example.Frames(2f);
		Item item = Engine.objects.Select(o => o.GetComponent<Item>()).First(i => i != null && i.GetComponent<Collider>().enabled);
		// Takes an item that can still be collected and puts it one unit ahead of the human, who
		// then drives into it.
		item.transform.position = Play.Human().transform.position + Play.Human().transform.forward;
		Example.Frames(1f, KeyCode.W);
		Assert.Equal(item.itemType, Play.Human().currentPlayerItem);
		Assert.Contains(item.GetComponent<tk2dSprite>().spriteName + " (0.0, 5.0, 0.0)", Example.Show());
		Assert.Equal(1f, item.transform.position.y);
		Assert.Equal(0f, item.GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void DrivingIntoTheCrystalMakesItRiseAndFade()
	{
		Play.FreeplayRace();
		GameObject crystal = GameObject.Find("Crystal");
		Example.Frames(4f, lapKeys);
		// Driving with W and A for 4 s reaches the crystal, which is expected to end 2 units up
		// and fully transparent.
		Assert.Equal(2f, crystal.transform.position.y);
		Assert.Equal(0f, crystal.GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void HumanWhoDoesNotDriveDiesAndIsListedLast()
	{
		Play.FreeplayRace();
		// Until steps 0.25 s at a time, for up to 15 s, and collects every screen until the last
		// place shows Memeslayer.
		string seen = Play.Until("8. Memeslayer", 15);
		Assert.Contains("Lap 1/7 | Pos 8/8 | YOU DIED", seen);
		Assert.Contains("| Results | 1. Curtis\n", seen);
		Assert.Contains("camera field of view 25", Example.Show());
		Assert.Contains("| Results | 1. Curtis | 2. Cyrus | 3. Mark | ^04. Warren | ^05. Matthew | ^06. Grant | ^07. Jared | ^08. Memeslayer\n", Example.Show());
		Assert.Contains("== Menu ==", Play.Run("wait 0.2", "Space"));
	}

	[Fact]
	public void HumanWhoLapsFasterEliminatesTheLastAndWins()
	{
		Play.FreeplayRace();
		string seen = Play.Until("^08.", 60, lapKeys);
		// The last racer is eliminated each lap, so on lap 2 seven racers remain, and Jared, the
		// first one out, ends eighth.
		Assert.Contains("Lap 2/7 | Pos 1/7 | JARED WAS ELIMINATED", seen);
		Assert.Contains("GRANT WAS ELIMINATED", seen);
		Assert.Contains("YOU'RE WINNER", seen);
		Assert.Contains("| Results | 1. Memeslayer | 2. Curtis | 3. Cyrus | ^04. Mark |", Example.Show());
		Assert.Contains("^08. Jared\n", Example.Show());
	}

	[Fact]
	public void CareerGoesOnTrackByTrackAndMarksTheWinnerOnTheLast()
	{
		Play.Boot();
		Play.Run("wait 0.2", "Space", "D", "S", "S", "Space");
		string[] tracks = { "City A", "Dirt A", "Desert A", "Ice A" };
		foreach (string track in tracks)
		{
			Assert.Equal(track, Application.loadedLevelName);
			Play.Until("^08.", 20);
			// The 112 points are four times the 28 gained on Ice A, and the Winner mark appears
			// only on the last track.
			Assert.Contains("| Results | " + (track == "Ice A" ? "112pts. Curtis (+28pts.) - Winner! |" : "") , Example.Show());
			Assert.Contains("^00pts. Memeslayer (+0pts.)\n", Example.Show());
			Play.Run("Space");
		}
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(112, GameController.career.players["Curtis"]);
	}

	[Fact]
	public void PositionCountsLapsThenCheckpointsThenDistanceToTheNext()
	{
		Play.FreeplayRace();
		PlayerController[] racers = GameObject.FindGameObjectsWithTag("Opponent").Take(3).Select(o => o.GetComponent<PlayerController>()).ToArray();
		racers[0].currentLap = 2;
		racers[1].checkpoint = racers[2].checkpoint = 5;
		Vector3 next = Play.Controller().checkpoints[6].transform.position;
		racers[1].transform.position = next + new Vector3(2, 0, 0);
		racers[2].transform.position = next + new Vector3(1, 0, 0);
		// Racers are ranked by lap, then by checkpoint, then by distance to the next checkpoint.
		// Racer 0 leads because it is on lap 2. Of the two racers on checkpoint 5, racer 2 is 1
		// unit from checkpoint 6 and racer 1 is 2 units away, so racer 2 is ahead, giving 1, 3, 2.
		Assert.Equal(new[] { 1, 3, 2 }, racers.Select(r => r.GetCarPosition(racers)));
	}

	[Fact]
	public void LapCountsOnlyWhenEveryCheckpointIsPassedInOrder()
	{
		Play.FreeplayRace();
		PlayerController human = Play.Human();
		// Checkpoint 2 comes before 1 here, which breaks the order, so reaching 0 again does not
		// finish the lap.
		foreach (int id in new[] { 0, 2, 1, 3, 4, 5, 6, 7, 0 })
		{
			human.transform.position = Play.Controller().checkpoints[id].transform.position;
			Example.Frames(0.05f);
			Assert.Equal(1, human.currentLap);
		}
		human.transform.position = Play.Controller().checkpoints[2].transform.position;
		Example.Frames(0.05f);
		foreach (int id in new[] { 3, 4, 5, 6, 7, 0 })
		{
			human.transform.position = Play.Controller().checkpoints[id].transform.position;
			Example.Frames(0.05f);
		}
		// Going on from checkpoint 2 through 7 and back to 0 completes the lap, and the new lap
		// brings four more items, eight in all.
		Assert.Equal(2, human.currentLap);
		Assert.Equal(2, Play.Controller().currentLap);
		Assert.Equal(8, Engine.objects.Count(o => o.GetComponent<Item>() != null));
	}

	[Fact]
	public void ItemsCanSpawnAtEveryCheckpoint()
	{
		Play.FreeplayRace();
		GameController controller = Play.Controller();
		// Fifty spawns are expected to put an item within 0.8 units of every checkpoint.
		for (int i = 0; i < 50; i++)
			controller.SpawnItems();
		Vector3[] items = Engine.objects.Where(o => o.GetComponent<Item>() != null).Select(o => o.transform.position).ToArray();
		foreach (Checkpoint c in controller.checkpoints)
			Assert.Contains(items, p => Vector3.Distance(p, c.transform.position) < 0.8f);
	}
}
