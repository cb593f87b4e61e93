/*
 * Runs a drop area that accepts cleanable snacks and destroys them. Awake makes this the drop
 * area's delegate, and ShouldAllowDrop admits only objects with a Snack whose IsCleanable is true.
 * A drop destroys the object and reports a wasted snack when its category is "snacks". Selection
 * enlarges the bin and deselection bounces it.
 */
using UnityEngine;
using Lanretor.Touch;
using System.Collections.Generic;
using Lanretor.AssetLoader;

[RequireComponent (typeof(Lanretor.Touch.DropArea))]
public class TrashBin : MonoBehaviour, Lanretor.Touch.IDropDelegate, IFrameLoad
{
	[SerializeField]
	private SpriteRenderer trashBin;
	[SerializeField]
	private DropArea dropArea;
	[SerializeField]
	private JellyBouncer bouncer;
	[SerializeField]
	private GrillAssets grillAssets;

	void Awake()
	{
		this.dropArea.dropDelegate = this;
	}

	public void Load()
	{
		// Only venues above 3 swap in the grill's trash bin sprite and raise its sorting order;
		// earlier venues keep the existing sprite.
		if (PlayerSaveData.Instance.GetCurrentVenue () > 3) {
			this.trashBin.sprite = AssetLoader.Instance.ObjectForKey<Sprite> (this.grillAssets.GetTrashBinAsset ().trashBinAssetName, typeof(Sprite));
			this.trashBin.sortingOrder = 55;
		}
	}

	public void DisposeSnack(Draggable draggable)
	{
		if (draggable != null) {
			if (draggable.category == "snacks") {
				Bribedex.Singleton<GameManager>.Instance.SnackWasWasted ();
			}
			GameObject.Destroy (draggable.gameObject);
		}

	}
	public bool ShouldAllowDrop (Draggable draggable)
	{
		Snack s = draggable.GetComponent<Snack> ();
		if (s != null) {
			return s.IsCleanable ();
		}
		return false;
	}

	public void DidDrop (Draggable draggable)
	{
		this.DisposeSnack (draggable);
	}

	public void DidRemove(Draggable draggable)
	{

	}
	public void OnDropAreaSelect()
	{
		this.gameObject.transform.localScale = new Vector3 (1.05f, 1.05f,1.05f);
	}
	public void OnDropAreaDeselect()
	{
		this.bouncer.Bounce ();
	}

	/// <summary>
	/// Lists the bundle named by the grill's trash bin entry; Load reads the sprite name from the
	/// same entry.
	/// </summary>
	public List<string> AssetsToLoad ()
	{

		return new List<string> () { this.grillAssets.GetTrashBinAsset ().assetBundleName };
	}
}
