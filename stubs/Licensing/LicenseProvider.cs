// Stand-in for the licence server's client Teltano.Licensing.LicenseProvider: no server here, so it grants nothing.
using System;
using System.Collections.Generic;

namespace Teltano.Licensing
{
    public static class LicenseProvider
    {
        /// <summary>Features the server granted; only a granted reply would fill it, and none comes.</summary>
        private static readonly HashSet<string> grantedFeatures = new HashSet<string>();

        public static bool autorized { get; private set; }

        public static Exception exception { get; private set; } = new UnauthorizedAccessException("License refused");

        public static void Initialize(string secret, string dllFolder)
        {
            // The licence server can't be reached: nothing is granted.
            autorized = false;
        }

        public static bool ValidateFeature(string feature)
        {
            return grantedFeatures.Contains(feature);
        }
    }
}
