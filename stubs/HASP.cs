// Stand-in for Aladdin.HASP, the HASP licence dongle's API (a device that is not here).
// No dongle is attached: every check answers DongleNotFound, never Success.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        Success = 0,
        DongleNotFound = 1,
    }

    public class Hasp : IDisposable
    {
        public bool IsLoggedIn()
        {
            return false;
        }

        public void Logout()
        {
        }

        public void Dispose()
        {
        }
    }

    public static class CInit
    {
        /// <summary>Logs in to the feature on the dongle; with no dongle attached it always fails.</summary>
        public static HaspStatus Log(Hasp hasp, int feature)
        {
            return HaspStatus.DongleNotFound;
        }
    }
}
