/*
 * Defines an AdManager subclass holding inspector settings and private state; its SingleAwake
 * override only runs the base implementation.
 */
using UnityEngine;

using Heyzap;

using Lanretor.Util;

namespace Lanretor.Ads {
    public class HeyzapManager : AdManager {
        public bool logging = true;
        public string publisherId;
        public bool testing;

        private bool shouldShowVideo;
        private bool showingVideo;
        private bool fetchingVideo;

        private Coroutine _timeOutCoroutine;

        protected override void SingleAwake() {
            base.SingleAwake();
        }
    }
}
