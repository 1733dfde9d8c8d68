using UnityEngine;

/// <summary>
/// A trigger on the track; racers pass the checkpoints in id order, and id 0 is the finish line.
/// </summary>
public class Checkpoint : MonoBehaviour 
{
	public int id;
}
