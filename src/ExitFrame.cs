/*
 * Quit-confirmation frame that pauses the game while it is shown. When hidden, it resumes the game
 * unless a PauseFrame still exists, so an open pause menu keeps the game paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitFrame : TalnoRa.UI.ScalingFrame 
{
    public void DidPressExit()
    {
        Application.Quit();
    }
    public override void DidPressBack ()
    {
        base.DidPressBack ();
        // Back only acts when this frame is on top of the manager's stack.
        if (PPFrameManager.Instance.CurrentFrame == this) {
            PPFrameManager.Instance.HideCurrent (true);
            // After the pop, CurrentFrame is the new top frame; marking it shouldHide lets it hide
            // again on its next unfocus.
            PPFrameManager.Instance.CurrentFrame.shouldHide = true;
        }
    }
    protected override void WillShow() 
    {
        base.WillShow();
        if(GameObject.FindObjectOfType(typeof(GameManager)) != null)
        {
            GameManager.Instance.PauseGame(true);
        }
    }
    protected override void DidHide() 
    {
        base.DidHide();
        if(GameObject.FindObjectOfType(typeof(GameManager)) != null && GameObject.FindObjectOfType(typeof(PauseFrame)) == null)
        {
            GameManager.Instance.PauseGame(false);
        }
    }
}
