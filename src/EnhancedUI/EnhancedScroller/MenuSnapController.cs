/*
 * Clears the scroller's snapping flag while a pointer is pressed here, then on release sets it
 * again and calls Snap only if the scroller's velocity is at or below its threshold.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EnhancedUI.EnhancedScroller
{
    public class MenuSnapController : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
    {
        public EnhancedScroller scroller;
        /// <summary>
        /// When false, both handlers do nothing and the snapping flag keeps its current value.
        /// </summary>
        public bool isEnabled = true;

        #region Event System
        public void OnPointerDown(PointerEventData eventData)
        {
            if (isEnabled)
            {
                scroller.StopTween();
                scroller.snapping = false;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isEnabled)
            {
                // The flag is set again even when a fast release skips Snap below.
                scroller.snapping = true;
                Debug.Log("scroller.VELOC: " + scroller.Velocity);
                //prevent snapping if scroller dragged more than threshold 
                if (scroller.Velocity.magnitude <= scroller.snapVelocityThreshold)
                {
                    scroller.Snap();
                }
            }
        }

        #endregion

    }
}
