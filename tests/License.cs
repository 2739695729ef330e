using System.Collections.Generic;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Test-only access to the state a licence client keeps (logged in or not, features granted): the
    /// stand-in never sets it, so a test begins behind the check by setting it here.
    /// </summary>
    static class License
    {
        const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        static HashSet<string> Granted => (HashSet<string>)typeof(Teltano.Licensing.LicenseProvider)
            .GetField("grantedFeatures", Static).GetValue(null);

        public static void Grant(params string[] features)
        {
            foreach (string feature in features) Granted.Add(feature);
        }

        static FieldInfo Logged => typeof(Teltano.LicenseSystem).GetField("logged", Static);

        /// <summary>The login state a granted CheckLogin would leave.</summary>
        public static void Login() => Logged.SetValue(null, true);

        /// <summary>Back to the stand-in's own state, and the cached grants of the libraries forgotten.</summary>
        public static void Refuse()
        {
            Granted.Clear();
            Logged.SetValue(null, false);
            foreach (var type in new[] { typeof(Teltano.GeoAPI.Featureset).Assembly.GetType("Teltano.GeoAPI.Licensing"),
                                      typeof(Teltano.Shapefile.Reader).Assembly.GetType("Teltano.Shapefile.Licensing") })
                type.GetProperty("authorized", Static).SetValue(null, false);
        }
    }
}
