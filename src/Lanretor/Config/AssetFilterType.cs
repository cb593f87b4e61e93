/*
 * Device properties an asset filter can test, and the rules for comparing a device value with the
 * filter's value.
 */
namespace Lanretor.Config {
    public enum AssetFilterType {
        MaxScreenSize,
        MinScreenSize,
        PixelDensity,
        SystemMemorySize,
        MaxTextureSize,
        GraphicsMemorySize,
        DeviceType,
        DeviceModel
    }

    public enum FilterRule {
        ExactValue,
        LowerThanValue,
        LowerOrEqualValue,
        HigherThanValue,
        HigherOrEqualValue,
        ContainsValue
    }
}
