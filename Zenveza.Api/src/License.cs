/*
 * Keeps a single process-wide license in a static field. ApplyLicense accepts either "free", which
 * builds a built-in free license, or a key loaded by ZenvezaLicense.Load. A loaded key must pass
 * LicenseChecker.IsValid, its date window and a minimum version of 6 before it replaces the stored
 * license. LicenseDescription and Current read whichever license was stored last.
 */
using System;
using System.IO;
using Zenveza.Api.LicenseManager;
using System.Globalization;

namespace Zenveza.Api
{
    /// <summary>
    /// LicenseProvider with public static members providing license information, licensing and verification
    /// </summary>
    public static class License
    {
        /// <summary>
        /// Stays null until ApplyLicense succeeds, so Current and LicenseDescription return null
        /// before that.
        /// </summary>
        private static ZenvezaLicense _license;
        private static readonly object _licLock = new object();

        public static string LicenseDescription
        {
            get
            {
                // The field is copied to a local so that the null check and the formatting use the
                // same instance, even if another thread applies a license meanwhile.
                var lic = _license;
                return lic == null ? null : string.Format(CultureInfo.CurrentCulture, "{0} (Zenveza version {1}, expires: {2})",
                    lic.Company, lic.Version ?? 3.0m, lic.ValidUntil.HasValue ? lic.ValidUntil.Value.ToShortDateString() : "never");
            }
        }

        /// <summary>
        /// Applies a license
        /// </summary>
        /// <param name="licenseString">May be 'FREE' or a license key</param>
        /// <returns>License description (or null)</returns>
        public static string ApplyLicense(string licenseString)
        {
            // An empty or whitespace-only string is rejected here, including an empty license file
            // read by the stream overload.
            if (string.IsNullOrWhiteSpace(licenseString))
                throw new ArgumentNullException("licenseString");

            try
            {
                // Defaults to the free license; it is replaced below unless the key is "free".
                ZenvezaLicense lic = new ZenvezaLicense
                {
                    ValidFrom = DateTime.UtcNow,
                    ValidUntil = null,
                    Key = "FREE",
                    Version = 6m,
                    Free = true,
                    Trial = false,
                    NativeFormatOnly = false,
                    ImportTemplateSupported = true,
                    SingleLocation = true,
                    Company = "FREE LICENSE",
                    LicenseCreated = DateTime.UtcNow
                };

                // The match is case-insensitive, so "FREE" and "Free" both select the free
                // license. Surrounding spaces are not trimmed, so " free " goes to Load.
                if (licenseString.ToLowerInvariant() != "free")
                {
                    lic = ZenvezaLicense.Load(licenseString);
                    if (!LicenseChecker.IsValid(lic))
                        throw new InvalidOperationException("License key is not valid");

                    var today = DateTime.Today;
                    if (lic.ValidFrom > today)
                        throw new InvalidOperationException("License is not yet valid");
                    // The comparison is strict, so a ValidUntil equal to DateTime.Today is still
                    // accepted.
                    if (lic.ValidUntil.HasValue && lic.ValidUntil.Value < today)
                        throw new InvalidOperationException("License is no longer valid");

                    // A missing version counts as 3 and is rejected. For example, 5.9 fails and 6
                    // passes.
                    var v = lic.Version ?? 3m; //if no version -> assume 3 (outdated/unsupported)
                    decimal minVer = 6m;
                    if (v < minVer)
                        throw new InvalidOperationException(string.Format("License is for Zenveza {0}, but a license for version {1} or later is required.",
                            v, minVer));
                }

                // Only the write is locked; readers take the reference without the lock.
                lock (_licLock)
                    _license = lic;

                return LicenseDescription;
            }
            catch (InvalidOperationException) { throw; }
            catch (Exception ex)
            {
                // Exceptions other than InvalidOperationException, for example from Load, are
                // wrapped. The InvalidOperationException messages raised above pass through
                // unchanged.
                throw new InvalidOperationException("License is not valid or could not be loaded", ex);
            }
        }

        /// <summary>
        /// Applies a license from the supplied stream
        /// </summary>
        /// <param name="licStream">An input stream to the license file</param>
        /// <returns>Application result</returns>
        public static string ApplyLicense(Stream licStream)
        {
            if (licStream == null)
                throw new ArgumentNullException("licStream", "No license supplied");

            string lic = null;

            try
            {
                // Disposing the reader also closes licStream.
                using (StreamReader rdr = new StreamReader(licStream))
                {
                    lic = rdr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // Read errors are reported with their message only; the original exception is not
                // attached.
                throw new InvalidOperationException("Failed to read license stream: " + ex.Message);
            }

            return ApplyLicense(lic);
        }

        public static ZenvezaLicense Current
        {
            get { return _license; }
        }
    }
}
