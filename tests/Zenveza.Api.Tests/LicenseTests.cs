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
            var description = License.ApplyLicense("free");

            Assert.True(License.Current.Free);
            Assert.StartsWith("FREE LICENSE (Zenveza version 6", description);
        }

        [Fact]
        public void KeyIsRefusedAndPreviousLicenseStays()
        {
            License.ApplyLicense("FREE");
            var key = "<ZenvezaLicense><Version>6</Version><Company>ACME</Company></ZenvezaLicense>";

            var ex = Assert.Throws<InvalidOperationException>(() => License.ApplyLicense(key));

            Assert.Equal("License key is not valid", ex.Message);
            Assert.True(License.Current.Free);
        }

        [Fact]
        public void NoLicenseTextIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => License.ApplyLicense("not a licence"));
            Assert.Throws<ArgumentNullException>(() => License.ApplyLicense(new MemoryStream(Encoding.UTF8.GetBytes("  "))));
            Assert.Throws<ArgumentNullException>(() => License.ApplyLicense((Stream)null));
        }
    }
}
