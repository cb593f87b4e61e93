/*
 * Logs in through the Facebook SDK directly, then signs into PlayFab with the resulting access
 * token. LoginToFacebook locks the parent frame and shows a loading indicator. AuthCallback either
 * forwards the token to PlayFab or shows the error modal. A PlayFab success stores the player id
 * in PlayfabManager and in saved data, then requests the save file. An error at either step shows
 * the error modal and unlocks the frame.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Lanretor.UI;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class FacebookLogin : MonoBehaviour
{
	public Frame parentFrame;
	public GameObject errorModal;
	public Text errorText;
	// Use this for initialization
	void Start () 
	{
		errorModal.SetActive (false);
	}
	
	public void LoginToFacebook ()
	{
		var perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, AuthCallback);
		parentFrame.Interactable = false;
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
		loadingIndicator.ShowLoading ();

	}

	private void AuthCallback (ILoginResult result)
	{
		// Reads the SDK's current access token rather than the login result; without a token there
		// is no Facebook session, so the error branch runs.
		AccessToken aToken = AccessToken.CurrentAccessToken;
		if (aToken != null) 
		{
			// CreateAccount true lets PlayFab create a new account when no account is linked to
			// this Facebook token.
			PlayFabClientAPI.LoginWithFacebook ( new LoginWithFacebookRequest () 
			{
				TitleId = PlayFabSettings.TitleId,
				AccessToken = aToken.TokenString,
				CreateAccount = true
			}
			,OnLoginResult, OnLoginError, null, null);
		} else 
		{
			errorModal.SetActive (true);
			errorText.text = result.Error;
			parentFrame.Interactable = true;
			LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
			loadingIndicator.HideLoading ();
		}	
	}

	public void OnLoginResult ( LoginResult result ) 
	{
		Debug.Log ("PLAYFAB ID for facebook: " + result.PlayFabId);
		parentFrame.Interactable = true;
		PlayfabManager.Instance.playfabId = result.PlayFabId;
		// Also stored in PlayerSaveData under the PLAYFAB_ID key.
		PlayerSaveData.Instance.SetStringValueForKey ("PLAYFAB_ID", result.PlayFabId);
		PlayfabManager.Instance.GetSaveFile ();
	}
	public void OnLoginError ( PlayFabError error ) 
	{
		Debug.Log ("PLAYFAB --- Your facebook login is invalid " + error.ErrorMessage );
		errorModal.SetActive (true);
		errorText.text = error.ErrorMessage;
		parentFrame.Interactable = true;
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
		loadingIndicator.HideLoading ();
	}
}
