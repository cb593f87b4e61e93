using UnityEngine;

/// <summary>
/// Stretches the pour stream to a length in world units; unitLength is the stream's length at
/// scale 1.
/// </summary>
public class LineFillRenderer : MonoBehaviour
{
	[SerializeField]
	private float unitLength = 1f;

	public void SetLength(float length) {
		Vector3 scale = transform.localScale;
		scale.y = length / unitLength;
		transform.localScale = scale;
	}
}
