/*
 * Runs a race session across scene loads. The object survives level changes and opens the menu
 * after a short delay. When a track scene loads, it gathers checkpoints and start points and
 * spawns the AI opponents and the human racer in the pregame state. StartRace hands control over
 * and starts the clock; CheckForLast eliminates last-placed racers until Win or Lose. Both endings
 * fill the shared places list, which ResultsRoutine turns into a results board and, in career
 * mode, career points. Update draws the race HUD and, once results are shown, Space resets and
 * loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameController : MonoBehaviour 
{
	private MusicManager musicManager;
	
	/// <summary>
	/// Moves MENU to PREGAME (PrepareRace), then GAME (StartRace), then STAT (Win or Lose), then
	/// back to MENU or PREGAME when Space is pressed on the results.
	/// </summary>
	public enum GameState { MENU, PREGAME, GAME, STAT }
	public enum GameType { CAREER, FREEPLAY }
	
	/// <summary>
	/// Static, so the current phase and the settings below stay readable from any script and across
	/// scene loads.
	/// </summary>
	public static GameState state;	
	
	public GameObject playerPrefab;
	public GameObject itemPrefab;
	public GameObject explosionPrefab;
	
	private GameGUI gameGUI;
	private float timer = 0f;
	private PlayerController humanPlayer = null;
	public float currentLap = 1;
	
	/// <summary>
	/// Stays false until ResultsRoutine has placed every row; Update ignores Space before then.
	/// </summary>
	private bool resultsDone = false;
	public static string playerName = string.Empty;
	
	public static Career career;
	
	

	public static float musicVolume = 1f, effectsVolume = 1f;
	public static GameType gameType = GameType.FREEPLAY;

	/// <summary>
	/// Filled by PrepareRace and sorted by id; SpawnItems indexes it at random, so it must be
	/// non-empty before items spawn.
	/// </summary>
	public List<Checkpoint> checkpoints = new List<Checkpoint>();
	/// <summary>
	/// Filled in child order; the last entry is the human's spawn and every earlier entry is an
	/// AI's spawn.
	/// </summary>
	private List<Transform> startPoints = new List<Transform>();

	private List<PlayerController> players = new List<PlayerController>();
	
	/// <summary>
	/// The controller persists between scenes, so this destroys the last race's racers, checkpoints
	/// and start-point objects and empties every list; PrepareRace only appends, so without this
	/// the old entries would pile up.
	/// </summary>
	void Reset()
	{
		currentLap = 1;
		resultsDone = false;
		humanPlayer = null;
		timer = 0;
		counter = 0;
		foreach(PlayerController p in players)
		{ 
			Destroy(p.gameObject);
			
		}
		foreach(Checkpoint c in checkpoints)
		{
			Destroy(c.gameObject);
		}
		foreach(Transform t in startPoints)
		{
			Destroy(t.gameObject);	
		}
		
		players.Clear();
		checkpoints.Clear();
		startPoints.Clear();
		places.Clear();
	}
	
	private void Start()
	{
		// Needs an object tagged MusicManager in the first scene; FindWithTag returns null without
		// one, and the call would then throw.
		musicManager = GameObject.FindWithTag("MusicManager").GetComponent<MusicManager>();
		musicManager.Play(MusicManager.MusicType.MENU);
		
		if (PlayerPrefs.HasKey("effectVolume"))
			effectsVolume = PlayerPrefs.GetFloat("effectVolume");
		
		if (PlayerPrefs.HasKey("musicVolume"))
			musicVolume = PlayerPrefs.GetFloat("musicVolume");
		
		if(Application.platform != RuntimePlatform.WindowsEditor)
		{
			// The saved screenMode, clamped to this display's modes, indexes Screen.resolutions;
			// without both keys the first listed resolution is used in windowed mode.
			if (PlayerPrefs.HasKey("screenMode") && PlayerPrefs.HasKey("fullscreen"))
				Screen.SetResolution(Screen.resolutions[Mathf.Clamp(PlayerPrefs.GetInt("screenMode"), 0, Screen.resolutions.Length - 1)].width, Screen.resolutions[Mathf.Clamp(PlayerPrefs.GetInt("screenMode"), 0, Screen.resolutions.Length - 1)].height, PlayerPrefs.GetString("fullscreen") == "true");
			else
				Screen.SetResolution(Screen.resolutions[0].width, Screen.resolutions[0].height, false);
		}
			
		
		// Keeps this controller, its lists and its counters alive through every
		// Application.LoadLevel call.
		DontDestroyOnLoad(gameObject);
		state = GameState.MENU;
		Invoke("OpenMenu", 0.25f);
	}
	
	private void OpenMenu() 
	{ 
		Application.LoadLevel("Menu");
	}
	
	public void SpawnItems()
	{
		// Four items per call; the call happens once at race start and again on each NextLap.
		for (int i = 0; i < 4; i++)
		{
			// Random.Range with ints excludes the upper bound, so any checkpoint in the list can be
			// chosen.
			Vector3 pos = checkpoints[Random.Range(0, checkpoints.Count())].transform.position;
			// Height is fixed at 0.3 and each item is offset by up to 0.5 on x and z, so items
			// cluster around the chosen checkpoint.
			Vector3 newPos = new Vector3(pos.x, 0.3f, pos.z);
			Instantiate(itemPrefab, newPos + new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f)), Quaternion.identity);
		}
	}
	
	public void InitPlayer()
	{ 
		GameObject human = (GameObject)Instantiate(playerPrefab);
		human.name = "Human Player";
		// With five start points, the human takes index 4 and the opponents take 0 to 3.
		human.transform.position = startPoints[startPoints.Count-1].transform.position;
		human.transform.localRotation = startPoints[startPoints.Count-1].transform.rotation;
		human.GetComponent<PlayerController>().SetType(true);
	}
	
	private void InitOpponents()
	{
		// Opponent i gets start point i and character index i; for example, five start points give
		// four AIs with characters 0 to 3, their AI disabled until StartRace.
		for(int i = 0; i < startPoints.Count - 1; i++)
		{ 

			GameObject opponent = (GameObject)Instantiate(playerPrefab);
			opponent.name = "AI Player";
			opponent.transform.position = startPoints[i].transform.position;
			opponent.transform.localRotation = startPoints[i].transform.rotation;
			opponent.GetComponent<PlayerController>().SetType(false);
			opponent.GetComponent<AI>().enabled = false;
			opponent.GetComponent<PlayerController>().SetCharacter((PlayableCharacters.Character)i);
			// Only opponents are listed here; the human joins players in StartRace, so during
			// PREGAME the list holds AIs alone.
			players.Add(opponent.GetComponent<PlayerController>());
		}
	}
	
	private void OnLevelWasLoaded(int level)
	{
		// Build indices 0 and 1 are not treated as tracks; any other loaded scene stops the music
		// and sets up a race.
		if (level != 1 && level != 0)
		{
			musicManager.Stop();
			PrepareRace(); 
		}
	}
	
	public void NextLap() { currentLap++; SpawnItems(); }
	
	public void PrepareRace()
	{
		state = GameState.PREGAME; 
		humanPlayer = null;

		// Appends to the existing list, which is empty only if Reset ran after the previous race.
		foreach (GameObject c in GameObject.FindGameObjectsWithTag("Checkpoint"))
			checkpoints.Add(c.GetComponent<Checkpoint>());
		// Sorted by id, the order in which racers pass them, since the tag search returns any order.
		checkpoints = checkpoints.OrderBy(x => x.id).ToList();
		// Start points are the children of the single StartPoints-tagged object.
		GameObject startsPlace = GameObject.FindWithTag("StartPoints");
		foreach(Transform s in startsPlace.transform)
		{
			startPoints.Add(s);
		}

		InitOpponents();
		InitPlayer();
	}
	
	public void StartRace()
	{
		GameObject.FindWithTag("Player").GetComponent<PlayerController>().playerControllable = true;
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("Opponent"))
		{
			o.GetComponent<AI>().enabled = true;

		}
		
		humanPlayer = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		players.Add(humanPlayer);
		
		state = GameState.GAME; 
		// Stores the start time; Update subtracts it from Time.time to drive the clock.
		timer = Time.time;
		gameGUI = GameObject.FindWithTag("GUI").GetComponent<GameGUI>();
		SpawnItems();
	}
	
	/// <summary>
	/// Finds the racer with the highest GetCarPosition, keeping the first one on ties. The shared
	/// counter rises when the given racer is one lap ahead of that loser or is the loser. When the
	/// counter reaches players.Count - 1 during GAME, the loser is eliminated: with four racers,
	/// the third counted call triggers it.
	/// </summary>
	public void CheckForLast(PlayerController player)
	{
		int max = 0;
		PlayerController loser = null;
		foreach(PlayerController p in players)
		{
			if (p.GetCarPosition(players.ToArray()) > max)
			{
				max = p.GetCarPosition(players.ToArray());
				loser = p;
			}
		}
		
		if (player.currentLap-1 == loser.currentLap || loser == player || loser.Equals(player))
		{
			counter++;	
		}
		
		if (counter == players.Count - 1 && state == GameState.GAME)
		{
			counter = 0;
			gameGUI.eliminated.gameObject.SetActive(true);
			gameGUI.eliminated.gameObject.GetComponent<EliminatedLabel>().StartBlink(); 
			if (!loser.isPlayer)
			{
				places.Add(loser.spriteName);
				gameGUI.eliminated.text = loser.spriteName.ToUpper() + " WAS ELIMINATED";
				// Destroy takes effect at the end of the frame, so loser.transform is still
				// readable for the explosion position on the next line.
				Destroy(loser.gameObject);
				Instantiate(explosionPrefab, loser.transform.position, Quaternion.identity);
				players.Remove(loser);
			}
			else
			{
				gameGUI.eliminated.text = "YOU WERE ELIMINATED";
				Lose();
				return;
			}
			
		}
		
		// Ends the race when only the human remains or the human's lap reaches 8; the HUD shows
		// laps out of 7.
		if ((players.Count == 1 && humanPlayer == players[0]) || humanPlayer.currentLap == 8)
		{
			Win();
		}
		
	}
	
	/// <summary>
	/// Shared across CheckForLast calls; it is cleared after each elimination and by Reset.
	/// </summary>
	private int counter = 0;
	
	private void Win()
	{
		state = GameState.STAT;
		// places is filled worst-first, so the racers still racing go in from the last position up.
		players = players.OrderByDescending(x => x.GetCarPosition(players.ToArray())).ToList();
		foreach(PlayerController p in players)
		{
			if (!p.isPlayer)
			{
				places.Add(p.spriteName);
				p.GetComponent<AI>().enabled = false;

				Instantiate(explosionPrefab, p.transform.position, Quaternion.identity);
			}
		}
		
		// The human goes in last, which is the top place once ResultsRoutine reverses the list.
		places.Add(playerName);
		currentLap --;
		humanPlayer.currentLap = 7;
		gameGUI.eliminated.gameObject.SetActive(true);
		gameGUI.eliminated.text = "YOU'RE WINNER";
		gameGUI.eliminated.gameObject.GetComponent<EliminatedLabel>().StartBlink();
		humanPlayer.isPlayer = false;
		// The camera sits one unit above the mean of the start points; points at x 0 and x 4 give
		// x 2, and the camera then looks at the human.
		Vector3 centrum = Vector3.zero;
		GameObject startsPlace = GameObject.FindWithTag("StartPoints");
		foreach(Transform s in startsPlace.transform)
		{
			startPoints.Add(s);
			centrum += s.position;
		}
		centrum /= startsPlace.transform.childCount;
		
		GameObject.FindWithTag("MainCamera").transform.position = centrum + new Vector3(0,1,0);
		GameObject.FindWithTag("MainCamera").transform.LookAt(humanPlayer.transform);
		
		musicManager.Play(MusicManager.MusicType.STAT);
		
		StartCoroutine(ResultsRoutine());
	}
	
	private void Lose()
	{
		state = GameState.STAT;
		
		Debug.Log(players.Count);
		// Here the human goes in first, so they end up at the bottom of the reversed results.
		places.Add(playerName);
		players = players.OrderByDescending(x => x.GetCarPosition(players.ToArray())).ToList();
		for(int i = 0; i < players.Count; i++)
		{
			if (!players[i].isPlayer)
			{
				places.Add(players[i].spriteName);
				players[i].GetComponent<AI>().enabled = false;
				
			}
			
			players[i].Blink();
			Instantiate(explosionPrefab, players[i].transform.position, Quaternion.identity);
		}
		
		gameGUI.eliminated.gameObject.SetActive(true);
		gameGUI.eliminated.text = "YOU DIED";
		humanPlayer.isPlayer = false;
		Vector3 centrum = Vector3.zero;
		GameObject startsPlace = GameObject.FindWithTag("StartPoints");
		foreach(Transform s in startsPlace.transform)
		{
			startPoints.Add(s);
			centrum += s.position;
		}
		centrum /= startsPlace.transform.childCount;
		
		GameObject.FindWithTag("MainCamera").transform.position = centrum + new Vector3(0,1,0);
		GameObject.FindWithTag("MainCamera").transform.LookAt(humanPlayer.transform);
		
		// Zooms the main camera's field of view to 25 over 1.4 seconds while the results wait.
		HOTween.To(GameObject.FindWithTag("MainCamera").camera, 1.4f, new TweenParms().Prop("fieldOfView", 25));
		
		
		musicManager.Play(MusicManager.MusicType.STAT);

		StartCoroutine(ResultsRoutine());
	}
	
	private IEnumerator ResultsRoutine()
	{
		// Leaves the blinking status label up for 1.9 seconds before the board replaces it.
		yield return new WaitForSeconds(1.9f);
		gameGUI.eliminated.gameObject.SetActive(false);
		gameGUI.results.gameObject.SetActive(true);

		places.Reverse();
		
		if (gameType == GameType.CAREER)
		{
			// Temporarily worst-first again, so index i adds i*4 career points; with eight entries
			// the worst gets 0 and the best gets 28. The second reverse restores best-first order.
			places.Reverse();
			for(int i = 0; i < places.Count; i++)
			{
				career.players[places[i]] += i * 4;
			}
			places.Reverse();
		}
		
		
		// A strict less-than keeps the earlier, better-placed entry when career totals tie.
		int maxIndex = 0, maxPts = 0;
		
		for (int i = 0; i < places.Count; i++)
		{
			if (gameType == GameType.CAREER && maxPts < career.players[places[i]])
			{
				maxPts = career.players[places[i]];
				maxIndex = i;	
			}
			string points = gameType == GameType.CAREER ? career.players[places[i]] + "pts" : (i + 1).ToString();
			// Rows from the fourth on get a "^0" prefix; free play shows the rank number, career
			// mode shows the running total.
			places[i] = (i > 2 ? "^0" : string.Empty) + points + ". " + places[i];
			if (gameType == GameType.CAREER)
				places[i] += " (+" + (Mathf.Abs(i - 7) * 4) + "pts.)";
				
		}
		
		if (gameType == GameType.CAREER && career.currentPlays == career.maxPlays)
			places[maxIndex] += " - Winner!";

		for(int i = 0; i < places.Count; i++)
		{
			// Each row sits 0.34 units below the previous one and appears 0.25 seconds after it.
			GameObject newPlace = (GameObject)Instantiate(gameGUI.placePrefab, gameGUI.placePrefab.transform.position + new Vector3(0, -0.34f*i, 0), Quaternion.identity);
			newPlace.GetComponent<tk2dTextMesh>().text = places[i];
			yield return new WaitForSeconds(0.25f);
		}		
		
		resultsDone = true;
	}
	
	List<string> places = new List<string>();

	private bool pause = false;
	
	private void Update()
	{

		if (state == GameState.GAME)
		{
			// At timeScale 0, Time.time stops advancing, so pausing also freezes the race clock.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if (pause)
				{	
					Time.timeScale = 1;
				}
				else
				{
					Time.timeScale = 0;
				}
			
				pause = !pause;
				
			}
			
			float time = Time.time - timer;
			// For 75.456 seconds, this gives minutes "01", seconds "15" and hundredths "45", so
			// the text reads Time 01'15''45, 14 characters long.
			string minutes = ((int)time / 60 < 10 ? "0" : string.Empty) + ((int)time / 60).ToString();
			string seconds = ((int)(time % 60f) < 10 ? "0" : string.Empty) + ((int)(time % 60f)).ToString();
			string miliseconds = ((int)((time - (int)time) * 100f) < 10 ? "0" : string.Empty) + ((int)((time - (int)time) * 100) ).ToString();
			
			gameGUI.time.text = "Time " + minutes + "'" + seconds + "''" + miliseconds;
			if (gameGUI.time.text.Length < 13) { gameGUI.time.text = string.Empty;	}
			
			// The red value is sqrMagnitude/150*255 clamped to 150..255 and written in hex;
			// sqrMagnitude 75 gives 127.5, which clamps to 150, or "96". The number shown is the
			// squared speed, truncated.
			gameGUI.speed.text = "^C" + ((int)Mathf.Clamp((humanPlayer.gameObject.rigidbody.velocity.sqrMagnitude/150f)*255f,150f,255f)).ToString("X") + "0044FF" + ((int)(humanPlayer.gameObject.rigidbody.velocity.sqrMagnitude)).ToString() +" ^CFFFFFFFFkm/h";
			gameGUI.lap.text = "Lap " + humanPlayer.currentLap.ToString() + "/7";
			// The denominator is the current players count, which shrinks as racers are
			// eliminated.
			gameGUI.pos.text = "Pos " + humanPlayer.GetCarPosition(players.ToArray()).ToString() + "/" + players.Count.ToString();
			
			// Any item type other than the four listed leaves the icon in its previous state.
			if (humanPlayer.currentPlayerItem == Item.ItemType.BOMB)
			{
				gameGUI.itemIcon.gameObject.SetActive(true);
				gameGUI.itemIcon.SetSprite("bombItem");
				
			}
			else if (humanPlayer.currentPlayerItem == Item.ItemType.ROCKET)
			{
				gameGUI.itemIcon.gameObject.SetActive(true);
				gameGUI.itemIcon.SetSprite("rocketItem");
			}
			else if (humanPlayer.currentPlayerItem == Item.ItemType.MILK)
			{
				gameGUI.itemIcon.gameObject.SetActive(true);
				gameGUI.itemIcon.SetSprite("milkItem");
			}
			else if (humanPlayer.currentPlayerItem == Item.ItemType.NOITEM)
			{
				gameGUI.itemIcon.gameObject.SetActive(false);
			}

		}
		
		if (state == GameState.STAT && Input.GetKeyDown(KeyCode.Space) && resultsDone)
		{
			Reset();
			if (gameType == GameType.FREEPLAY )
			{
				Application.LoadLevel("Menu");
				state = GameState.MENU;	
			}
			else
			{
				// The next track is looked up by currentPlays after the increment, until maxPlays
				// is reached.
				if (career.currentPlays < career.maxPlays)
				{
					state = GameState.PREGAME;
					career.currentPlays++;
					Application.LoadLevel(MenuManager.GetTrackNameByNumber(career.currentPlays));
				}
				else
				{
					Application.LoadLevel("Menu");
					state = GameState.MENU;	
				}
			}
		}
	}
	
}
