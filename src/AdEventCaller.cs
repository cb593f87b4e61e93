using UnityEngine;
using Bribedex;


/// <summary>
/// Triggers events for the ad system after a day ends and the venue has been shown
/// </summary>
public class AdEventCaller : MonoBehaviour
{

    /// <summary>
    /// Subscribes only when the event manager exists, matching the guarded removal in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if(EventManager.Instance != null)
        {
            EventManager.Instance.AddListener<LoadingFinishEnd>(DidFinishAnimation);
        }
    }


    void OnDisable()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<LoadingFinishEnd>(DidFinishAnimation);
        }
    }

    void DidFinishAnimation(LoadingFinishEnd finishEndData)
    {
        int incentiveAdsLeftToday = PlayerSaveData.Instance.LevelForKey("SHOW_LEVEL_AD");
        // Saves only when SHOW_LEVEL_AD is zero or below and ADS_DISABLED is zero; otherwise
        // nothing is written.
        if (incentiveAdsLeftToday <= 0)
        {
            int adsAreDisabled = PlayerSaveData.Instance.LevelForKey("ADS_DISABLED");
            if (adsAreDisabled == 0)
            {
                PlayerManager.Instance.Save();
            }
        }
    }
}
