using UnityEngine;

/// <summary>
/// The race's HUD, eliminated label and results; after the pregame it starts the track's music and
/// the race.
/// </summary>
public class GameGUI : MonoBehaviour 
{
	public tk2dTextMesh eliminated;
	public tk2dTextMesh results;
	public GameObject placePrefab;
	public tk2dTextMesh time;
	public tk2dTextMesh speed;
	public tk2dTextMesh lap;
	public tk2dTextMesh pos;
	public tk2dSprite itemIcon;
	public float pregameTime = 3f;

	// Use this for initialization
	void Start () 
	{
		Invoke("StartRace", pregameTime);
	}

	private void StartRace()
	{
		GameObject.FindWithTag("MusicManager").GetComponent<MusicManager>().Play();
		GameObject.FindWithTag("GameController").GetComponent<GameController>().StartRace();
	}
}
