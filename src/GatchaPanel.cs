/*
 * Runs the random guest draw. DidPressBuy checks and charges the cost (or uses a tutorial free
 * roll), picks a weighted random guest, and raises its level. At level 100 it grants 25 of a
 * randomly chosen gem type instead. It then saves and hands the result to LoadGuestData to fill
 * the reveal card. The portrait's load callback starts the "Unlock" animation, whose events call
 * the reveal, sound and finish methods. DidFinishAnimation spawns any gem burst and clears
 * isBuying so another draw can start. A screenshot of the card can be written to persistent
 * storage, thumbnailed and shared.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;

public class GatchaPanel : BuyingPanel {

	public Animator animator;

	public GuestList guestList;

	private GuestShopData selectedData;

	#region Guest Panel

	public Text detailsName;					// The name of the current guest
	public Text inviteText;
	public string inviteStringKey;

	public Text specialGuestText;

	public GachaDetailRow topDetailRow;			// Details about level and stuff like that
	public GachaDetailRow bottomDetailRow;
	public RectTransform frameRect;
	public RectTransform thumbnailRect;
	public Canvas canvas;

	#endregion

	#region Currency Icons

	public CurrencyIcon[] icons;

	public Image background;
	public GuestPortrait portrait;

	/// <summary>
	/// Reward picked by the last draw and read in DidFinishAnimation; Coin marks a level-up with no
	/// gem burst.
	/// </summary>
	private CurrencyType nextRewardType;

	public int particleOrder = 3;

	#endregion

	#region Animation

	public AudioSource insigniaAudio;
	public AudioSource envelopeAudio;
	public AudioSource frameAudio;

	#endregion

	/// <summary>
	/// Set when a draw starts and cleared only in DidFinishAnimation, so buy presses during the
	/// reveal are ignored.
	/// </summary>
	private bool isBuying;
	/// <summary>
	/// Set by the "FreeGachaRoll" tutorial action; it lets exactly one draw skip both the
	/// affordability check and the spend, then it is reset.
	/// </summary>
	private bool freeRoll;

	public GameObject facebookButton;

	public NativeShare share;
	public Sprite sprite;
	public Image shareThumb; 
	/// <summary>
	/// Stays empty until a screenshot is written; DidPressShare checks its length before sharing.
	/// </summary>
	public string screenshotLocation;
	private bool isShared;

	#region Events

	protected virtual void OnEnable() {

		Bribedex.Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
	}

	protected virtual void OnDisable() {

		if (Bribedex.Singleton<EventManager>.Instance != null) {
			Bribedex.Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
		}
	}

	public void TutorialEventReceived(TutorialActionEvent tutorialEvent) {
		if (tutorialEvent.eventKey == "FreeGachaRoll") {
			freeRoll = true;
		}
	}

	#endregion

	void Awake() {

		// Removed again in OnDestroy; while subscribed, each completed portrait load fires the
		// unlock animation.
		portrait.didLoadCallback += AnimateMail;
	}

	void OnDestroy() {
		portrait.didLoadCallback -= AnimateMail;
	}

	void Start() {

		foreach(CurrencyIcon icon in icons) {
			icon.SetPrice(Balance.Gatchacost());
		}
	}

	public void DidPressBuy() {

		if (!isBuying) {

			animator.SetTrigger("Idle");

			CurrencyCost cost = Balance.Gatchacost();

			// A free roll succeeds even when the player cannot afford the cost.
			bool didRoll = freeRoll || PlayerSaveData.Instance.CanBuy(cost);
			if (didRoll) {

				isBuying = true;

				Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_BUY_GATCHA"));

				GuestShopData data = guestList.RandomWeightedData();
				TutorialManager.SetStringValue("LAST_GACHA_NAME", data.nameKey);

				if (!freeRoll)
				{
					PlayerSaveData.Instance.Spend(cost);
				}
				freeRoll = false;

				int guestLevel = PlayerSaveData.Instance.GetGuestLevel(data.key);

				bool didMax = false;
				CurrencyType rewardType = CurrencyType.Coin;

				// Levels below 100 gain one; e.g. level 99 becomes 100, and later draws of that
				// guest pay gems instead.
				if (guestLevel < 100) {

					PlayerSaveData.Instance.SetGuestLevel(data.key, guestLevel + 1);
					didMax = false;
					rewardType = CurrencyType.Coin;
				}
				else {

					didMax = true;
					// The integer Range excludes its upper bound, so it returns 0 or 1, giving
					// rubies or sapphires with equal chance.
					int random = Random.Range(0, 2);
					if (random == 0) {

						rewardType = CurrencyType.Ruby;
						PlayerSaveData.Instance.EarnRubyGems(25);
					}
					else {
						rewardType = CurrencyType.Sapphire;
						PlayerSaveData.Instance.EarnSapphireGems(25);
					}
				}

				// Saved before the card is filled; LoadGuestData reads the level back from save
				// data, so it sees the new value.
				PlayerManager.Instance.Save();

				LoadGuestData(data, didMax, rewardType);
				Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new RefreshCurrencyEvent());
			}
			else {

				// On a failed draw nothing is charged, isBuying stays false, and the purchase
				// modal opens for the cost's currency.
				Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_FAIL_GATCHA"));
				ShowPurchaseModal(cost.type);
			}
		}
	}

	public void LoadGuestData(GuestShopData data, bool isMaxLevel, CurrencyType type) {

		selectedData = data;
		nextRewardType = type;

		portrait.SetRarity(data.guestRarity);
		portrait.LoadRarityParticles(particleOrder);
		portrait.ReloadMask();

		detailsName.text = data.nameKey;
		inviteText.text = string.Format(LanguageManager.Instance.GetTextValue(inviteStringKey), data.nameKey);

		GuestPanel.LastSelected = data.key;
		portrait.SetGuestData(data);

		// The portrait starts drawn in black; DidReveal later applies the rarity color and sets it
		// to white.
		portrait.SetColor(Color.black);

		portrait.SetBackgroundColor(new Color(0.75f, 0.75f, 0.75f, 1f), new Color(0f, 0f, 0f, 1f));

		// This is the level already raised by DidPressBuy. Level 1 shows the unlock layout; e.g.
		// level 4 shows the upgrade from 3 to 4.
		int level = PlayerSaveData.Instance.GetGuestLevel(data.key);

		if (isMaxLevel) {

			topDetailRow.UseDoubleRowSingleValue(LanguageManager.Instance.GetTextValue("GuestUI.Level_Text"), LanguageManager.Instance.GetTextValue("GuestUI.Max_Level"));

			string key = string.Empty;
			if (type == CurrencyType.Ruby) {
				key = LanguageManager.Instance.GetTextValue("GuestUI.MaxLevel_Rubies");
			}
			else {
				key = LanguageManager.Instance.GetTextValue("GuestUI.MaxLevel_Sapphires");
			}

			// Fills the localized text's placeholder with the fixed 25 gems granted in
			// DidPressBuy.
			key = string.Format(key, 25);

			bottomDetailRow.UseSingleRow(key);
		}
		else if (level == 1) {

			string inviteKey = LanguageManager.Instance.GetTextValue("GuestUI.Invite_Unlock_Title");
			specialGuestText.text = inviteKey;

			string levelKey = LanguageManager.Instance.GetTextValue("GuestUI.Level_Text");
			string one = string.Empty + level;

			topDetailRow.UseDoubleRowSingleValue(levelKey, one);

			string multiplierKey = LanguageManager.Instance.GetTextValue("GuestUI.Payment_Bonus_Text");
			// The payment value is a fraction shown as a percentage; e.g. 0.25 becomes "25%".
			string currentPayment = string.Empty + data.GetPaymentValueLevel(level) * 100f + "%";

			bottomDetailRow.UseDoubleRowSingleValue(multiplierKey, currentPayment);
		}
		else {

			string inviteKey = LanguageManager.Instance.GetTextValue("GuestUI.Invite_Upgraded_Title");
			specialGuestText.text = inviteKey;

			string levelKey = LanguageManager.Instance.GetTextValue("GuestUI.Level_Text");
			string one = string.Empty + (level - 1);
			string two = string.Empty + level;

			topDetailRow.UseDoubleRowDoubleValue(levelKey, one, two);

			string multiplierKey = LanguageManager.Instance.GetTextValue("GuestUI.Payment_Bonus_Text");
			string previousPayment = string.Empty + data.GetPaymentValueLevel(level - 1) * 100f + "%";
			string currentPayment = string.Empty + data.GetPaymentValueLevel(level) * 100f + "%";

			bottomDetailRow.UseDoubleRowDoubleValue(multiplierKey, previousPayment, currentPayment);
		}
		facebookButton.SetActive(true);
	}

	public void DidFinishAnimation() {

		// Only gem rewards spawn a burst; coin level-ups go straight to clearing isBuying.
		if (nextRewardType != CurrencyType.Coin) {

			PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();

			int one = 12;
			// 12 pieces worth 25/12 ≈ 2.08 each add up to the 25 gems granted.
			CurrencyValueCount gemCount = new CurrencyValueCount(one, 25f / one);

			// The gems were already credited in DidPressBuy, so the counter animates up from the
			// current balance minus 25.
			spawner.SpawnItem(bottomDetailRow.transform.position, (nextRewardType == CurrencyType.Ruby ? PlayerSaveData.Instance.CurrentRubies : PlayerSaveData.Instance.CurrentSapphires) - 25, gemCount, nextRewardType, 1f);
		}
		isBuying = false;

		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("GATCHA_DID_COMPLETE"));
	}

	public void DidReveal() {

		portrait.PlayFrontParticle();
		portrait.PlayBackParticle();
		portrait.SetRarityColor();

		portrait.SetColor(Color.white);
	}

	#region SFX

	public void AnimateMail() {
		animator.SetTrigger("Unlock");
	}

	public void DidAnimateInsignia() {
		AudioManager.PlaySFX(insigniaAudio);
	}

	public void DidAnimateEnvelope() {
		AudioManager.PlaySFX(envelopeAudio);
	}

	public void DidAnimateFrame() {
		AudioManager.PlaySFX(frameAudio);
	}

	#endregion

	#region Share

	public void DidPressShare() {

		if (screenshotLocation.Length > 0) {
			share.Share("#lanretor #talnora", screenshotLocation, string.Empty, string.Empty);
		}
	}

	public void TakeScreenshot() {
		StartCoroutine(ScreenCapRoutine());
	}

	public static Rect GetScreenRect(RectTransform rectTransform, Canvas canvas) {

		Vector3[] v = new Vector3[4];
		// Corner 0 is the bottom-left and corner 2 the top-right; the main camera maps them to
		// screen pixels for the capture rect.
		rectTransform.GetWorldCorners(v);

		Vector2 one = Camera.main.WorldToScreenPoint(v[0]);
		Vector2 two = Camera.main.WorldToScreenPoint(v[2]);

		Vector2 size = two - one;
		return new Rect(one.x, one.y, size.x, size.y);
	}

	private void DidFinishScreenshot() {

		if (sprite != null) {
			shareThumb.sprite = sprite;
		}
	}

	#endregion

	IEnumerator ScreenCapRoutine() {

		// ReadPixels must wait until the frame has fully rendered, otherwise it captures an
		// incomplete screen.
		yield return new WaitForEndOfFrame();

		//Now Save the Game Screen
		Rect imageRect = GetScreenRect(frameRect, canvas);
		// The float rect size is truncated to whole pixels for the texture.
		Texture2D screenTexture = new Texture2D((int)imageRect.width, (int)imageRect.height, TextureFormat.RGB24, false, true);
		screenTexture.ReadPixels(imageRect, 0, 0);
		screenTexture.Apply();

		byte[] dataToSave = screenTexture.EncodeToPNG();
		// Every capture overwrites the same file in persistent storage.
		screenshotLocation = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
		System.IO.File.WriteAllBytes(screenshotLocation, dataToSave);
		Debug.Log("Saved Image at:" + screenshotLocation);
		//Now Save the Thumbnail
		Rect thumbRect = GetScreenRect(thumbnailRect, canvas);
		screenTexture = new Texture2D((int)thumbRect.width, (int)thumbRect.height, TextureFormat.RGB24, false, true);
		screenTexture.ReadPixels(thumbRect, 0, 0);

		// The thumbnail is scaled to a quarter of its size before becoming a sprite; e.g. 400×300
		// becomes 100×75.
		TextureScaler.scale(screenTexture, (int)(thumbRect.width * 0.25f), (int)(thumbRect.height * 0.25f), FilterMode.Bilinear);
		screenTexture.Apply();

		sprite = Sprite.Create(screenTexture, new Rect(0, 0, screenTexture.width, screenTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
		DidFinishScreenshot();
	}
}
