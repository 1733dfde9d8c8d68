/*
 * A pickup that picks a random type at start (rocket, bomb or milk), shows the matching sprite and
 * parents itself under FlyingObjects. Each frame it turns toward the main camera around the
 * vertical axis only. Disappear detaches it, lifts it one unit and fades the sprite's alpha to
 * zero.
 */
using UnityEngine;
using Holoville.HOTween;

public class Item : MonoBehaviour 
{
	public enum ItemType { ROCKET, BOMB, MILK, NOITEM }
	
	public ItemType itemType;
	private tk2dSprite itemSprite;
    
	// Use this for initialization
	void Start () 
	{
		itemSprite = GetComponent<tk2dSprite>();
			
		// The integer Random.Range excludes 3, so NOITEM is never chosen here.
		switch (Random.Range(0,3))
		{
			case 0:
				itemSprite.SetSprite("rocketItem");
				itemType = ItemType.ROCKET;
				break;
			case 1:
				itemSprite.SetSprite("bombItem");
				itemType = ItemType.BOMB;
				break;
				
			case 2:
				itemSprite.SetSprite("milkItem");
				itemType = ItemType.MILK;
				break;
				
			default: break;
		}
		transform.parent = GameObject.Find("FlyingObjects").transform;
		name = "Item(" + itemType + ")";
		
		HOTween.Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.LookAt(GameObject.FindWithTag("MainCamera").transform);
		// Keeps only the yaw from LookAt so the sprite stays upright.
		transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
		
	}
	
	public void Disappear()
	{
		transform.parent = null;
		
		HOTween.To(transform, 0.45f, new TweenParms().Prop("position", transform.position + new Vector3(0f, 1f, 0f)));
		
		HOTween.To(itemSprite, 0.3f, new TweenParms().Prop("color", new Color(itemSprite.color.r, itemSprite.color.g, itemSprite.color.b, 0)));
		
	}
}
