/*
 * Maps a screen size to an aspect ratio, folding 16:10 into 16:9 so both share one layout; other
 * ratios pass through unchanged.
 */
using UnityEngine;

public class PPDevice
{
    public static Bribedex.Mobile.AspectRatio RatioForSize(float width, float height)
    {
        Bribedex.Mobile.AspectRatio ratio = Bribedex.Mobile.Device.RatioForSize(width, height);
        if (ratio == Bribedex.Mobile.AspectRatio._16x10 || ratio == Bribedex.Mobile.AspectRatio._16x9)
        {
            return Bribedex.Mobile.AspectRatio._16x9;
        }
        return ratio;
    }
}
