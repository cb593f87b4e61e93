/*
 * Declares inspector-editable settings and private state for an AdManager subclass; it defines no
 * behavior beyond what AdManager supplies.
 */
using UnityEngine;

using Lanretor.Util;
using Lanretor.Config;

namespace Lanretor.Ads {
    [AddComponentMenu("Lanretor/Managers/Appodeal Manager")]
    public class AppodealManager : AdManager {
        public string googleAppKey;
        public string appleAppKey;
        public string amazonAppKey;
        /// <summary>
        /// Defaults are timeOut 5 with logging and testing on, unless changed in the inspector.
        /// </summary>
        public float timeOut = 5;
        public bool logging = true;
        public bool testing = true;

        [EnumFlag]
        public AppodealAdType adTypes;

        private SharedConfiguration _sharedConfiguration;

        private bool shouldShowVideo;
        private bool showingVideo;

        private Coroutine _timeOutCoroutine;

    }
}
