// 2D Toolkit replacement (not 2D Toolkit): a sprite keeps its sprite name and colour, a text mesh
// its text and colour; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}
