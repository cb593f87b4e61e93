/*
 * A stats screen frame. Going back hides this frame, shows the frame one below the top, hides the
 * tagged blur background if one is found with a BlurShaderPanel, and fires the
 * DID_PRESS_STATS_BACK tutorial event. After the frame is shown, the stats panel is told to fill
 * in its values.
 */
using UnityEngine;
using Bribedex;
using TalnoRa.UI;

public class StatsFrame : ScalingFrame {
    public StatsPanel statsPanel;
    
    private bool hideGnomeBackground;
    
    public override void DidPressBack () {
        base.DidPressBack();
        
        // gnome
        
        hideGnomeBackground = true;
        PPFrameManager.Instance.HideCurrent(true);
        PPFrameManager.Instance.FrameFromTop(1).Show(true);
        
        // The blur is hidden only if a BlurBackground-tagged object exists and carries a
        // BlurShaderPanel.
        GameObject obj = GameObject.FindGameObjectWithTag("BlurBackground");
        if (obj != null && obj.GetComponent<BlurShaderPanel>() != null) {
            obj.GetComponent<BlurShaderPanel>().HideBlur(true);
        }

        // send event for mainmenu stats button
        Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_STATS_BACK"));

    }

    public void SetVenueShown(int index) {
        statsPanel.SetVenueOnDropdown(index);
    }
    
    protected override void DidShow() {
        base.DidShow();

        // After we have shown iff and STATS Frame, initialize values
        statsPanel.FinishedShowing();
    }
}
