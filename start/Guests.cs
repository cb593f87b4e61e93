/*
 * Registers the guest carousel frame, the gacha frame, the guest item and spacer cells, the
 * not-enough-currency purchase modal, and two particle prefabs. Both frames hand their panel the
 * same purchase-modal prefab from Prefabs.Get, and both use Portrait and PriceButton for their
 * shared parts. In the gacha frame, one Animator is given to both GatchaPanel and GachaRevealClip.
 * GachaRevealClip polls that Animator's trigger list, and when it sees the Unlock trigger it sends
 * the reveal's event messages to this object one by one on a timer.
 */
using System.Collections;
using EnhancedUI.EnhancedScroller;
using Lanretor.AssetLocation;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guest and gacha frames: the guest carousel with its buy button, the gacha roll with its
/// reveal and share, and the purchase modal both open when the player is short of currency.
/// </summary>
public static class Guests
{
	public static void Register()
	{
		Prefabs.Register("GuestFrame", GuestFrame);
		Prefabs.Register("GachaFrame", GachaFrame);
		Prefabs.Register("GuestItem", () => {
			GameObject go = Prefabs.NewAsset("GuestItem", true);
			GuestItem item = go.AddComponent<GuestItem>();
			item.portrait = Portrait<GuestImagePortrait>(go);
			item.portrait.image = Build.Child(item.portrait.gameObject, "image").AddComponent<Image>();
			return Build.Done(go);
		});
		Prefabs.Register("GuestSpacer", () => {
			GameObject go = Prefabs.NewAsset("GuestSpacer", true);
			go.AddComponent<EnhancedScrollerCellView>();
			return Build.Done(go);
		});
		Prefabs.Register("GuestPurchaseModal", () => Shop.PurchaseModal<GuestPurchaseModal>("GuestPurchaseModal", "GuestUI.NotEnough_Title", "GuestUI.NotEnough_Text"));
		foreach (string particle in new[] { "GuestParticleFront", "GuestParticleBack" }) {
			// Since C# 5 a foreach variable is fresh on each pass, so each lambda keeps its own
			// name: one builds "GuestParticleFront" and the other "GuestParticleBack".
			Prefabs.Register(particle, () => {
				GameObject go = Build.Prefab(particle);
				go.AddComponent<ParticleSystem>();
				Build.Child(go, "renderer").AddComponent<ParticleSystemRenderer>();
				return go;
			});
		}
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
		manager.guestUIFramePrefab = Prefabs.Get("GuestFrame");
		manager.gachaFramePrefab = Prefabs.Get("GachaFrame");
	}

	/// <summary>A portrait: rarity background and stars, level label, particle roots under a mask.</summary>
	static T Portrait<T>(GameObject parent) where T : GuestPortrait
	{
		GameObject go = Build.Child(parent, "portrait");
		T portrait = go.AddComponent<T>();
		// Resources.Load returns null if no GuestRarityDetails asset is found under Resources.
		portrait.rarityDetails = Resources.Load<GuestRarityDetails>("GuestRarityDetails");
		portrait.backgroundImage = go.AddComponent<Image>();
		// The three stars become children star0, star1 and star2.
		portrait.starsImage = new Image[3];
		for (int i = 0; i < portrait.starsImage.Length; i++) {
			portrait.starsImage[i] = Build.Child(go, "star" + i).AddComponent<Image>();
		}
		portrait.labelImage = Build.Child(go, "levelLabel").AddComponent<Image>();
		portrait.labelText = Build.Text(portrait.labelImage.gameObject, "levelText");
		GameObject back = Build.Child(go, "backParticles");
		// Only the back particle root gets a SpriteMask; the front root has none.
		back.AddComponent<SpriteMask>();
		portrait.backParticleRoot = back.transform;
		portrait.frontParticleRoot = Build.Child(go, "frontParticles").transform;
		return portrait;
	}

	/// <summary>
	/// The returned CurrencyIcon sits on the button's own object, with its image and price text as
	/// children of the button.
	/// </summary>
	static CurrencyIcon PriceButton(GameObject parent, MonoBehaviour target, string method)
	{
		Button button = Build.Button(parent, target, method);
		CurrencyIcon icon = button.gameObject.AddComponent<CurrencyIcon>();
		icon.list = Resources.Load<CurrencyDisplayList>("CurrencyDisplayList");
		icon.button = button;
		icon.image = Build.Child(button.gameObject, "currencyImage").AddComponent<Image>();
		icon.priceText = Build.Text(button.gameObject, "priceText");
		return icon;
	}

	static GameObject GuestFrame()
	{
		GameObject go = Build.Prefab("GuestFrame");
		GuestFrame frame = Build.Frame<GuestFrame>(go, "GUESTFRAME");
		frame.guestAssets = new BundleLocation { assetBundleName = "guests" };
		GameObject panelGo = Build.Child(go, "GuestPanel");
		GuestPanel panel = panelGo.AddComponent<GuestPanel>();
		Build.Set(frame, "guestPanel", panel);
		panel.parentFrame = frame;
		panel.modalPrefab = Prefabs.Get("GuestPurchaseModal");
		Build.Set(panel, "guestItemPrefab", Prefabs.Get("GuestItem"));
		Build.Set(panel, "spacingPrefab", Prefabs.Get("GuestSpacer"));
		Build.Set(panel, "guestsList", Resources.Load<GuestList>("GuestList"));

		// The cast in the next line relies on NewChild, called with true, giving the scroller a
		// RectTransform; otherwise it throws InvalidCastException.
		GameObject scrollerGo = Prefabs.NewChild(panelGo, "scroller", true);
		((RectTransform)scrollerGo.transform).sizeDelta = new Vector2(1200f, 600f);
		Build.Set(panel, "scrollRect", scrollerGo.AddComponent<ScrollRect>());
		panel.scroller = scrollerGo.AddComponent<EnhancedScroller>();
		panel.scroller.scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
		panel.scroller.snapping = true;
		// With both offsets at 0.5, snapping lines up a cell's centre with the middle of the
		// viewport.
		panel.scroller.snapWatchOffset = 0.5f;
		panel.scroller.snapCellCenterOffset = 0.5f;

		panel.bannerText = Build.Text(panelGo, "bannerText");
		panel.currency = PriceButton(panelGo, panel, "DidPressBuy");
		panel.gachaLockedObject = Build.Label(panelGo, "gachaLocked", "GuestUI.Gacha_Only").gameObject;
		// The gacha button hangs on the frame root rather than the panel, and calls the frame's
		// DidPressGachaMail.
		GameObject gacha = Build.Button(go, frame, "DidPressGachaMail").gameObject;
		Build.Label(gacha, "gachaText", "GuestUI.Gacha_Button");
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	static GameObject GachaFrame()
	{
		GameObject go = Build.Prefab("GachaFrame");
		GatchaMailFrame frame = Build.Frame<GatchaMailFrame>(go, "GATCHAMAILFRAME");
		GameObject panelGo = Build.Child(go, "GatchaPanel");
		// This single Animator is shared by the panel and by GachaRevealClip. The clip only reacts
		// to triggers set on this same instance.
		Animator animator = panelGo.AddComponent<Animator>();
		GatchaPanel panel = panelGo.AddComponent<GatchaPanel>();
		panelGo.AddComponent<GachaRevealClip>().animator = animator;
		panel.animator = animator;
		panel.parentFrame = frame;
		panel.modalPrefab = Prefabs.Get("GuestPurchaseModal");
		panel.guestList = Resources.Load<GuestList>("GuestList");
		panel.detailsName = Build.Text(panelGo, "detailsName");
		panel.inviteText = Build.Text(panelGo, "inviteText");
		panel.inviteStringKey = "GuestUI.Invite_Text";
		panel.specialGuestText = Build.Text(panelGo, "specialGuestText");
		panel.topDetailRow = DetailRow(panelGo, "top");
		panel.bottomDetailRow = DetailRow(panelGo, "bottom");
		GuestSpinePortrait portrait = Portrait<GuestSpinePortrait>(panelGo);
		portrait.graphic = Build.Child(portrait.gameObject, "graphic").AddComponent<SkeletonGraphic>();
		panel.portrait = portrait;
		panel.icons = new[] { PriceButton(panelGo, panel, "DidPressBuy") };

		// The share-by-screenshot button is created inactive. The separate DidPressShare button
		// below stays active.
		panel.facebookButton = Build.Button(panelGo, panel, "TakeScreenshot").gameObject;
		Build.Label(panel.facebookButton, "shareText", "GuestUI.Share");
		panel.facebookButton.SetActive(false);
		Build.Button(panelGo, panel, "DidPressShare");
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	/// <summary>A detail row: one line of text, or a title with one value or a before-and-after pair.</summary>
	static GachaDetailRow DetailRow(GameObject parent, string name)
	{
		// With name "top", this makes topRow holding topSingleRow and topDoubleRow. The double row
		// holds topTitle, a single-value branch (topValue) and an arrow branch (topPrevious,
		// topCurrent). Both rows start hidden.
		GameObject go = Build.Child(parent, name + "Row");
		GachaDetailRow row = go.AddComponent<GachaDetailRow>();
		row.singleRow = Build.Child(go, name + "SingleRow");
		row.singleRowText = Build.Text(row.singleRow, name + "Text");
		row.doubleRow = Build.Child(go, name + "DoubleRow");
		row.doubleTitleText = Build.Text(row.doubleRow, name + "Title");
		row.doubleSingleValue = Build.Child(row.doubleRow, name + "SingleValue");
		row.doubleSingleText = Build.Text(row.doubleSingleValue, name + "Value");
		row.doubleArrowValue = Build.Child(row.doubleRow, name + "ArrowValue");
		row.doublePreviousText = Build.Text(row.doubleArrowValue, name + "Previous");
		row.doubleCurrentText = Build.Text(row.doubleArrowValue, name + "Current");
		row.singleRow.SetActive(false);
		row.doubleRow.SetActive(false);
		return row;
	}
}

/// <summary>
/// The gacha reveal clip's animation events: after the Animator beside it gets the Unlock trigger,
/// each event reaches the components on this object at its time, as Unity sends them.
/// </summary>
public class GachaRevealClip : MonoBehaviour
{
	/// <summary>
	/// Must be set before Update runs, because Update reads animator.triggers on every frame.
	/// </summary>
	public Animator animator;
	public string trigger = "Unlock";
	public string[] events = { "DidAnimateEnvelope", "DidAnimateInsignia", "DidReveal", "DidAnimateFrame", "DidFinishAnimation" };
	public float interval = 0.4f;
	/// <summary>
	/// The number of trigger entries already scanned; it is never reset, so each entry is checked
	/// only once.
	/// </summary>
	int seen;

	void Update()
	{
		// Only entries added since the last frame are scanned. Each matching entry starts its own
		// coroutine, so two Unlock triggers run two overlapping sequences.
		for (; seen < animator.triggers.Count; seen++) {
			if (animator.triggers[seen] == trigger) {
				StartCoroutine(Play());
			}
		}
	}

	/// <summary>
	/// Waits before every message. With five events and an interval of 0.4 seconds,
	/// DidAnimateEnvelope arrives at 0.4 s and DidFinishAnimation at 2.0 s.
	/// </summary>
	IEnumerator Play()
	{
		foreach (string message in events) {
			yield return new WaitForSeconds(interval);
			// SendMessage with default options requires a receiver on this object and logs an
			// error if none of its components handles the message.
			SendMessage(message);
		}
	}
}
