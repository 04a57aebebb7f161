/*
 * Checks that a licence which is not valid is reported as refused. Load returns false,
 * IsLicenseValid stays false, and the status displays as "License Status Invalid". Features are
 * refused, and registering an arbitrary key returns the signature-invalid status. The collection
 * ties these tests to the ones sharing LicenseLibrary's static state.
 */
using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;
using Brasatro.Talsavio.Licensing.Licensevalidation;
using Xunit;

namespace BrasaTro.Tests.LicenseValidation
{
    // Shares LicenseLibrary's static licence with tests/Licensing.
    [Collection("LicenseLibrary")]
    public class InitializeLicenseTests
    {
        [Fact]
        public void LoadReportsTheRefusedLicenceWithItsStatusText()
        {
            Assert.False(InitializeLicense.Load());
            Assert.False(InitializeLicense.IsLicenseValid);
            Assert.Equal("License Status Invalid", InitializeLicense.Status.ToDisplayString());
        }

        [Fact]
        public void FeaturesAreRefusedWithoutAValidLicence()
        {
            // Load sets the static licence state that the feature check reads.
            InitializeLicense.Load();
            Assert.False(InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.VIEW_ONLY, false));
        }

        [Fact]
        public void RegisteringAKeyIsRefusedWithTheReason()
        {
            var validation = new InternalLicenseValidation();
            // An arbitrary key with an empty second argument returns a status whose display text
            // names the signature as the reason.
            Assert.Equal("License Status Signature Invalid", validation.RegisterLicense("ANY-KEY", "").ToDisplayString());
            Assert.False(validation.IsLicenseValid);
        }
    }
}
