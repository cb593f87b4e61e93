/*
 * Dialog asking for an Android storage-write permission. It starts with the first message and a
 * lone okay button, and switches to the deny layout immediately if no rationale can be shown. Okay
 * closes the frame when permission is already held, requests it again when a rationale is allowed,
 * or opens app settings otherwise. On Android the request result returns through
 * CheckIfGrantedPermission, which closes on grant or swaps in the second message and deny layout
 * on refusal. Every closing path raises PermissionGrantedEvent, and only a back press outside the
 * deny layout passes true.
 */
using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;
using SmartLocalization.Editor;

using TalnoRa.UI;

public class GrantPermissionFrame : ScalingFrame 
{
	[SerializeField] private Text firstMessage;
	[SerializeField] private Text secondMessage;
	[SerializeField] private Text okayButtonText;
	[SerializeField] private GameObject denyButton;
	[SerializeField] private HorizontalLayoutGroup layoutGroup;

	private NoodlePermissionGranter.NoodleAndroidPermission writeStoragePermission;

	private bool nativeDenyIsPressed;
	/// <summary>
	/// The callback is assigned only on Android, so other platforms never receive a request result
	/// here.
	/// </summary>
	private void Awake()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			NoodlePermissionGranter.PermissionRequestCallback = CheckIfGrantedPermission;
		}
	}

	void Start()
	{
		firstMessage.gameObject.SetActive(true);
		secondMessage.gameObject.SetActive (false);
		denyButton.SetActive(false);
		// Wide spacing and padding suit the single okay button; ShowDenyButton narrows them to
		// make room for two buttons.
		layoutGroup.spacing = 80;
		layoutGroup.padding.left = 80;
		layoutGroup.padding.right = 80;
		nativeDenyIsPressed = false;
		okayButtonText.text = LanguageManager.Instance.GetTextValue("PermissionRequest.Okay");

		if (!NoodlePermissionGranter.CanShowRationale(writeStoragePermission))
		{
			ShowDenyButton();
		}
	}

	public void DidPressPrivacyPolicy() {

		Application.OpenURL("http://www.lanretor.com/privacy-policy/");
	}

	public void DidPressOkay()
	{
		if (NoodlePermissionGranter.CheckPermission(writeStoragePermission))
		{
			PPFrameManager.Instance.HideCurrent(true);
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new PermissionGrantedEvent());
		}
		else if (NoodlePermissionGranter.CanShowRationale(writeStoragePermission))
		{
			NoodlePermissionGranter.GrantPermission(writeStoragePermission);
		}
		else
		{
			NoodlePermissionGranter.RedirectToAppSettings();
		}
	}

	public void DidPressDeny()
	{
		// Denying records a permanent refusal in the phone settings and saves them before closing
		// and raising the event.
		PhoneSettings.Instance.permissionPermanentlyDenied = true;
		PlayerManager.Instance.SaveSettings();
		PPFrameManager.Instance.HideCurrent(true);
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new PermissionGrantedEvent());
	}

	public override void DidPressBack()
	{
		base.DidPressBack();
		// nativeDenyIsPressed is set only by ShowDenyButton, so once the deny layout is showing,
		// back behaves like deny; otherwise it closes with the event flagged true.
		if (nativeDenyIsPressed)
		{
			PhoneSettings.Instance.permissionPermanentlyDenied = true;
			PlayerManager.Instance.SaveSettings();
			PPFrameManager.Instance.HideCurrent(true);
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new PermissionGrantedEvent());
		}
		else
		{
			PPFrameManager.Instance.HideCurrent(true);
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new PermissionGrantedEvent(true));
		}
	}

	public void CheckIfGrantedPermission(bool granted)
	{
		if (granted)
		{
			PPFrameManager.Instance.HideCurrent(true);
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new PermissionGrantedEvent());
		}
		else
		{
			firstMessage.gameObject.SetActive(false);
			secondMessage.gameObject.SetActive(true);
			ShowDenyButton();
		}
	}

	public void ShowDenyButton()
	{
		nativeDenyIsPressed = true;
		denyButton.SetActive(true);
		layoutGroup.spacing = 20;
		layoutGroup.padding.left = 0;
		layoutGroup.padding.right = 0;
		// The okay label switches from "Okay" to the grant-permission text while the deny button
		// is visible.
		okayButtonText.text = LanguageManager.Instance.GetTextValue("PermissionRequest.GrantPermission");
	}
}
