// Stand-in for the licence server's login client Teltano.LicenseSystem: no server here, so every login is refused.
namespace Teltano
{
    public static class LicenseSystem
    {
        /// <summary>Logged-in state; only a granted login would set it, and none comes.</summary>
        private static bool logged;

        public static void StartLicenseSystem(string product)
        {
        }

        public static bool CheckLogin()
        {
            return logged;
        }

        public static (bool authenticated, string message) CheckLogin2()
        {
            return (logged, logged ? "" : "License refused");
        }

        public static void Logout(string product)
        {
            logged = false;
        }

        public static bool IsLogged()
        {
            return logged;
        }
    }
}
