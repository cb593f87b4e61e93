/*
 * Names seven geographic regions as plain enum values, starting at USCentral.
 */
namespace PlayFab.UUnit
{
    public enum Region
    {
        USCentral,
        USEast,
        EUWest,
        Singapore,
        Japan,
        Brazil,
        Australia
    };
}
