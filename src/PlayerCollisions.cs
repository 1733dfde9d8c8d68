/*
 * When this collider enters a trigger on an object named exactly "Crystal", the crystal is
 * unparented, then over 0.3 seconds it rises linearly to y = 2 while its sprite fades to
 * transparent white.
 */
using UnityEngine;
using Holoville.HOTween;

public class PlayerCollisions : MonoBehaviour 
{
	private void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.name == "Crystal")
		{
			collision.gameObject.transform.parent = null;
			TweenParms parms = new TweenParms().Prop("position", new Vector3(collision.gameObject.transform.position.x, 2f, collision.gameObject.transform.position.z)).Ease(EaseType.Linear);
			HOTween.To(collision.gameObject.transform, 0.3f, parms);
			parms = new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.Linear);
			HOTween.To(collision.gameObject.GetComponent<tk2dSprite>(), 0.3f, parms);
		}
	}
}
