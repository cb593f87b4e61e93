/*
 * Draws an overlay image with a feathered round hole on the tutorial canvas by passing normalized
 * values to its cutout material. Loading puts the overlay behind the canvas's other children and
 * sizes it to its anchors. It then places the hole marker and the overlay from the table and reads
 * the hole width and feather in rect units. Finally it converts everything into fractions of the
 * rect for the shader.
 */
using UnityEngine ;
using UnityEngine.UI ;
using EnhancedUI ;
using EnhancedUI.EnhancedScroller ;
using Lanretor.AssetLoader ;
using Bribedex ;
using System.Globalization ;

public class TutorialCircleCutoutAction : TutorialAction {

	Material cutoutMaterial ;
	public Image image ;

	public RectTransform childPositioner ;
	RectTransform rectTransform ;
	public string trackKey ;

	public float width = 80f ;
	public float feather = 20f ;

	public override void LoadTutorialActionData(TutorialActionData data) {
		base.LoadTutorialActionData(data) ;

		cutoutMaterial = image.material ;

		transform.SetParent( Singleton<TutorialManager>.Instance.Canvas.transform ) ;
		// The first sibling is drawn first, so the overlay sits behind the canvas's other UI.
		transform.SetAsFirstSibling() ;

		rectTransform = transform as RectTransform ;
		rectTransform.localScale = Vector3.one ;
		Vector3 rectPos = rectTransform.anchoredPosition3D ;
		rectPos.z = 0 ;
		rectTransform.anchoredPosition3D = rectPos ;
		// A zero size delta makes the rect span exactly its anchor area.
		rectTransform.sizeDelta = Vector2.zero ;

		// Position moves only the hole marker, in world space; WorldPosition below moves the
		// overlay itself.
		string posString = data.table.GetValueForKey("Position") ;
		if (posString != null && posString != string.Empty) {
			string[] posSplit = posString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 pos = new Vector3(x, y, z) ;
			childPositioner.position = pos ;
		}

		string worldPosString = data.table.GetValueForKey("WorldPosition") ;
		if (worldPosString != null && worldPosString != string.Empty) {
			string[] worldPosSplit = worldPosString.Split(',') ;
			
			float x ; float.TryParse(worldPosSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(worldPosSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(worldPosSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 pos = new Vector3(x, y, z) ;
			transform.position = pos ;
		}

		string widthString = data.table.GetValueForKey("Width") ;
		if (widthString != null && widthString != string.Empty) {
			float.TryParse(widthString, NumberStyles.Float, CultureInfo.InvariantCulture, out width) ;
		}

		string featherString = data.table.GetValueForKey("Feather") ;
		if (featherString != null && featherString != string.Empty) {
			float.TryParse(featherString, NumberStyles.Float, CultureInfo.InvariantCulture, out feather) ;
		}

		string trackString = data.table.GetValueForKey("TrackKey") ;
		if (trackString != null && trackString != string.Empty) {
			trackKey = trackString ;
		}

		// These run last so the material sees the final width, feather and marker placement.
		RecalculateCamera() ;
		RecalculatePosition() ;
	}

	public override void ExitTutorialAction() {
		Destroy(gameObject) ;
	}

	void RecalculateCamera() {
		float height = rectTransform.rect.height ;
		float width = rectTransform.rect.width ;
		
		// Aspect correction for the shader: a 1080 by 1920 rect gives 1920 / 1080 ≈ 1.78 on Y,
		// with X kept at 1.
		float scaleY = height / width ;									// Assumed that all x(s) are the same
		
		cutoutMaterial.SetFloat("_ScaleY", scaleY) ;
		cutoutMaterial.SetFloat("_ScaleX", 1) ;
	}
	
	public void RecalculatePosition() {
		Vector2 localPos = childPositioner.anchoredPosition ;
		
		// Dividing the marker's anchored offset by the rect size turns (540, 960) in a 1080 by
		// 1920 rect into (0.5, 0.5).
		float centerX = localPos.x / rectTransform.rect.width ;
		float centerY = localPos.y / rectTransform.rect.height ;
		
		cutoutMaterial.SetFloat("_CenterX", centerX) ;
		cutoutMaterial.SetFloat("_CenterY", centerY) ;
		
		// The hole and the feather are both fractions of the rect width; the defaults of 80 and 20
		// over 1080 give about 0.074 and 0.019.
		float holeWidth = width / rectTransform.rect.width ;
		cutoutMaterial.SetFloat("_HoleWidth", holeWidth) ;
		
		float featherWidth = feather / rectTransform.rect.width ;
		cutoutMaterial.SetFloat("_FeatherWidth", featherWidth) ;
	}

}
