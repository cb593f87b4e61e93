/*
 * Shows a sprite for a tutorial step. It caches its SpriteRenderer and asks the AssetLoader to
 * load the named bundle, assigning the named sprite in the load callback. Sort order and the world
 * transform values from the table follow, and exiting destroys the object.
 */
using UnityEngine ;
using Lanretor.AssetLoader ;
using System.Globalization ;

[RequireComponent(typeof(SpriteRenderer))]
public class TutorialSpriteAction : TutorialAction {

	public string bundleName ;
	public string assetName ;

	SpriteRenderer spriter ;

	/// <summary>
	/// Must have run before LoadTutorialActionData, which uses the cached renderer for SortOrder.
	/// </summary>
	public void Awake() {
		spriter = GetComponent<SpriteRenderer>() ;
	}

	/// <summary>
	/// The bundle name argument is ignored; the sprite is looked up by the assetName field current
	/// when the callback runs.
	/// </summary>
	public void DidLoadSprite(string bundlename) {

		if (assetName != null && assetName != string.Empty) {
			spriter.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(assetName, typeof(Sprite)) ;
		}
	}

	public override void LoadTutorialActionData(TutorialActionData data) {
		base.LoadTutorialActionData(data) ;

		bundleName = data.table.GetValueForKey("Bundlename") ;
		assetName = data.table.GetValueForKey("Assetname") ;

		// The load is requested only when both Bundlename and Assetname are non-empty; otherwise
		// the renderer keeps its current sprite.
		if (bundleName != null && bundleName != string.Empty && assetName != null && assetName != string.Empty) {
			AssetLoader.Instance.LoadAssetBundle(bundleName, DidLoadSprite) ;
		}

		
		string sortString = data.table.GetValueForKey("SortOrder") ;
		if (sortString != null && sortString != string.Empty) {
			// A value that fails to parse gives order 0.
			int sortOrder ; int.TryParse(sortString, out sortOrder) ;

			spriter.sortingOrder = sortOrder ;
		}

		string positionString = data.table.GetValueForKey("Position") ;
		if (positionString != null && positionString != string.Empty) {
			string[] posSplit = positionString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 euler = new Vector3(x, y, z) ;
			// The three numbers are used as a world position, not as angles.
			transform.position = euler ;
		}

		string rotationString = data.table.GetValueForKey("Rotation") ;
		if (rotationString != null && rotationString != string.Empty) {
			string[] posSplit = rotationString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 euler = new Vector3(x, y, z) ;
			// Rotation is read as Euler angles in degrees.
			transform.rotation = Quaternion.Euler(euler) ;
		}

		string scaleString = data.table.GetValueForKey("Scale") ;
		if (scaleString != null && scaleString != string.Empty) {
			string[] posSplit = scaleString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 scale = new Vector3(x, y, z) ;
			transform.localScale = scale ;
		}

	}

	public override void ExitTutorialAction() {
		Destroy(gameObject) ;
	}

}
