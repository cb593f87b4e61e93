using UnityEngine;

[RequireComponent (typeof(Camera))]
public class CameraLetterBoxer : MonoBehaviour {
    // Letter Boxing Settings
    // scaleRange.x will be the minAlloted space and range.y will be the maxAlloted space
    // ie. x = 0, y = 1, 0 is the most stretched and 1 is the least stretched 
    public Vector2 scaleRange;

    void Awake() {
        CalculateLetterBox();
    }

    void CalculateLetterBox() {
        // The longer side always counts as width, so portrait and landscape are handled the same
        // way.
        Vector2 screenSize = SortedScreenSize();

        float aspectRatio = screenSize.x / screenSize.y;
        float alloted = screenSize.x;

        // default viewport rect in normal space is
        // x = 0, y = 0, width = 1, height = 1
        float wFactor = 0;

        // for less than  ... no letter boxing
        if(aspectRatio < scaleRange.x) {
        }
        // for greater than ... letter box vertically
        else if (aspectRatio > scaleRange.y) {
            // the factor of allocated space to actual space
            // how much space is actually needed in units of height (reasonable px)
            // per apparent space (alloted px)
            wFactor = (screenSize.y * scaleRange.y) / screenSize.x;
            alloted = screenSize.y * scaleRange.y;

            // the amount from the center to move the camera over by
            float newX = (1.0f - wFactor)*0.5f;

            // this value represents the correct height that abides by the scale range
            Rect boxSize = Screen.height > Screen.width ? new Rect(0, newX, 1f, wFactor) : new Rect(newX, 0, wFactor, 1f);
            SetCameraViewPortRect(boxSize);
        }
    }

    void SetCameraViewPortRect(Rect rect) {
        GetComponent<Camera>().rect = rect;
    }

    Vector2 SortedScreenSize() {
        if(Screen.width > Screen.height) {
            return new Vector2(Screen.width, Screen.height);
        }
        else {
            return new Vector2(Screen.height, Screen.width);
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
