/*
 * Defines the serializable configuration data that is loaded as assets, plus a parser that turns
 * rule text into a FilterRule. An asset configuration is an ordered list of entries, each pairing
 * a list of filters with a size.
 */
using UnityEngine;
using System.Collections.Generic;

using Lanretor;
using Lanretor.Util;

namespace Lanretor.Config {
    public static class FilterRuleExtensions {
        /// <summary>
        /// Matching is by case-sensitive substring, and lower/less is tested before higher/greater.
        /// So "lower or equal" gives LowerOrEqualValue, "greater than" gives HigherThanValue, and
        /// "less or greater" gives LowerThanValue. Text mentioning "contains" but no comparison
        /// word gives ContainsValue, and anything else gives ExactValue.
        /// </summary>
        public static FilterRule ToFilterRule(this string str) {
            FilterRule rule = FilterRule.ExactValue;

            if (str.Contains("lower") || str.Contains("less")) {
                if (str.Contains("equal")) {
                    rule = FilterRule.LowerOrEqualValue;
                }
                else {
                    rule = FilterRule.LowerThanValue;
                }
            }
            else if (str.Contains("higher") || str.Contains("greater")) {
                if (str.Contains("equal")) {
                    rule = FilterRule.HigherOrEqualValue;
                }
                else {
                    rule = FilterRule.HigherThanValue;
                }
            }
            else if (str.Contains("contains")) {
                rule = FilterRule.ContainsValue;
            }
            else {
                rule = FilterRule.ExactValue;
            }

            return rule;
        }
    }

    [System.Serializable]
    public class AssetFilter {
        public AssetFilterType type;
        public FilterRule rule;
        public string value;
    }

    [System.Serializable]
    public class AssetResolutionConfiguration {
        public List<AssetFilter> filters;
        public int size;
    }

    [System.Serializable]
    [CreateAssetMenu(fileName = "New Asset Configuration.asset", menuName = "Lanretor/Asset Configuration")]
    public class AssetConfigurationData : JSONScriptableObject {
        public List<AssetResolutionConfiguration> assetConfigurations;
    }

    [System.Serializable]
    [CreateAssetMenu(fileName = "New Build Configuration.asset", menuName = "Lanretor/Build Configuration")]
    public class BuildConfigurationData : JSONScriptableObject {
        public StoreType storeConfiguration;
    }
}
