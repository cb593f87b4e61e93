/*
 * Formats coin amounts with digit grouping and no decimals, such as 12,345.
 */
using UnityEngine;

namespace TalnoRa.Constants {
	public abstract class Constants {
        public static string FormattedCoins(float f) {
            return f.ToString("N0");
        }
    }
}
