// Stand-in for the SpriteMask plug-in (renderer): keeps the mask's sprite, texture, size and
// inversion; nothing is masked or drawn.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
	public Sprite sprite;
	public Texture2D texture;
	public Vector2 size;
	public bool inverted;

	public void update() {}
	public void updateSprites() {}
}
