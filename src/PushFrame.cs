/*
 * Decides between showing now and waiting: if the frame manager is mid-load when this component is
 * enabled, it registers a one-time LoadingFinishEnd listener, otherwise Start shows the frames
 * immediately.
 */
using UnityEngine;
using Lanretor.UI;

/// <summary> Shows its frame prefab once loading has finished, together with the venue frame when that is the initial frame. </summary>
public class PushFrame : MonoBehaviour
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private GameObject venuePrefab;
    /// <summary>
    /// Records that a listener was registered, so Start skips the immediate show and OnDisable
    /// removes the listener.
    /// </summary>
    private bool OnEnableSet;

    void OnEnable()
    {
        if( PPFrameManager.Instance != null && PPFrameManager.Instance.IsLoading )
        {
            EventManager.Instance.AddListenerOnce<LoadingFinishEnd>( PushFramePrefab );
            OnEnableSet = true;
        }
    }
    void OnDisable()
    {
        if( OnEnableSet && PPFrameManager.Instance != null && EventManager.Instance != null )
        {
            EventManager.Instance.RemoveListener<LoadingFinishEnd>( PushFramePrefab );
        }
    }
    
    void Start()
    {
        if( !OnEnableSet )
        {
            // Called directly rather than from an event, so no event argument exists.
            PushFramePrefab( null );
        }
    }

    void PushFramePrefab( LoadingFinishEnd finishEvent )
    {
        if( PPFrameManager.Instance.initialFrame == "VENUE" )
        {
            GameObject framePrefab = GameObject.Instantiate( prefab );
            Frame pushFrame = framePrefab.GetComponent<Frame>();

            // In the venue case the base prefab is shown with false and the venue frame with true
            // on top of it.
            PPFrameManager.Instance.Show( pushFrame, false );

            GameObject framePrefab2 = GameObject.Instantiate( venuePrefab );
            Frame pushFrame2 = framePrefab2.GetComponent<Frame>();

            PPFrameManager.Instance.Show( pushFrame2, true );
        }
        else
        {
            GameObject framePrefab = GameObject.Instantiate(prefab);
            Frame pushFrame = framePrefab.GetComponent<Frame>();
            PPFrameManager.Instance.Show(pushFrame, true);
        }
    }
}
