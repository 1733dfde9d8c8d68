using UnityEngine;

/// <summary>
/// Has no behaviour; it only gives a map object a component.
/// </summary>
public class Map : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
