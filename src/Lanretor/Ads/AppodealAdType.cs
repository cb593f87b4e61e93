/*
 * Bit flags for ad kinds, so Interstitial | Video (3) means both.
 */
using System;

namespace Lanretor.Ads {
    [Flags]
    public enum AppodealAdType {
        None = 0,
        Interstitial = 1 << 0,
        Video = 1 << 1
    }
}
