/*
 * Provides a base singleton that ad network subclasses extend to report video ad lifecycle
 * outcomes to listeners. Each outcome has a private delegate behind a public event, and a matching
 * protected Did… method that a subclass calls to raise it with itself as the argument. The two
 * Show methods are empty virtual hooks in this base, so calling them does nothing until a subclass
 * overrides them.
 */
using System;
using UnityEngine;

using Lanretor.Util;

namespace Lanretor.Ads {
    public abstract class AdManager : SingletonBehaviour<AdManager> {
        /// <summary>
        /// Backing delegates for the events below; each stays null until something subscribes,
        /// which the Did… methods check before invoking.
        /// </summary>
        private Action<AdManager> _showedVideoAd;
        private Action<AdManager> _loadedVideoAd;
        private Action<AdManager> _failedToShowVideoAd;
        private Action<AdManager> _failedToLoadVideoAd;
        private Action<AdManager> _closedVideoAd;
        private Action<AdManager> _finishedVideoAd;
        private Action<AdManager> _failedToFinishVideoAd;

        public event Action<AdManager> ShowedVideoAd {
            // Removing before adding keeps at most one copy of a handler: subscribing it twice
            // still runs it once per raise and moves it to the end of the invocation order.
            // Removing a handler that was never added changes nothing. The same pattern repeats
            // for every event below.
            add {
                _showedVideoAd -= value;
                _showedVideoAd += value;
            }
            remove {
                _showedVideoAd -= value;
            }
        }
        public event Action<AdManager> LoadedVideoAd {
            add {
                _loadedVideoAd -= value;
                _loadedVideoAd += value;
            }
            remove {
                _loadedVideoAd -= value;
            }
        }
        public event Action<AdManager> FailedToShowVideoAd {
            add {
                _failedToShowVideoAd -= value;
                _failedToShowVideoAd += value;
            }
            remove {
                _failedToShowVideoAd -= value;
            }
        }
        public event Action<AdManager> FailedToLoadVideoAd {
            add {
                _failedToLoadVideoAd -= value;
                _failedToLoadVideoAd += value;
            }
            remove {
                _failedToLoadVideoAd -= value;
            }
        }
        public event Action<AdManager> ClosedVideoAd {
            add {
                _closedVideoAd -= value;
                _closedVideoAd += value;
            }
            remove {
                _closedVideoAd -= value;
            }
        }
        public event Action<AdManager> FinishedVideoAd {
            add {
                _finishedVideoAd -= value;
                _finishedVideoAd += value;
            }
            remove {
                _finishedVideoAd -= value;
            }
        }
        public event Action<AdManager> FailedToFinishVideoAd {
            add {
                _failedToFinishVideoAd -= value;
                _failedToFinishVideoAd += value;
            }
            remove {
                _failedToFinishVideoAd -= value;
            }
        }

        /// <summary>
        /// Raise helpers for subclasses; with no subscribers the delegate is null and nothing runs.
        /// Each passes this so one handler can serve several managers.
        /// </summary>
        protected void DidFailToLoadVideoAd() {
            if (_failedToLoadVideoAd != null) {
                _failedToLoadVideoAd(this);
            }
        }

        protected void DidFailToShowVideoAd() {
            if (_failedToShowVideoAd != null) {
                _failedToShowVideoAd(this);
            }
        }

        protected void DidLoadVideoAd() {
            if (_loadedVideoAd != null) {
                _loadedVideoAd(this);
            }
        }

        protected void DidShowVideoAd() {
            if (_showedVideoAd != null) {
                _showedVideoAd(this);
            }
        }

        protected void DidCloseVideoAd() {
            if (_closedVideoAd != null) {
                _closedVideoAd(this);
            }
        }

        protected void DidFinishVideoAd() {
            if (_finishedVideoAd != null) {
                _finishedVideoAd(this);
            }
        }

        protected void DidFailToFinishVideoAd() {
            if (_failedToFinishVideoAd != null) {
                _failedToFinishVideoAd(this);
            }
        }

        /// <summary>
        /// Empty here, so a subclass that does not override these leaves a show request with no
        /// effect and raises none of the events above.
        /// </summary>
        public virtual void ShowVideoAd() {}

        public virtual void ShowInterstitialAd() {}
    }
}
