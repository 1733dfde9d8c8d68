using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// A racer: the human drives it with the keys, an opponent's AI otherwise. Counts checkpoints and
/// laps, and reports each lap to the GameController.
/// </summary>
public class PlayerController : MonoBehaviour 
{
	public bool isPlayer;
	public bool playerControllable;
	public int currentLap = 1;
	public PlayableCharacters.Character character;
	public string spriteName;
	public Item.ItemType currentPlayerItem = Item.ItemType.NOITEM;
	
	public float speed;
	public float maxSpeed = 6f;
	public float acceleration = 4f;
	/// <summary>
	/// Degrees turned per unit driven, so the turning circle is the same at any speed.
	/// </summary>
	public float turnSpeed = 12f;
	/// <summary>
	/// Id of the last checkpoint passed; the grid is behind checkpoint 0, which counts as passed.
	/// </summary>
	public int checkpoint;

	private GameController gameController;

	public int nextCheckpoint { get { return (checkpoint + 1) % gameController.checkpoints.Count; } }

	// Use this for initialization
	void Start () 
	{
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	/// <summary>
	/// The human is tagged Player and its AI stays off; an opponent is tagged Opponent.
	/// </summary>
	public void SetType(bool player)
	{
		isPlayer = player;
		gameObject.tag = player ? "Player" : "Opponent";
		if (player)
		{
			GetComponent<AI>().enabled = false;
			SetCharacter(PlayableCharacters.Character.PLAYER);
		}
	}

	public void SetCharacter(PlayableCharacters.Character character)
	{
		this.character = character;
		spriteName = PlayableCharacters.GetHeroSpriteName(character);
		GetComponent<tk2dSprite>().SetSprite(spriteName);
	}

	// Update is called once per frame
	void Update () 
	{
		float throttle = 0, steer = 0;
		if (playerControllable && isPlayer)
		{
			throttle = Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
			steer = Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
		}
		// The AI sets speed and heading itself; a racer that nothing drives coasts to a stop.
		if (!GetComponent<AI>().enabled)
			speed = Mathf.MoveTowards(speed, throttle * maxSpeed, acceleration * Time.deltaTime);
		transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + steer * turnSpeed * speed * Time.deltaTime, 0));
		GetComponent<Rigidbody>().velocity = transform.forward * speed;
	}

	private float Axis(KeyCode key, KeyCode arrow)
	{
		return Input.GetKey(key) || Input.GetKey(arrow) ? 1 : 0;
	}

	/// <summary>
	/// Checkpoints count only in id order; reaching checkpoint 0 after the last one completes a lap.
	/// A taken item's trigger is switched off, so it can't be taken again.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Checkpoint c = other.GetComponent<Checkpoint>();
		if (c != null && c.id == nextCheckpoint && GameController.state == GameController.GameState.GAME)
		{
			checkpoint = c.id;
			if (checkpoint == 0)
			{
				currentLap++;
				if (isPlayer)
					gameController.NextLap();
				gameController.CheckForLast(this);
			}
		}

		Item item = other.GetComponent<Item>();
		if (item != null)
		{
			other.enabled = false;
			currentPlayerItem = item.itemType;
			item.Disappear();
		}
	}

	/// <summary>
	/// 1 + the racers ahead: more laps, then a later checkpoint, then nearer the next one.
	/// </summary>
	public int GetCarPosition(PlayerController[] racers)
	{
		return 1 + racers.Count(r => r.currentLap > currentLap || r.currentLap == currentLap && (r.checkpoint > checkpoint || r.checkpoint == checkpoint && r.DistanceToNext() < DistanceToNext()));
	}

	private float DistanceToNext()
	{
		return Vector3.Distance(transform.position, gameController.checkpoints[nextCheckpoint].transform.position);
	}

	public void Blink()
	{
		StartCoroutine(BlinkRoutine());
	}

	private IEnumerator BlinkRoutine()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		for (int i = 0; i < 8; i++)
		{
			sprite.color = new Color(1, 1, 1, i % 2);
			yield return new WaitForSeconds(0.15f);
		}
	}
}
