// Stand-in for the vendor's licence key check, which can't be had: it refuses every key.
// The built-in FREE licence (License.ApplyLicense("FREE")) does not pass through here.
using Zenveza.Api.LicenseManager;

namespace Zenveza.Api
{
    internal static class LicenseChecker
    {
        public static bool IsValid(ZenvezaLicense license)
        {
            return false;
        }
    }
}
