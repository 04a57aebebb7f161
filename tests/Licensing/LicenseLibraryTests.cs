/*
 * Checks that LicenseLibrary.CheckLicense throws for an arbitrary key and leaves the type and
 * status text showing an invalid licence.
 */
using System;
using Brasatro.Talsavio.Licensing;
using LogicNP.CryptoLicensing;
using Xunit;

namespace BrasaTro.Tests.Licensing
{
    [Collection("LicenseLibrary")]
    public class LicenseLibraryTests
    {
        [Fact]
        public void CheckLicenseWithAKeyIsRefused()
        {
            // A fresh licence object built from the library's validation key goes into the static
            // field first, so the status read below comes from this check.
            LicenseLibrary.License = new CMSLicenseObject(LicenseLibrary.validationKey);

            Assert.ThrowsAny<Exception>(() => LicenseLibrary.CheckLicense("ANY-KEY"));
            Assert.Equal("Invalid License", LicenseLibrary.LicenseType);
            Assert.Equal("License Status Signature Invalid", LicenseLibrary.StatusToString(LicenseLibrary.License.Status));
        }
    }
}
