/*
 * Names three app stores as values: Google Play, Apple App Store and Amazon.
 */
namespace Lanretor {
    public enum StoreType {
        GooglePlay,
        AppleAppStore,
        AmazonApps
    }
}
