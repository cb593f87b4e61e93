/*
 * Facebook login frame built on FacebookManager. The button either starts a read-permission login
 * or logs out, and the manager's success and failure events come back to OnLoginSuccess and
 * OnLoginFail. Success closes the frame, and if PlayFab's Facebook link reports logged in outside
 * the main menu, it moves to the map scene. Failure keeps the frame open and shows the error text.
 * A CloseFacebookFrameEvent closes the frame by the same path as the back button.
 */
using Lanretor.PlayFab;
using Lanretor.Social;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FacebookFrame : TalnoRa.UI.ScalingFrame 
{
	public GameObject errorModal;
	public Text errorText;
	// Use this for initialization
	void Start () 
	{
		// These handlers are added in Start and removed in OnDestroy.
		FacebookManager.Instance.LoggedInWithReadPermissions += OnLoginSuccess;
		FacebookManager.Instance.FailedToLogInWithReadPermissions += OnLoginFail;
		errorModal.SetActive (false);
	}

	void OnDestroy ()
	{
		// Skips unsubscribing when the manager instance is already gone.
		if (FacebookManager.Instance != null)
		{
			FacebookManager.Instance.LoggedInWithReadPermissions -= OnLoginSuccess;
			FacebookManager.Instance.FailedToLogInWithReadPermissions -= OnLoginFail;
		}
	}
	
	public void DidPressFacebookLogin ()
	{
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            FacebookManager.Instance.LogInWithReadPermissions();
            // The loading indicator stays up until one of the login callbacks hides it.
            LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
            loadingIndicator.ShowLoading();
        }
        else
        {
            // Logging out shows no loading indicator and waits for no callback.
            Facebook.Unity.FB.LogOut();
        }
    }
	public void OnLoginSuccess ( FacebookManager fbManager, Facebook.Unity.IResult result )
	{
		Debug.Log ("PLAYFAB ID for facebook: " + result.Error);
		Interactable = true;
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
		loadingIndicator.HideLoading ();
		DidPressBack ();
		if (PlayFabManager.Instance.facebookManager.IsLoggedIn) 
		{
			if (SceneManager.GetActiveScene().name != "MainMenu") {
				PPFrameManager.Instance.NavigateToScene ("MapScene");
			}
		}
	}

	public void OnLoginFail ( FacebookManager fbManager, Facebook.Unity.IResult result )
	{
		Debug.Log ("PLAYFAB --- Your facebook login is invalid " + result.Error );
		errorModal.SetActive (true);
		// Shows the error message from the login result to the player.
		errorText.text = result.Error;
		Interactable = true;
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
		loadingIndicator.HideLoading ();

	}

    #region Frame events and manager events

    public override void DidPressBack ()
    {
        base.DidPressBack();
        PPFrameManager.Instance.HideCurrent (true);

		// In the map scene, when only one frame is left on the stack, the map UI is shown again.
		if (SceneManager.GetActiveScene().name == "MapScene" && PPFrameManager.Instance.FrameCount() == 1 ) {
			PPFrameManager.Instance.ShowMapUI ();
		}


        var blurBackground = GameObject.FindGameObjectWithTag("BlurBackground");
        if (blurBackground != null && blurBackground.GetComponent<BlurShaderPanel>() != null)
        {
            blurBackground.GetComponent<BlurShaderPanel>().HideBlur(true);
        }
    }
    private void OnEnable()
	{
		EventManager.Instance.AddListener<CloseFacebookFrameEvent> ( HideFrame );
	}
	private void OnDisable()
	{
		EventManager.Instance.RemoveListener<CloseFacebookFrameEvent> ( HideFrame );
	
	}
	public void HideFrame( CloseFacebookFrameEvent hideEvent ) 
	{
		DidPressBack ();
	}

    #endregion
}
