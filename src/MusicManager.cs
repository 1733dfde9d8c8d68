/*
 * Keeps one audio source playing a background clip chosen by music type, and survives scene loads
 * through DontDestroyOnLoad. Play() picks the type from the first two letters of the loaded scene
 * name, matching track names such as "City A" or "Dirt B". Update rescales the volume every frame
 * from GameController.musicVolume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
	public enum MusicType
	{
		DESERT,ICE,CITY,DIRT,MENU,STAT
	}

	public AudioClip desert;
	public AudioClip menu;
	public AudioClip dirt;
	public AudioClip snow;
	public AudioClip city;
	public AudioClip stat;
	public MusicType type;

	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Play()
	{
		if (Application.loadedLevelName.Substring(0,2) == "Ci")
			Play(MusicType.CITY);
		else if (Application.loadedLevelName.Substring(0,2) == "De")
			Play(MusicType.DESERT);
		else if (Application.loadedLevelName.Substring(0,2) == "Ic")
			Play(MusicType.ICE);
		else if (Application.loadedLevelName.Substring(0,2) == "Di")
			Play(MusicType.DIRT);
		else if (Application.loadedLevelName.Substring(0,2) == "Me")
			Play(MusicType.MENU);
	}
	
	public void Stop()
	{
		audio.Stop();
	}

	public void Play(MusicType type)
	{
		this.type = type;

		switch (type) {
		case MusicType.DESERT:
			audio.clip = desert;
			break;
		case MusicType.ICE:
			audio.clip = snow;
			break;
		case MusicType.CITY:
			audio.clip = city;
			break;
		case MusicType.DIRT:
			audio.clip = dirt;
			break;
		case MusicType.MENU:
			audio.clip = menu;
			break;
		case MusicType.STAT:
			audio.clip = stat;
			break;
		default:
			break;
		}

		// Assigning a clip and calling Play starts it from the beginning, even when the same type
		// was already playing.
		audio.Play();
	}
	
	// Update is called once per frame
	void Update () 
	{
		audio.volume = 0.75f * GameController.musicVolume;
	}
}
