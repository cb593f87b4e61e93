/*
 * A ScrollRect that can move its content by itself in a coroutine at a fixed speed, and can jump
 * back to the far end after waiting at an edge. A drag stops the coroutine, and when
 * shouldAutoScroll is set, the end of the drag restarts it after autoScrollWait seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoScrollRect : ScrollRect
{
    public bool shouldAutoScroll = false;
    public bool autoCycle = false;
    public float autoScrollWait = 1f;
    /// <summary>
    /// A countdown shared by all edges. It starts at 2 s and resets to autoCycleWaitDuration after
    /// each wrap.
    /// </summary>
    float autocycleWaitTime = 2f;


    public float autoCycleWaitDuration = 1f;

    public Vector2 scrollDirection = Vector2.up;
    public float scrollSpeed = 1f;
    /// <summary>
    /// The running coroutine, or null when stopped. The drag handlers use it to stop the coroutine.
    /// </summary>
    public Coroutine scrollRoutine;

    protected override void Start()
    {
        base.Start();

        if (shouldAutoScroll)
        {
            scrollRoutine = StartCoroutine(Scroll());
        }
    }

    public IEnumerator Scroll(float waitTime = 0f)
    {
        yield return new WaitForSeconds(waitTime);

        while (true)
        {
            // Content moves by direction times speed times deltaTime each frame. At speed 1, that
            // is one unit per second.
            content.anchoredPosition += scrollDirection * Time.deltaTime * scrollSpeed;

            if (autoCycle)
            {
                // Inside about 0.2% of the edge that the content is heading toward, the wait
                // counts down.
                if ((verticalNormalizedPosition < 0.002f && scrollDirection.y > 0)
                    || (verticalNormalizedPosition > 0.998f && scrollDirection.y < 0)
                        || (horizontalNormalizedPosition < 0.002f && scrollDirection.x > 0)
                            || (horizontalNormalizedPosition > 0.998f && scrollDirection.x < 0))
                {
                    autocycleWaitTime -= Time.deltaTime;
                }
            }

            if (vertical && autoCycle)
            {
                if (verticalNormalizedPosition < 0.002f && scrollDirection.y > 0 && autocycleWaitTime <= 0f)
                {
                    // After the wait, the view wraps to the opposite end, and the countdown
                    // restarts.
                    verticalNormalizedPosition = 1f;
                    autocycleWaitTime = autoCycleWaitDuration;
                }


                if (verticalNormalizedPosition > 0.998f && scrollDirection.y < 0 && autocycleWaitTime <= 0f)
                {
                    verticalNormalizedPosition = 0;
                    autocycleWaitTime = autoCycleWaitDuration;
                }
            }


            if (horizontal && autoCycle)
            {
                if (horizontalNormalizedPosition < 0.002f && scrollDirection.x > 0 && autocycleWaitTime <= 0f)
                {
                    horizontalNormalizedPosition = 1f;
                    autocycleWaitTime = autoCycleWaitDuration;
                }


                if (horizontalNormalizedPosition > 0.998f && scrollDirection.x < 0 && autocycleWaitTime <= 0f)
                {
                    horizontalNormalizedPosition = 0;
                    autocycleWaitTime = autoCycleWaitDuration;
                }
            }
             
            yield return null;
        }
    }

    /// <summary>
    /// The coroutine stops so it does not fight the user's drag.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    { 

        Debug.Log("BEGIN DRAG");
        base.OnBeginDrag(eventData);
        if (scrollRoutine != null)
        {
            StopCoroutine(scrollRoutine);
            scrollRoutine = null;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("DID DRAG");
        base.OnEndDrag(eventData);
        if (scrollRoutine != null)
        {
            StopCoroutine(scrollRoutine);
            scrollRoutine = null;
        }

        // Scrolling resumes only after a pause of autoScrollWait seconds.
        if (shouldAutoScroll)
            scrollRoutine = StartCoroutine(Scroll(autoScrollWait));


    }
}
