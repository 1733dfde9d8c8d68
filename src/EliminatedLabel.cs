using System.Collections;
using UnityEngine;

/// <summary>
/// Blinks its text mesh a few times, then leaves it shown.
/// </summary>
public class EliminatedLabel : MonoBehaviour 
{
	public void StartBlink()
	{
		StartCoroutine(BlinkRoutine());
	}

	private IEnumerator BlinkRoutine()
	{
		tk2dTextMesh label = GetComponent<tk2dTextMesh>();
		for (int i = 0; i < 6; i++)
		{
			label.color = new Color(1, 1, 1, i % 2);
			yield return new WaitForSeconds(0.15f);
		}
	}
}
