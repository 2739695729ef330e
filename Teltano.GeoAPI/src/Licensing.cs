/*
 * Caches a successful license check in a static flag, so once any feature validates, every later
 * call returns true without asking the provider.
 */
namespace Teltano.GeoAPI
{
    internal class Licensing
    {
        internal static bool authorized { get; private set; }
        internal static bool ValidateFeature(string feature)
        {
            if (!authorized)
            {
                authorized = Teltano.Licensing.LicenseProvider.ValidateFeature(feature);
            }
            return authorized;
        }
    }
}
