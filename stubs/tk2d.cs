// Stand-in for 2D Toolkit (tk2d), the sprite and text renderer: components that only hold what they
// are given; the start prints the texts that are on screen.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1, 1, 1);
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string clip;

	public void Play(string name)
	{
		clip = name;
	}
}
