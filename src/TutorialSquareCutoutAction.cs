/*
 * Draws an overlay image with a feathered rectangular hole on the tutorial canvas. The hole's
 * corners are two marker RectTransforms, bottomLeft and topRight. The table places them either
 * through anchors and anchored offsets or at world positions. RecalculatePosition then projects
 * both through the main camera into viewport space and gives the material those bounds plus a
 * feather width normalized by the overlay's rect width.
 */
using UnityEngine ;
using UnityEngine.UI ;
using Bribedex ;
using System.Globalization ;

public class TutorialSquareCutoutAction : TutorialAction {

	Material cutoutMaterial ;
	public Image image ;

	public RectTransform bottomLeft ;
	public RectTransform topRight ;
	RectTransform rectTransform ;

	public bool useAnchor = false ;
	public float feather = 20f ;

	public override void LoadTutorialActionData(TutorialActionData data) {
		base.LoadTutorialActionData(data) ;

		cutoutMaterial = image.material ;

		transform.SetParent( Singleton<TutorialManager>.Instance.Canvas.transform ) ;
		// The first sibling draws first, so the overlay stays behind the canvas's other UI; the
		// zero size delta below makes it cover exactly its anchor area.
		transform.SetAsFirstSibling() ;

		rectTransform = transform as RectTransform ;
		rectTransform.localScale = Vector3.one ;
		Vector3 rectPos = rectTransform.anchoredPosition3D ;
		rectPos.z = 0 ;
		rectTransform.anchoredPosition3D = rectPos ;
		rectTransform.sizeDelta = Vector2.zero ;

		string useAnchorString = data.table.GetValueForKey("UseAnchor") ;
		if (useAnchorString != null && useAnchorString != string.Empty) {
			// Unlike the other actions, the value is not parsed: any non-empty UseAnchor, even
			// "false", turns anchor mode on.
			useAnchor = true ;
		}
		else {
			useAnchor = false ;
		}

		string minAnchorString = data.table.GetValueForKey("MinAnchor") ;
		if (minAnchorString != null && minAnchorString != string.Empty) {
			string[] anchorSplit = minAnchorString.Split(',') ;
			
			// MinAnchor needs four parts: the first pair becomes bottomLeft.anchorMin and the
			// second its anchorMax, so "0.2,0.3,0.2,0.3" pins it 20% across and 30% up its parent.
			// The values are ignored unless anchor mode is on.
			float a00 ; float.TryParse(anchorSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a00) ;
			float a01 ; float.TryParse(anchorSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a01) ;
			float a10 ; float.TryParse(anchorSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out a10) ;
			float a11 ; float.TryParse(anchorSplit[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a11) ;
			
			if (useAnchor) {
				bottomLeft.anchorMin = new Vector2(a00, a01) ;
				bottomLeft.anchorMax = new Vector2(a10, a11) ;
			}
			
			else {
				
			}
		}

		string maxAnchorString = data.table.GetValueForKey("MaxAnchor") ;
		if (maxAnchorString != null && maxAnchorString != string.Empty) {
			string[] anchorSplit = maxAnchorString.Split(',') ;
			
			// Same layout as MinAnchor, applied to topRight.
			float a00 ; float.TryParse(anchorSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a00) ;
			float a01 ; float.TryParse(anchorSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a01) ;
			float a10 ; float.TryParse(anchorSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out a10) ;
			float a11 ; float.TryParse(anchorSplit[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a11) ;
			
			if (useAnchor) {
				topRight.anchorMin = new Vector2(a00, a01) ;
				topRight.anchorMax = new Vector2(a10, a11) ;
			}
			
			else {
				
			}
		}

		string minPositionString = data.table.GetValueForKey("MinPosition") ;
		if (minPositionString != null && minPositionString != string.Empty) {
			string[] posSplit = minPositionString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;
			
			// In anchor mode the three numbers are an offset from bottomLeft's anchors; otherwise
			// they are a world position.
			if (useAnchor) {
				bottomLeft.anchoredPosition3D = new Vector3(x, y, z) ;
			}
			
			else {
				bottomLeft.position = new Vector3(x, y, z) ;
			}
		}

		string maxPositionString = data.table.GetValueForKey("MaxPosition") ;
		if (maxPositionString != null && maxPositionString != string.Empty) {
			string[] posSplit = maxPositionString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;
			
			if (useAnchor) {
				topRight.anchoredPosition3D = new Vector3(x, y, z) ;
			}
			
			else {
				topRight.position = new Vector3(x, y, z) ;
			}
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

		string featherString = data.table.GetValueForKey("Feather") ;
		if (featherString != null && featherString != string.Empty) {
			float.TryParse(featherString, NumberStyles.Float, CultureInfo.InvariantCulture, out feather) ;
		}


		// These run after every marker and feather assignment, because the bounds come from the
		// markers' final world positions.
		RecalculateCamera() ;
		RecalculatePosition() ;
	}

	public override void ExitTutorialAction() {
		Destroy(gameObject) ;
	}

	void RecalculateCamera() {
		float height = rectTransform.rect.height ;
		float width = rectTransform.rect.width ;
		
		// Height over width, for example 1920 / 1080 ≈ 1.78, lets the shader correct for the
		// overlay's aspect while X stays at 1.
		float scaleY = height / width ;									// Assumed that all x(s) are the same
		
		cutoutMaterial.SetFloat("_ScaleY", scaleY) ;
		cutoutMaterial.SetFloat("_ScaleX", 1) ;
	}
	
	public void RecalculatePosition() {
		// Camera.main must exist. WorldToViewportPoint maps the camera view to 0..1 with (0,0) at
		// the bottom-left, and converting to Vector2 drops the depth.
		Vector2 minVP = Camera.main.WorldToViewportPoint(bottomLeft.position) ;
		Vector2 maxVP = Camera.main.WorldToViewportPoint(topRight.position) ;
		float minX = minVP.x ;
		float minY = minVP.y ;
		float maxX = maxVP.x ;
		float maxY = maxVP.y ;

		Debug.Log("ANCMIN: " + minVP + " ANCMAX: " + maxVP) ;
		Debug.Log("MIN: (" + minX + "," + minY + ") ANCMAX: (" + maxX + "," + maxY + ")") ;

		// Packs the corners as (minX, minY, maxX, maxY): markers at viewport (0.25, 0.4) and
		// (0.75, 0.6) give (0.25, 0.4, 0.75, 0.6), and points outside the view fall below 0 or
		// above 1.
		cutoutMaterial.SetVector("_Bounds", new Vector4(minX, minY, maxX, maxY)) ;
		
		// Feather is in rect units and scaled by width only; the default 20 over a 1080-wide rect
		// gives about 0.019.
		float featherWidth = feather / rectTransform.rect.width ;
		cutoutMaterial.SetFloat("_FeatherWidth", featherWidth) ;
	}

}
