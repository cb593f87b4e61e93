/*
 * Holds the build and asset configuration assets and derives, at startup, an integer asset size
 * from the device. SingleAwake loads both assets from Resources, coerces the store setting to
 * GooglePlay or AmazonApps, then calls ConfigureAssetSize. That walks the asset configuration's
 * entries in order and takes the size of the first entry whose filters all match the current
 * screen, memory, texture limit, device type or model. AssetSize exposes the cached result, and
 * GetSystemLanguageCode is a standalone mapping from the system language to a short code.
 */
using UnityEngine;
using System;
using System.Linq;

using Lanretor;
using Lanretor.Util;
using Lanretor.Data;

namespace Lanretor.Config {
    [AddComponentMenu("Lanretor/Managers/Shared Configuration")]
    public class SharedConfiguration : SingletonBehaviour<SharedConfiguration> {
        /// <summary>
        /// Any assets assigned in the inspector are replaced by the Resources loads in SingleAwake.
        /// </summary>
        public BuildConfigurationData buildConfiguration;
        public AssetConfigurationData assetConfiguration;
        /// <summary>
        /// Stays 0 until SingleAwake runs ConfigureAssetSize; afterwards it holds a configured size
        /// or the fallback 1.
        /// </summary>
        int _assetSize = 0;
        public int AssetSize { get { return _assetSize; } }

        public StoreType StoreConfiguration {
            // Reads and writes go straight to the loaded asset object, so buildConfiguration must
            // be non-null before either accessor runs.
            get { return buildConfiguration.storeConfiguration; }
            set {
                if (buildConfiguration.storeConfiguration != value) {
                    buildConfiguration.storeConfiguration = value;
                }
            }
        }

        /// <summary>
        /// Order matters: the getter used in the check below dereferences buildConfiguration, and
        /// ConfigureAssetSize iterates assetConfiguration, so both loads come first.
        /// </summary>
        protected override void SingleAwake() {
            base.SingleAwake();

            assetConfiguration = Resources.Load<AssetConfigurationData>("Config/AssetConfiguration");
            buildConfiguration = Resources.Load<BuildConfigurationData>("Config/BuildConfiguration");

            // Any other store value, such as AppleAppStore, is overwritten with GooglePlay on the
            // loaded asset instance.
            if (StoreConfiguration != StoreType.GooglePlay && StoreConfiguration != StoreType.AmazonApps) {
                StoreConfiguration = StoreType.GooglePlay;
            }

            ConfigureAssetSize();
            Print("The asset size: " + _assetSize);
        }

        // Call this if there's any modification to the configuration on an active scene.
        public void ConfigureAssetSize() {
            _assetSize = GetAssetSize();
        }

        /// <summary>
        /// Returns true only when the filter type is handled, its value parses wherever a number is
        /// needed, and the device reading satisfies the rule. An unparseable value or unhandled
        /// type falls through to false. ContainsValue has no numeric case and lands in default,
        /// which tests equality.
        /// </summary>
        bool IsInScopeOfFilter(AssetFilter filter) {
            if (filter.type.Equals(AssetFilterType.MaxScreenSize)) {
                // Compares the longer screen side: on 1920x1080, a HigherOrEqualValue filter of
                // "1280" gives 1920 >= 1280, which is true.
                int value = Mathf.Max(Screen.width, Screen.height);
                int configuredValue;

                if (int.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            return value == configuredValue;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return value == configuredValue;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.MinScreenSize)) {
                // Uses the shorter side: on 1920x1080, LowerThanValue "1200" gives 1080 < 1200,
                // which is true.
                int value = Mathf.Min(Screen.width, Screen.height);
                int configuredValue;

                if (int.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            return value == configuredValue;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return value == configuredValue;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.PixelDensity)) {
                float value = Screen.dpi;
                float configuredValue;

                if (float.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            // Mathf.Epsilon is the smallest positive float, so an exact match
                            // effectively needs an identical dpi value.
                            return Mathf.Abs(value - configuredValue) < Mathf.Epsilon;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return Mathf.Abs(value - configuredValue) < Mathf.Epsilon;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.SystemMemorySize)) {
                // SystemInfo reports this in megabytes, so configured values are compared as
                // megabytes.
                int value = SystemInfo.systemMemorySize;
                int configuredValue;

                if (int.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            return value == configuredValue;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return value == configuredValue;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.MaxTextureSize)) {
                // Compared in pixels against the largest texture dimension the device supports.
                int value = SystemInfo.maxTextureSize;
                int configuredValue;

                if (int.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            return value == configuredValue;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return value == configuredValue;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.GraphicsMemorySize)) {
                // Also in megabytes, as reported by SystemInfo.
                int value = SystemInfo.graphicsMemorySize;
                int configuredValue;

                if (int.TryParse(filter.value, out configuredValue)) {
                    switch (filter.rule) {
                        case FilterRule.ExactValue:
                            return value == configuredValue;
                        case FilterRule.HigherOrEqualValue:
                            return value >= configuredValue;
                        case FilterRule.HigherThanValue:
                            return value > configuredValue;
                        case FilterRule.LowerOrEqualValue:
                            return value <= configuredValue;
                        case FilterRule.LowerThanValue:
                            return value < configuredValue;
                        default:
                            return value == configuredValue;
                    }
                }
            }
            else if (filter.type.Equals(AssetFilterType.DeviceType)) {
                DeviceType value = SystemInfo.deviceType;
                // The filter's rule is ignored here; only equality is tested, against the value
                // parsed by GetDeviceType.
                DeviceType configuredValue = GetDeviceType(filter.value);

                return value == configuredValue;
            }
            else if (filter.type.Equals(AssetFilterType.DeviceModel)) {
                string value = SystemInfo.deviceModel;

                // Only ExactValue demands a full string match. Every other rule tests containment
                // in both directions, so a value "ABC" matches device model "ABC-1", and a value
                // "ABC-1X" also matches model "ABC-1".
                if (filter.rule == FilterRule.ExactValue) {
                    return value.Equals(filter.value);
                }
                else {
                    return value.Contains(filter.value) || filter.value.Contains(value);
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts either the enum's integer value, cast without a range check, or one of the
        /// exact, case-sensitive names Console, Handheld or Desktop. Anything else yields
        /// DeviceType.Unknown.
        /// </summary>
        DeviceType GetDeviceType(string deviceTypeString) {
            int deviceType;
            if (int.TryParse(deviceTypeString, out deviceType)) {
                return (DeviceType)deviceType;
            }
            else {
                if (deviceTypeString.Equals("Console")) {
                    return DeviceType.Console;
                }
                else if (deviceTypeString.Equals("Handheld")) {
                    return DeviceType.Handheld;
                }
                else if (deviceTypeString.Equals("Desktop")) {
                    return DeviceType.Desktop;
                }
            }

            return DeviceType.Unknown;
        }

        /// <summary>
        /// First match wins: entries are tried in list order, and an entry with an empty filter
        /// list matches at once. Within an entry the filters are ANDed, stopping at the first
        /// failure. For example, if entry 0 requires a max screen size &gt;= 2000 and the device is
        /// 1920x1080, entry 0 fails and entry 1 is tried.
        /// </summary>
        int GetAssetSize() {
            foreach (AssetResolutionConfiguration resolutionConfiguration in assetConfiguration.assetConfigurations) {
                bool allFiltersPass = true;
                foreach (AssetFilter filter in resolutionConfiguration.filters) {
                    allFiltersPass = IsInScopeOfFilter(filter);
                    if (!allFiltersPass) {
                        break;
                    }
                }

                if (allFiltersPass) {
                    return resolutionConfiguration.size;
                }
            }

            // Fallback when no entry matches, including when the list is empty.
            return 1;
        }

        /// <summary>
        /// Unlisted languages fall back to "en"; Portuguese is the one entry that carries a region
        /// suffix.
        /// </summary>
        public static string GetSystemLanguageCode() {
            switch (Application.systemLanguage) {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Portuguese:
                return "pt-BR";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "ja";
            case SystemLanguage.ChineseTraditional:
                return "zh-CHS";
            case SystemLanguage.ChineseSimplified:
                return "zh-CHS";
            case SystemLanguage.Korean:
                return "ko";
            default:
                return "en";
            }
        }
    }
}
