/*
 * Fills a two-line summary box: one call sets the thumbnail sprite and both title and value pairs,
 * without formatting anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvalDescriptionBox : MonoBehaviour
{
	[SerializeField]
	private Image thumbnail;

	[SerializeField]
	private Text title1;

	[SerializeField]
	private Text value1;

	[SerializeField]
	private Text title2;

	[SerializeField]
	private Text value2;

	public void SetValues(Sprite sprite, string title1, string value1, string title2, string value2)
	{
		this.thumbnail.sprite = sprite; 
		this.title1.text = title1;
		this.value1.text = value1;
		this.title2.text = title2;
		this.value2.text = value2;
	}
}
