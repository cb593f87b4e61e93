/*
 * Pause modal for the Game scene. While it is shown the game is paused and touches are disabled,
 * and hiding it undoes both. Its sliders and buttons change audio volumes, toggle colour-blind
 * mode, open recipes, restart the game or leave for the map scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanretor.AssetLoader;

public class PauseFrame : TalnoRa.UI.ScalingFrame
{
    public Slider musicSlider;
    public Slider sfxSlider;
    public GameObject colorBlindIndicator;

    /// <summary>
    /// Touch state captured in WillShow and restored in DidHide, so the pause frame gives back
    /// whatever state it found rather than forcing touches on.
    /// </summary>
    private bool lastState;

    //Navigation
    public void DidPressRecipes()
    {
        PPFrameManager.Instance.HideCurrent( true );
        PPFrameManager.Instance.ShowRecipes();
    }

    public void DidPressExit()
    {
        // Settings are saved before the game exits and the map scene loads.
        PlayerManager.Instance.SaveSettings();

        GameManager.Instance.WillExit();
        PPFrameManager.Instance.HideAll(true);
        PPFrameManager.Instance.NavigateToScene("MapScene");
        BGMPlayer.Instance.bgmSource.Stop();
    }
    
    public override void DidPressBack()
    {
        base.DidPressBack();
        // Only acts while this frame is current; after it hides, the newly current frame's
        // shouldHide goes back to true, undoing the false set before ShowPause.
        if( PPFrameManager.Instance.CurrentFrame == this )
        {
            PlayerManager.Instance.SaveSettings();

            PPFrameManager.Instance.HideCurrent( true );
            PPFrameManager.Instance.CurrentFrame.shouldHide = true;
        }
    }

    public void DidPressRestart()
    {
        PPFrameManager.Instance.HideAll( true );
        PPFrameManager.Instance.NavigateToScene( "Game" );
        BGMPlayer.Instance.bgmSource.Stop();
    }

    //OVERRIDES
    protected override void WillShow( )
    {
        base.WillShow();
        // GameManager is looked up first because it is not present in every scene.
        if( FindObjectOfType( typeof( GameManager ) ) != null )
        {
            GameManager.Instance.PauseGame( true );
        }
        
        // Sliders start from the stored volumes, so opening the frame reflects earlier changes.
        musicSlider.value = AudioManager.musicVolume;
        sfxSlider.value = AudioManager.sfxVolume;
        colorBlindIndicator.SetActive(PhoneSettings.Instance.colorBlindOption);
        lastState = Lanretor.Touch.TouchManager.AllowTouches;
        Lanretor.Touch.TouchManager.SetTouchEnabled(false);
    }
    
    protected override void DidHide()
    {
        base.DidHide();
        if( FindObjectOfType( typeof( GameManager ) ) != null )
        {
            GameManager.Instance.PauseGame(false);
        }

        Lanretor.Touch.TouchManager.SetTouchEnabled(lastState);
    }

    public void DidChangeMusicVolume( float progress )
    {
        AudioManager.Instance.SetMusicVolume( progress );
    }

    public void DidChangeSFXVolume( float progress )
    {
        AudioManager.Instance.SetSFXVolume( progress );
    }

    public void ColorBlindButtonPressed()
    {
        // The stored option, the indicator and the blind mode switch together, so the three stay
        // in step.
        if( PhoneSettings.Instance.colorBlindOption )
        {
            PhoneSettings.Instance.colorBlindOption = false;

            colorBlindIndicator.SetActive(false);
            ColorBlindSettings.DisableBlindMode();
        }
        else
        {
            PhoneSettings.Instance.colorBlindOption = true;

            colorBlindIndicator.SetActive(true);
            ColorBlindSettings.EnableBlindMode();
        }
    }
}
