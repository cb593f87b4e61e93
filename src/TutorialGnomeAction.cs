/*
 * Shows a gnome character for a tutorial step. The inherited ScreenPointAction logic places it.
 * Rotation and Scale then set its transform, and Emotion, Action and NoTalk drive the Gnome
 * component; exiting destroys the object.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Globalization ;

public class TutorialGnomeAction : ScreenPointAction {

	public Gnome gnome ;

	public string emotion ;
	public string action ;
	public bool talk = true ;

	public override void LoadTutorialActionData(TutorialActionData data) {
		base.LoadTutorialActionData(data) ;

		string rotationString = data.table.GetValueForKey("Rotation") ;
		if (rotationString != null && rotationString != string.Empty) {
			string[] posSplit = rotationString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 euler = new Vector3(x, y, z) ;
			// Rotation holds Euler angles in degrees as three comma-separated numbers, such as
			// "0,180,0" to turn half around the y axis.
			transform.rotation = Quaternion.Euler(euler) ;
		}

		string scaleString = data.table.GetValueForKey("Scale") ;
		if (scaleString != null && scaleString != string.Empty) {
			string[] posSplit = scaleString.Split(',') ;
			
			float x ; float.TryParse(posSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ;
			float y ; float.TryParse(posSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ;
			float z ; float.TryParse(posSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) ;

			Vector3 scale = new Vector3(x, y, z) ;
			// Scale replaces localScale outright; a part that fails to parse becomes 0 and
			// flattens that axis.
			transform.localScale = scale ;
		}
		
		string emotionString = data.table.GetValueForKey("Emotion") ;
		if (emotionString != null && emotionString != string.Empty) {
			gnome.SetEmotion(emotionString) ;
		}

		string actionString = data.table.GetValueForKey("Action") ;
		if (actionString != null && actionString != string.Empty) {
			gnome.SetAction(actionString) ;
		}

		string talkString = data.table.GetValueForKey("NoTalk") ;
		// Any non-empty NoTalk value silences the gnome, and without one Talk is called, so each
		// load sets the talk state one way or the other.
		if (talkString != null && talkString != string.Empty) {
			gnome.NoTalk() ;
		}
		else {
			gnome.Talk() ;
		}
	}

	public override void ExitTutorialAction() {
		Destroy(gameObject) ;
	}

}
