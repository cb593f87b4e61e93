/*
 * Lays out this action's own RectTransform from its data table after the base class has stored the
 * data and raised its event. With UseAnchor true, Anchor sets anchorMin and anchorMax, and the x
 * and y of Position become the anchored offset. Otherwise Position is applied as a world position.
 */
using UnityEngine ;
using System.Globalization ;

public class ScreenUIPointAction : TutorialAction {

	public bool useAnchor = false ;

	RectTransform myTransform ;

	public override void LoadTutorialActionData(TutorialActionData data) {
		base.LoadTutorialActionData(data) ;

		// The object must carry a RectTransform; on a plain Transform this cast gives null and the
		// anchored branches below would fail.
		myTransform = transform as RectTransform ;

		string useAnchorString = data.table.GetValueForKey("UseAnchor") ;
		
		if (useAnchorString != null && useAnchorString != string.Empty) {
			bool.TryParse(useAnchorString, out useAnchor) ;
		}
		else {
			useAnchor = false ;
		}

		string anchorString = data.table.GetValueForKey("Anchor") ;
		if (anchorString != null && anchorString != string.Empty) {
			string[] anchorSplit = anchorString.Split(',') ;
			
			float a00 ; float.TryParse(anchorSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a00) ;
			float a01 ; float.TryParse(anchorSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a01) ;
			float a10 ; float.TryParse(anchorSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out a10) ;
			float a11 ; float.TryParse(anchorSplit[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a11) ;
			
			if (useAnchor) {
				myTransform.anchorMin = new Vector2(a00, a01) ;
				myTransform.anchorMax = new Vector2(a10, a11) ;
			}
			
			else {
				
			}
		}

		string positionString = data.table.GetValueForKey("Position") ;
		if (positionString != null && positionString != string.Empty) {
			string[] posSplit = positionString.Split(',') ;
			
			// Position needs three comma-separated parts even in anchored mode, where z is parsed
			// but unused; a part that fails to parse becomes 0.
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;
			
			if (useAnchor) {
				myTransform.anchoredPosition = new Vector2(x, y) ;
			}

			else {
				myTransform.position = new Vector3(x, y, z) ;
			}
		}
	}
}
