/*
 * Shows the guest screen. AnimateShow asks the asset loader for the guest bundle and waits until
 * DidLoadBundle sets didLoadGuest. After a quarter-second pause it tells GuestPanel the show is
 * finished, optionally runs ShowRoutine, and then calls DidShow. The back and focus handlers
 * change the blur background found by tag and pass the event on to the panel. The button handlers
 * move to other frames through PPFrameManager and raise tutorial condition events.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

using EnhancedUI.EnhancedScroller;

using TalnoRa;
using TalnoRa.UI;


using Bribedex;

using SmartLocalization;

using Spine.Unity;

public class GuestFrame : ScalingFrame {

    [SerializeField]
    private GuestPanel guestPanel;

    private bool didLoadGuest;
    public BundleLocation guestAssets;

    protected override IEnumerator AnimateShow(bool shouldAnimate)
    {
        WillShow();

        // This flag is reset before the bundle is requested, so the wait below ends only on this
        // show's load callback. A true value left over from an earlier show would skip the wait.
        didLoadGuest = false;

        AssetLoader.Instance.LoadAssetBundle(guestAssets.assetBundleName, DidLoadBundle);

        // There is no timeout here: the coroutine stays on this line until the loader calls
        // DidLoadBundle.
        yield return new WaitUntil(() => {
            return didLoadGuest;
        });

        yield return new WaitForSeconds(0.25f);

        // DidShow, at the end of this routine, calls FinishedShowing again once any animation is
        // done.
        guestPanel.FinishedShowing();

        //Force Shown State.  Don't want some weird issue with suspended coroutine to hang the game.
        if (shouldAnimate) {
            // Any show animation still running is stopped first, so two ShowRoutine coroutines
            // never drive the frame at once.
            if (animationRoutine != null) {
                StopCoroutine(animationRoutine);
            }
            
            animationRoutine = StartCoroutine(ShowRoutine());
            yield return animationRoutine;

            // The handle is cleared after completion, so a later show does not try to stop a
            // coroutine that has already finished.
            animationRoutine = null;
        }
        yield return null;

        DidShow();
    }

    /// <summary>
    /// The bundle name is ignored, so the completion of the requested load is enough to release the
    /// wait in AnimateShow.
    /// </summary>
    private void DidLoadBundle(string bundlename)
    {
        didLoadGuest = true;
    }

    public override void DidPressBack()
    {
        Debug.Log("DID PRESS BACK ON " + Identifier);

        base.DidPressBack();
        guestPanel.OnClose();

        PPFrameManager.Instance.HideCurrent(true);

        // The blur panel is looked up by tag on every press. The null checks let the back press
        // still work in a scene with no tagged blur object or no BlurShaderPanel on it.
        GameObject blurTarget = GameObject.FindGameObjectWithTag("BlurBackground");
        if(blurTarget != null && blurTarget.GetComponent<BlurShaderPanel>() != null){
            blurTarget.GetComponent<BlurShaderPanel>().HideBlur(true);
        }

        EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_GUEST_BACK"));
    }

    protected override void WillShow()
    {
        base.WillShow();

        Debug.Log("WILL SHOW");
    }

    protected override void DidShow()
    {
        base.DidShow();

        guestPanel.FinishedShowing();

        Debug.Log("DID SHOW");
    }

    public override void DidFocus() {
        base.DidFocus();

        // On focus the shared blur is darkened, and then the panel rebuilds its list and scrolls
        // to the last selected guest or to the first one.
        GameObject blurTarget = GameObject.FindGameObjectWithTag("BlurBackground");
        if(blurTarget != null && blurTarget.GetComponent<BlurShaderPanel>() != null){
            blurTarget.GetComponent<BlurShaderPanel>().ShowDarkerBlur(true);
        }
        guestPanel.DidFocus();
    }

    public void DidPressGachaMail()
    {
        PPFrameManager.Instance.ShowGachaUI();

        EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_GATCHA_MAIL"));
    }

    public void OpenCurrencyFrame(CurrencyType type)
    {
        //Pop back to the bottom.
        PPFrameManager.Instance.PopToIdentifier("MAPFRAME", true);

        // After popping back to MAPFRAME, Coin opens the coin shop and SpringEggs opens the egg
        // info. Every other currency type falls through to the gem shop.
        if (type == CurrencyType.Coin)
        {
            PPFrameManager.Instance.ShowInAppCoins();

            EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_SHOP_INAPP"));
        }
        else if (type == CurrencyType.SpringEggs)
        {
            PPFrameManager.Instance.ShowEasterEggsInfo();
        }
        else
        {
            PPFrameManager.Instance.ShowInAppGems();
        }
    }
}
