/*
 * Dialog that shows the outcome of a save-file load and applies the player's choice. LoadSavefile,
 * raised by a SavefileLoadedEvent, stores the action, message and scene redirect and chooses which
 * buttons show. For a Facebook link, it credits and saves the bonus coins immediately.
 * ButtonConfirm then animates those coins, replaces or clears save data, or closes the Facebook
 * frame, and finally navigates according to sceneRedirection. ButtonCancel logs out of Facebook.
 * Back cancels for replace and reset and confirms for every other action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using SmartLocalization;

using TalnoRa.UI;
using SmartLocalization.Editor;

using Facebook.Unity;


public class GetSaveFrame : ScalingFrame {

	public GameObject closeButton;

	public GameObject continueButton;
	public GameObject cancelButton;

	public LocalizedText messageText;

	public Transform coinsOrigin;

	private LoadSaveAction action;
	private string sceneRedirection;

	private float coinsPreAnim;
	private int bonusCoins;

	private PlayfabSaveData saveData;

	private string facebookUserId;

	void Start() {

	}

	#region Events

	void OnEnable() {

		Bribedex.Singleton<EventManager>.Instance.AddListener<SavefileLoadedEvent>(LoadSavefile);
	}

	void OnDisable() {

		Bribedex.Singleton<EventManager>.Instance.RemoveListener<SavefileLoadedEvent>(LoadSavefile);
	}

	public void LoadSavefile(SavefileLoadedEvent loadEvent) {
		
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		loadingIndicator.HideLoading();

		action = loadEvent.acion;

		if (action != LoadSaveAction.Error) {
			// Normal messages arrive as localization keys; error messages are shown verbatim as
			// text.
			messageText.localizedKey = loadEvent.message;
		}
		else {
			messageText.GetComponent<Text>().text = loadEvent.message;
		}

		sceneRedirection = loadEvent.sceneRedirection;

		// Replace and reset need a decision, so close is hidden and the incoming save data and
		// user id are kept for ButtonConfirm. Other actions show only close.
		if (action == LoadSaveAction.ReplaceSave || action == LoadSaveAction.ResetSave) {

			closeButton.SetActive (false);

			saveData = loadEvent.saveData;
			facebookUserId = loadEvent.facebookUserId;
		}
		else {

			continueButton.SetActive(false);
			cancelButton.SetActive (false);
		}

		if (action == LoadSaveAction.LinkFacebook) {

			bonusCoins = loadEvent.bonusCoins;
			// The balance is captured before the bonus is added, so ButtonConfirm's coin animation
			// can count up from it.
			coinsPreAnim = PlayerSaveData.Instance.CurrentCoins;

			PlayerSaveData.Instance.EarnCoins(bonusCoins);

			PlayerManager.Instance.Save();
		}
	}

	public void ButtonConfirm() {

		if (action == LoadSaveAction.LinkFacebook) {

			// The coin burst plays only in the scene named "MapScene"; elsewhere the coins are
			// still credited but not animated.
			if (SceneManager.GetActiveScene().name == "MapScene") {

				Vector3 coinOrigin = coinsOrigin.position;

				PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();
				CurrencyValueCount countTwo = PPCurrencySpawner.CoinCountForValue(bonusCoins);

				spawner.SpawnItem(coinOrigin, coinsPreAnim, countTwo, CurrencyType.Coin, 1f);
			}


			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new CloseFacebookFrameEvent());
		}
		else if (action == LoadSaveAction.ReplaceSave) {
			
			// The language is refreshed after the loaded data is swapped in, and the data is saved
			// after that.
			PlayerSaveData.Instance.ChangePlayerData(saveData);
			

			Bribedex.Singleton<LocalizationManager>.Instance.RefreshLanguage();
			PlayerManager.Instance.Save ();
		}
		else if (action == LoadSaveAction.ResetSave) {

			PlayerManager.Instance.ClearSaveData();
			PlayerManager.Instance.Save();
		}
		else if (action == LoadSaveAction.DoNothing) {
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new CloseFacebookFrameEvent());
		}

		// "ReloadCurrent" reloads the active scene, any other non-empty name navigates to that
		// scene, and an empty string only hides this frame.
		if (sceneRedirection == "ReloadCurrent") {

			PPFrameManager.Instance.NavigateToScene(SceneManager.GetActiveScene().name);
		}
		else if (sceneRedirection != string.Empty) {
			PPFrameManager.Instance.NavigateToScene(sceneRedirection);
		}
		else {
			
			PPFrameManager.Instance.HideCurrent(true);
		}
	}

	public void ButtonCancel() {

		FB.LogOut();
		PPFrameManager.Instance.HideCurrent(true);
	}

	public override void DidPressBack() {

		if (action == LoadSaveAction.ReplaceSave || action == LoadSaveAction.ResetSave) {
			ButtonCancel();
		}
		else {
			ButtonConfirm();
		}
	}

	#endregion
}
