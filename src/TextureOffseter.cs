/*
 * Scrolls a renderer's main texture by offsetVector units per second. Update does nothing until
 * Load has cached the renderer; Start calls Load.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TextureOffseter : MonoBehaviour {

	public Vector2 offsetVector = Vector2.zero;
	private Vector2 originalOffset = Vector2.zero;
	private Renderer myRenderer;
	private bool isLoaded = false;

	// Use this for initialization
	void Start () {
		Load ();
	}

	public void Load()
	{
		isLoaded = true;
		myRenderer = GetComponent<Renderer> ();
		originalOffset = myRenderer.material.mainTextureOffset;
	}

	// Update is called once per frame
	void Update () {

		if (isLoaded == false) {
			return;
		}

		var currentOffset = myRenderer.material.mainTextureOffset;
		// Scaling by deltaTime keeps the scroll speed independent of frame rate.
		currentOffset += offsetVector * Time.deltaTime;
		myRenderer.material.mainTextureOffset = currentOffset;
	}
}
