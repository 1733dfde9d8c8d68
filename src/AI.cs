using UnityEngine;

/// <summary>
/// While enabled, drives its racer towards the racer's next checkpoint, lap after lap.
/// </summary>
public class AI : MonoBehaviour 
{
	public float speed = 4f;
	private PlayerController player;
	private GameController gameController;

	// Use this for initialization
	void Start () 
	{
		player = GetComponent<PlayerController>();
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	// Update is called once per frame
	void Update () 
	{
		transform.LookAt(gameController.checkpoints[player.nextCheckpoint].transform);
		player.speed = speed;
	}
}
