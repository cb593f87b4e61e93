/*
 * Maps each StoreType to a fixed name string; any value other than the three listed cases yields
 * "Undefined".
 */
namespace Lanretor {
    public static class StoreTypeExtensions {
        public static string Name(this StoreType type) {
            switch (type) {
                case StoreType.AppleAppStore:
                    return "AppleAppStore";
                case StoreType.GooglePlay:
                    return "GooglePlay";
                case StoreType.AmazonApps:
                    return "AmazonApps";
                default:
                    return "Undefined";
            }
        }
    }
}
