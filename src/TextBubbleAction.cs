/*
 * Shows a localized text bubble on the tutorial canvas, placed by the inherited anchor and
 * position handling. PrimaryText is looked up through SmartLocalization, and any Parameters are
 * resolved by TutorialManager and inserted into its placeholders. SecondaryText, Dimensions and
 * Left then set the second line, the rect size and the caret side.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections.Generic ;
using Bribedex ;
using System.Globalization ;

public class TextBubbleAction : ScreenUIPointAction {

	public Text primaryText ;
	public Text secondaryText ;
	RectTransform rectTransform ;
	public RectTransform caretParent ;

	public string tutorialKey ;
	public string[] paramsArray ;
	string primaryValue ;

	bool isLeft = false ;
	public bool IsLeft {
		get { return isLeft ; }
		set {
			isLeft = value ;
			// A negative x scale mirrors the caret horizontally for a bubble on the left.
			caretParent.localScale = new Vector3(isLeft ? -1 : 1, 1, 1) ;
		}
	}

	public override void LoadTutorialActionData(TutorialActionData data) {
		// Reparented before the base call, so the inherited placement is applied under the canvas.
		transform.SetParent( Singleton<TutorialManager>.Instance.Canvas.transform ) ;

		base.LoadTutorialActionData(data) ;

		rectTransform = transform as RectTransform ;

		// Resets the scale and z after reparenting so the bubble sits at unit scale in the canvas
		// plane.
		rectTransform.localScale = Vector3.one ;
		Vector3 rectPos = rectTransform.anchoredPosition3D ;
		rectPos.z = 0 ;
		rectTransform.anchoredPosition3D = rectPos ;

		tutorialKey = data.table.GetValueForKey("PrimaryText") ;
		primaryValue = SmartLocalization.LanguageManager.Instance.GetTextValue(tutorialKey) ;
		primaryText.text = primaryValue ;
		
		string secondaryString = data.table.GetValueForKey("SecondaryText") ;
		// Only null hides the second line; every other value is looked up and shown.
		if (secondaryString != null) {
			secondaryText.enabled = true ;
			secondaryText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(secondaryString) ;
		}
		else {
			secondaryText.enabled = false ;
			secondaryText.text = string.Empty ;
		}

		string paramsString = data.table.GetValueForKey("Parameters") ;
		if (paramsString != null && paramsString != string.Empty) {
			paramsArray = paramsString.Split(',') ;

			List<string> valueList = new List<string>() ;

			foreach (string param in paramsArray) {
				valueList.Add( TutorialManager.GetStringForKey(param) ) ;
			}

			// Up to three parameters fill {0} to {2}. For example, "a,b" yields two lookups passed
			// to string.Format, while four or more leave the text set above unformatted.
			if (valueList.Count == 1) {
				primaryText.text = string.Format( primaryValue, valueList[0] ) ;
			}

			else if (valueList.Count == 2) {
				primaryText.text = string.Format( primaryValue, valueList[0], valueList[1] ) ;
			}

			else if (valueList.Count == 3) {
				primaryText.text = string.Format( primaryValue, valueList[0], valueList[1], valueList[2] ) ;
			}
		}

		string dimensionString = data.table.GetValueForKey("Dimensions") ;
		if (dimensionString != null && dimensionString != string.Empty) {
			string[] dimensionParams = dimensionString.Split(',') ;
			float w ; float.TryParse(dimensionParams[0], NumberStyles.Float, CultureInfo.InvariantCulture, out w) ;
			float h ; float.TryParse(dimensionParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out h) ;
			
			Vector2 dimensions = new Vector2(w, h) ;
			rectTransform.sizeDelta = dimensions ;
		}

		// Only the presence of the Left key counts; its value is ignored.
		IsLeft = data.table.ContainsKey("Left") ;
	}

	public override void ExitTutorialAction() {
		// Unity's overloaded null check also catches a component or object that is already
		// destroyed.
		if (this != null && gameObject != null) {
			Destroy(gameObject) ;
		}
	}

}
