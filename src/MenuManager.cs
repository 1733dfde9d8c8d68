/*
 * Drives a keyboard-only menu with four screens (main, career setup, freeplay setup and options),
 * redrawn every frame into the text meshes in optionMeshes. Each frame, Update writes every row's
 * text, wraps the selected row in "> <" markers, then reads key presses to change a value, move
 * the selection or switch menuState. The options screen writes volumes and display settings to
 * PlayerPrefs, which Start reads back. The two setup screens fill GameController's static fields
 * and load a track scene named by GetTrackNameByNumber.
 */
using System;
using System.Text;

using UnityEngine;

public class MenuManager : MonoBehaviour 
{
	private enum MenuState
	{
		MAIN,CAREERSELECT,FREEPLAYSELECT,OPTIONS
	}

	/// <summary>
	/// Index into Screen.resolutions; being static, the chosen mode survives scene loads, and it
	/// reaches the screen only when Apply is chosen.
	/// </summary>
	public static int currentResolution = 0;
	private MenuState menuState;
	public tk2dTextMesh[] optionMeshes;
	/// <summary>
	/// Shared by all four screens and kept on most state changes, so entering Options from main row
	/// 2 starts on the resolution row.
	/// </summary>
	private int selectedOption;
	private bool fullscreen;
	/// <summary>
	/// Freeplay track number, kept in 1..16; only 1..6 can be started.
	/// </summary>
	private int tracks = 1;
	private string playerName = "Memeslayer";
	/// <summary>
	/// True while the name row takes typed text; it also blocks W/S selection moves so those
	/// letters can be typed.
	/// </summary>
	private bool playerNameEditable;
	/// <summary>
	/// True picks a 4-race career, false a 6-race one.
	/// </summary>
	private bool careerType;
	/// <summary>
	/// Set when name editing begins so the next frame returns early before any text is read.
	/// </summary>
	private bool firstFrameProcessingInput = true;


	/// <summary>
	/// Builds a scene name from a 1-based track number: number % 4 picks the terrain (1 City, 2
	/// Dirt, 3 Desert, 0 Ice) and (number - 1) / 4 picks the letter, A for 0 and any value without
	/// its own case. For example, 6 gives "Dirt " + "B" = "Dirt B", and 16 gives "Ice D".
	/// </summary>
	public static string GetTrackNameByNumber(int number)
	{
		String str = String.Empty;

		switch (number % 4) {
		case 1:
			str += "City ";
			break;
		case 2:
			str += "Dirt ";
			break;
		case 3:
			str += "Desert ";
			break;
		case 0:
			str += "Ice ";
			break;
		default:
			break;
		}
		
		switch ((number - 1) / 4) {
		case 1:
			str += "B";
			break;
		case 2:
			str += "C";
			break;
		case 3:
			str += "D";
			break;
		default:
			str += "A";
			break;
		}

		return str;
	}

	// Use this for initialization
	void Start () 
	{
		// The saved index is clamped to this display's mode count, since the list can be shorter
		// than when it was saved.
		if (PlayerPrefs.HasKey("screenMode"))
			currentResolution = Mathf.Clamp(PlayerPrefs.GetInt("screenMode"), 0, Screen.resolutions.Length - 1);
		// Stored as the string "true" or "false"; any other value reads as windowed.
		if (PlayerPrefs.HasKey("fullscreen"))
			fullscreen = (PlayerPrefs.GetString("fullscreen") == "true");
		// Only swaps the clip on the existing MusicManager, which is kept across scene loads.
		GameObject.FindWithTag("MusicManager").GetComponent<MusicManager>().Play(MusicManager.MusicType.MENU);
	}

	// Update is called once per frame
	void Update () 
	{
		if (menuState == MenuState.MAIN) 
		{
			// Every row is rewritten before the selected one gets its markers, so markers from an
			// earlier frame or screen are cleared.
			optionMeshes[0].text = "Career Mode";
			optionMeshes[1].text = "Freeplay";
			optionMeshes[2].text = "Options";
			optionMeshes[3].text = "Exit";
			// Main has four rows; the fifth mesh is blanked because the options screen uses it.
			optionMeshes[4].text = String.Empty;

			switch (selectedOption) {
			case 0:
				optionMeshes[0].text = "> Career Mode <";
				break;
			case 1:
				optionMeshes[1].text = "> Freeplay <";
				break;
			case 2:
				optionMeshes[2].text = "> Options <";
				break;
			case 3:
				optionMeshes[3].text = "> Exit <";
				break;
			default:
				break;
			}

			if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
				selectedOption = Mathf.Clamp(selectedOption - 1,0, 3);
			if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
				selectedOption = Mathf.Clamp(selectedOption + 1,0, 3);

			// The new screen is handled from the next frame, and GetKeyDown is true for one frame
			// only, so the same press does not also activate a row there.
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				switch (selectedOption) 
				{
				case 0:
					menuState = MenuState.CAREERSELECT;
					break;
				case 1:
					menuState = MenuState.FREEPLAYSELECT;
					break;
				case 2:
					menuState = MenuState.OPTIONS;
					break;
				case 3:
					Application.Quit();
					break;
				default:
					break;
				}
			}
		}
		else if (menuState == MenuState.OPTIONS)
		{
			// Volumes are 0..1 floats shown as whole percentages; for example, 0.456 shows 45.
			optionMeshes[0].text = "Music Volume: " + (int)(GameController.musicVolume * 100);
			optionMeshes[1].text = "Effect Volume: " + (int)(GameController.effectsVolume * 100);
			// currentResolution indexes Screen.resolutions; a saved index from a display with more
			// modes is clamped to this display's modes when it is loaded.
			optionMeshes[2].text = "Resolution: " + Screen.resolutions[currentResolution].width + "x" + Screen.resolutions[currentResolution].height;
			// Fullscreen (row 3) is drawn in mesh 4 and Apply (row 4) in mesh 3, so selection
			// index and mesh index differ for these two rows.
			optionMeshes[4].text = "Fullscreen: " + (fullscreen ? "yes" : "no");
			optionMeshes[3].text = "Apply";

			switch (selectedOption) {
			case 0:
				optionMeshes[0].text = "> " + optionMeshes[0].text + " <";

				// GetKey rather than GetKeyDown: while held, the volume moves 0.001 per frame, so
				// at 60 fps a full 0 to 1 sweep takes about 17 seconds.
				if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
					GameController.musicVolume = Mathf.Clamp(GameController.musicVolume - 0.001f, 0, 1);
				else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
					GameController.musicVolume = Mathf.Clamp(GameController.musicVolume + 0.001f, 0, 1);

				// Saved every frame this row is selected, whether or not it changed.
				PlayerPrefs.SetFloat("musicVolume", GameController.musicVolume);
				break;
			case 1:
				optionMeshes[1].text = "> " + optionMeshes[1].text + " <";
				
				if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
					GameController.effectsVolume = Mathf.Clamp(GameController.effectsVolume - 0.001f, 0, 1);
				else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
					GameController.effectsVolume = Mathf.Clamp(GameController.effectsVolume + 0.001f, 0, 1);
				
				PlayerPrefs.SetFloat("effectVolume", GameController.effectsVolume);
				break;
			case 2:
				optionMeshes[2].text = "> " + optionMeshes[2].text + " <";
				// Only the index changes here; the screen mode is not set until Apply.
				if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
					currentResolution = Mathf.Clamp(currentResolution - 1,0,Screen.resolutions.Length - 1);
				if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
					currentResolution = Mathf.Clamp(currentResolution + 1,0,Screen.resolutions.Length - 1);
				break;
			case 3:
				optionMeshes[4].text = "> " + optionMeshes[4].text + " <";

				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
				{
					fullscreen = !fullscreen;
				}
				break;
			case 4:
				optionMeshes[3].text = "> " + optionMeshes[3].text + " <";
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) 
				{
					menuState = MenuState.MAIN;
					// Apply is the only place the resolution and fullscreen choice reach the
					// screen and PlayerPrefs; it also returns to main with row 0 selected.
					Screen.SetResolution(Screen.resolutions[currentResolution].width, Screen.resolutions[currentResolution].height, fullscreen);
					PlayerPrefs.SetInt("screenMode", currentResolution);
					PlayerPrefs.SetString("fullscreen", (fullscreen ? "true" : "false"));
					selectedOption = 0;
				}
				break;
			default:
				break;
			}

			if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
				selectedOption = Mathf.Clamp(selectedOption - 1,0, 4);
			if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
				selectedOption = Mathf.Clamp(selectedOption + 1,0, 4);
		}
		else if (menuState == MenuState.CAREERSELECT)
		{
			optionMeshes[0].text = "Career Type: " + (careerType ? "4" : "6");
			optionMeshes[1].text = "Player Name: " + playerName;
			optionMeshes[2].text = "Start Career";
			optionMeshes[3].text = "Back";
			optionMeshes[4].text = String.Empty;


			switch (selectedOption) {
			case 0:
				optionMeshes[0].text = "> " + optionMeshes[0].text + " <";
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
				{
					careerType = !careerType;
				}
				break;
			case 1:
					// Space or Return always takes the first branch below, so either key ends
					// editing instead of being typed, and a space cannot enter the name.
					if (playerNameEditable)
						optionMeshes[1].text = "^6> ^2" + optionMeshes[1].text + " ^6<";
					else
						optionMeshes[1].text = "> " + optionMeshes[1].text + " <";

					if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
					{
						// The flag is armed only when editing turns on, so the frame after that
						// returns early from Update.
						if (!playerNameEditable)
							firstFrameProcessingInput = true;

						playerNameEditable = !playerNameEditable;
					}
					else if (playerNameEditable)
					{
						// This return also skips the W/S handling at the end of Update for that
						// frame.
						if (firstFrameProcessingInput)
						{
							firstFrameProcessingInput = false;
							return;	
						}

						// inputString holds the characters typed this frame, so several can arrive
						// at once and are handled in order.
						String str = Input.inputString;
						for (int i = 0; i < str.Length; ++i)
						{
							char c = str[i];

							// Backspace removes the last character and does nothing on an empty
							// name.
							if (c == "\b"[0])
							{
								if (playerName.Length != 0)
									playerName = playerName.Substring(0, playerName.Length - 1);
							}						
							else if (c == "\n"[0] || c == "\r"[0])
							{
								playerNameEditable = false;
							}
							else if (playerName.Length < 13)
							{
								// Characters past the thirteenth are dropped, so a name holds at
								// most 13.
								playerName += c;
							}
						}
					}
				break;
			case 2:

				optionMeshes[2].text = "> Start Career <";

				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					GameController.playerName = playerName;
					menuState = MenuState.MAIN;
					GameController.gameType = GameController.GameType.CAREER;

					// A fresh Career replaces any earlier one; currentPlays is incremented before
					// the first load, and that count picks the scene through GetTrackNameByNumber.
					GameController.career = new Career();
					GameController.career.currentPlays++;
					GameController.career.maxPlays = (careerType ? 4 : 6);

					// Every character except PLAYER is added under its sprite name with 0; the
					// typed name is then added in place of PLAYER.
					foreach (PlayableCharacters.Character c in Enum.GetValues(typeof(PlayableCharacters.Character)))
					{
						if (c != PlayableCharacters.Character.PLAYER)
							GameController.career.players.Add(PlayableCharacters.GetHeroSpriteName(c), 0);
					}
					GameController.career.players.Add(GameController.playerName, 0);


					Application.LoadLevel(GetTrackNameByNumber(GameController.career.currentPlays));
				}
				break;
			case 3:
				optionMeshes[3].text = "> Back <";
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					menuState = MenuState.MAIN;
				}
				break;
			default:
				break;
			}

			if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
			{
				// Moves are ignored while editing so W and S can be typed into the name.
				if (!playerNameEditable)
					selectedOption = Mathf.Clamp(selectedOption - 1,0, 3);
			}
			if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
			{
				if (!playerNameEditable)
					selectedOption = Mathf.Clamp(selectedOption + 1,0, 3);
			}
		}
		else if (menuState == MenuState.FREEPLAYSELECT)
		{
			optionMeshes[0].text = "Track: " + GetTrackNameByNumber(tracks);
			optionMeshes[1].text = "Player Name: " + playerName;
			optionMeshes[2].text = "Start Race";
			optionMeshes[3].text = "Back";
			optionMeshes[4].text = String.Empty;


			switch (selectedOption) {
			case 0:
				optionMeshes[0].text = "> " + optionMeshes[0].text + " <";
				// Tracks above 6 are drawn grey, and Start Race refuses them; the colour is only
				// updated while this row is selected.
				if (tracks > 6)
					optionMeshes[0].color = Color.grey;
				else 
					optionMeshes[0].color = Color.white;
				// Left and right step one track with no wrap; for example, D on 16 stays 16.
				if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
					tracks = Mathf.Clamp(tracks - 1, 1, 16);
				else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
					tracks = Mathf.Clamp(tracks + 1, 1, 16);
				break;
			case 1:
				if (playerNameEditable)
					optionMeshes[1].text = "^6> ^2" + optionMeshes[1].text + " ^6<";
				else
					optionMeshes[1].text = "> " + optionMeshes[1].text + " <";

				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					if (!playerNameEditable)
						firstFrameProcessingInput = true;
					
					playerNameEditable = !playerNameEditable;
				}
				else if (playerNameEditable)
				{
					if (firstFrameProcessingInput)
					{
						firstFrameProcessingInput = false;
						return;	
					}

					// Same editing rules as the career screen: backspace, line ends and the
					// 13-character limit.
					String str = Input.inputString;
					for (int i = 0; i < str.Length; ++i)
					{
						char c = str[i];

						if (c == "\b"[0])
						{
							if (playerName.Length != 0)
								playerName = playerName.Substring(0, playerName.Length - 1);
						}						
						else if (c == "\n"[0] || c == "\r"[0])
						{
							playerNameEditable = false;
						}
						else if (playerName.Length < 13)
						{
							playerName += c;
						}
					}
				}
				break;
			case 2:
				optionMeshes[2].text = "> Start Race <";

				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					// Tracks 7 to 16 can be chosen, but pressing start on them does nothing.
					if (tracks <= 6)
					{
						GameController.playerName = playerName;
						Application.LoadLevel(GetTrackNameByNumber(tracks));
						GameController.gameType = GameController.GameType.FREEPLAY;
					}
				}
				break;
			case 3:
				optionMeshes[3].text = "> Back <";
				if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
				{
					menuState = MenuState.MAIN;
				}
				break;
			default:
				break;
			}

			if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
			{
				if (!playerNameEditable)
					selectedOption = Mathf.Clamp(selectedOption - 1,0, 3);
			}
			if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
			{
				if (!playerNameEditable)
					selectedOption = Mathf.Clamp(selectedOption + 1,0, 3);
			}
		}
	}
}
