/*
 * Maps each Character value to its sprite name; MenuManager uses these names as career keys for
 * every character except PLAYER, whose place is taken by the typed player name.
 */
using System;

using UnityEngine;

public class PlayableCharacters : MonoBehaviour 
{

	public enum Character
	{
		CURTIS,CYRUS,MARK,WARREN,MATTHEW,GRANT,JARED,PLAYER,
	}

	public static String GetHeroSpriteName(Character character)
	{
		switch (character) {
		case PlayableCharacters.Character.PLAYER:
			return "Player";			
		case PlayableCharacters.Character.CURTIS:	
			return "Curtis";
		case PlayableCharacters.Character.CYRUS:	
			return "Cyrus";
		case PlayableCharacters.Character.MARK:	
			return "Mark";
		case PlayableCharacters.Character.WARREN:	
			return "Warren";
		case PlayableCharacters.Character.MATTHEW:	
			return "Matthew";
		case PlayableCharacters.Character.GRANT:	
			return "Grant";
		case PlayableCharacters.Character.JARED:	
			return "Jared";
		default:
			break;
		}

		// A value with no case returns an empty string.
		return String.Empty;
	}
}
