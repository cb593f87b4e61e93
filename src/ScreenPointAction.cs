/*
 * Places a tutorial action using its data table. Without anchors, Position is a world position.
 * When UseAnchor parses as true, Anchor and Position lay out the TutorialManager's shared marker
 * RectTransform, and this object then takes the marker's resulting world position. minAnchor and
 * maxAnchor carry the parsed anchors between these steps and keep their earlier values when the
 * table has no Anchor entry.
 */
using UnityEngine ;
using Bribedex ;
using System.Globalization ;

public class ScreenPointAction : TutorialAction {

	public bool useAnchor = false ;

	public Vector2 minAnchor ;
	public Vector2 maxAnchor ;

	RectTransform rectTransform ;

	public override void LoadTutorialActionData(TutorialActionData data) {
		// The marker is shared, so the anchored branch leaves its anchors and position changed
		// after this action.
		rectTransform = Singleton<TutorialManager>.Instance.marker ;

		base.LoadTutorialActionData(data) ;

		string useAnchorString = data.table.GetValueForKey("UseAnchor") ;

		if (useAnchorString != null && useAnchorString != string.Empty) {
			// A value that fails to parse leaves useAnchor false, because bool.TryParse writes
			// false on failure.
			bool.TryParse(useAnchorString, out useAnchor) ;
		}
		else {
			useAnchor = false ;
		}

		string anchorString = data.table.GetValueForKey("Anchor") ;
		if (anchorString != null && anchorString != string.Empty) {
			string[] anchorSplit = anchorString.Split(',') ;
			
			// Anchor needs at least four comma-separated parts, and a part that fails to parse
			// becomes 0; "0.5,0.5,0.5,0.5" gives a min and max of (0.5, 0.5).
			float a00 ; float.TryParse(anchorSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a00) ;
			float a01 ; float.TryParse(anchorSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a01) ;
			float a10 ; float.TryParse(anchorSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out a10) ;
			float a11 ; float.TryParse(anchorSplit[3], NumberStyles.Float, CultureInfo.InvariantCulture, out a11) ;
			
			if (useAnchor) {
				minAnchor = new Vector2(a00, a01) ;
				maxAnchor = new Vector2(a10, a11) ;
			}
			
			else {
				
			}
		}

		string positionString = data.table.GetValueForKey("Position") ;
		if (positionString != null && positionString != string.Empty) {
			string[] posSplit = positionString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;
			
			if (useAnchor) {
				rectTransform.anchoredPosition3D = new Vector3(x, y, z) ;
				rectTransform.anchorMin = minAnchor ;
				rectTransform.anchorMax = maxAnchor ;

				transform.position = rectTransform.position ;
			}

			else {
				transform.position = new Vector3(x, y, z) ;
			}
		}
	}

}
