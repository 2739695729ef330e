/*
 * Caches a successful license check in one static flag.
 */
using Teltano.Licensing;

namespace GarraTix
{
  internal class Licensing
  {
    internal static bool authorized { get; private set; }
    internal static bool ValidateFeature(string feature)
    {
      // Once true, any later feature name skips the provider entirely.
      if (!authorized) authorized = LicenseProvider.ValidateFeature(feature);
      return authorized;
    }
  }
}
