/*
 * Declares three environment values, PROD, DEV and STG, numbered 0 to 2.
 */
namespace GarraTix.OAuth2
{
    public enum EnvType
    {
        PROD,
        DEV,
        STG
    }
}
