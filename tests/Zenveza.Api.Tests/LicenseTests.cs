/*
 * Tests that License.ApplyLicense sets the shared static License.Current and reports every failure
 * as InvalidOperationException: for the free license, for a refused key and for a stream that
 * can't be read or parsed.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using Zenveza.Api;

namespace Zenveza.Api.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void FreeLicenseIsApplied()
        {
            // This passes lowercase "free" and the other tests pass "FREE", so both spellings must
            // give the free license.
            var description = License.ApplyLicense("free");

            Assert.True(License.Current.Free);
            Assert.StartsWith("FREE LICENSE (Zenveza version 6", description);
        }

        [Fact]
        public void KeyIsRefusedAndPreviousLicenseStays()
        {
            // Applies the free license first, so there is a known current license to find again
            // after the refusal.
            License.ApplyLicense("FREE");
            var key = "<ZenvezaLicense><Version>6</Version><Company>ACME</Company></ZenvezaLicense>";

            var ex = Assert.Throws<InvalidOperationException>(() => License.ApplyLicense(key));

            Assert.Equal("License key is not valid", ex.Message);
            Assert.True(License.Current.Free);
        }

        [Fact]
        public void UnreadableOrMalformedLicenseIsRefused()
        {
            // A disposed stream makes the read itself fail, before any parsing.
            var closed = new MemoryStream();
            closed.Dispose();

            var ex = Assert.Throws<InvalidOperationException>(() => License.ApplyLicense(closed));

            Assert.StartsWith("Failed to read license stream", ex.Message);
            ex = Assert.Throws<InvalidOperationException>(() => License.ApplyLicense(new MemoryStream(Encoding.UTF8.GetBytes("not a licence"))));
            Assert.IsType<ArgumentException>(ex.InnerException);
        }
    }
}
